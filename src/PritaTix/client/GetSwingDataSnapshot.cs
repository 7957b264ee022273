/*
 * Renders a fixed series of report images and collects measured values from one recorded swing.
 * GenerateSnapShot stores the hit config and the output folder, switches the main UI into capture
 * mode through prepareSnapShotUI(true), and asks PeopleMag to load the swing file.
 * OnSwingClubDataReaderEventStatus receives the loaded data, poses the model and starts the
 * PrepareSnapshot coroutine. That coroutine steps the model to key frames, toggles body-line
 * overlays and graphs, and calls SnapShotSingle, which moves myCamera and starts the capture
 * coroutines that write PNG files. At the end it writes the values as JSON, copies helper images,
 * and calls prepareSnapShotUI(false) to restore the UI and hand the results to
 * SnapShotPDFController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Client;
using Client.Utils;
using Client.Skin;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI.Pad;
using UnityEngine;
using System.Linq;

namespace PritaTix.client
{

	/// <summary>
	/// Scene component reached through Instances. Its fields carry state from GenerateSnapShot
	/// through the loader callback into PrepareSnapshot and back into prepareSnapShotUI. A second
	/// run started before the first ends would overwrite that shared state, including the output
	/// path and the stored swing data.
	/// </summary>
	public class GetSwingDataSnapshot : MonoBehaviour
	{
		/// <summary>
		/// Cached result of the scene search done by Instances.
		/// </summary>
		private static GetSwingDataSnapshot _instances;

		public ProcessState processState;
        /// <summary>
        /// Config of the swing being reported. GenerateSnapShot sets it, and it is passed to
        /// SnapShotEnd when the UI is restored.
        /// </summary>
        HitConfigData SnapShotcurrentHitConfigData;
        /// <summary>
        /// Swing data decoded by the loader callback. PrepareSnapshot reads userInfo from it and
        /// feeds it to pdfGraph, and its modelType selects the model type passed to SnapShotEnd.
        /// </summary>
        public SwingClubData swingClubData;
        /// <summary>
        /// Graph panel taken from MainUI.pf, either in Start or in prepareSnapShotUI. It is
        /// switched on only while the graph pages are captured.
        /// </summary>
        public PDFGraph pdfGraph;

		public System.Action SwingAc;

		[SerializeField]
		Camera myCamera;
		Thread thread;
		/// <summary>
		/// Right anchor of the main UI window, refreshed on each prepareSnapShotUI call.
		/// </summary>
		GameObject anchorRight;
		/// <summary>
		/// Controller on the main UI's snapshot anchor, fetched again on each prepareSnapShotUI
		/// call. It receives SnapShotStart when capture begins and SnapShotEnd when capture ends.
		/// </summary>
		SnapShotPDFController snapShotPDFController;
		LinkedList<HitConfigData> list;
		GameObject mainUI;
		public Rect SnapRect = new Rect(0, 0, 512, 512);
		public Vector4 TempTes = new Vector4(0, 0, 100, 100);
        /// <summary>
        /// Output folder of the current report: the hit config's directory, then SnapShotPDF, then
        /// a trailing separator. All PNGs, values.txt and the PDFImage folder are written under it.
        /// </summary>
        string SingleFileStorePath = string.Empty; 
        /// <summary>
        /// Skin that was active when capture started; the restore path sets it back.
        /// </summary>
        public EnumSkinSetting currentSkinModel = EnumSkinSetting.Normal;
        public bool isUseTest;
        /// <summary>
        /// Base pause, in seconds, between capture steps. Start replaces the inspector value with
        /// ConfigData.PFDGenerateDelay.
        /// </summary>
        public float totalDelayTime = 0.04f;

        public enum ProcessState
        {
            Idle,
            Prcessing,
            End,
        }

		/// <summary>
		/// Camera setup chosen in GetSnapShotIEnumerator. The four model views move myCamera, while
		/// Graphs and PelvisGraph change only the captured rectangle and leave the camera in place.
		/// </summary>
		public enum ViewType
		{
			topView,
			FrontView,
			DTLView,
            Graphs,
            PelvisGraph,
            Forerake,
		}
        /// <summary>
        /// Loop flag of the current person, saved before capture turns looping off and written back
        /// when capture ends.
        /// </summary>
        public bool PeopleisLoopPlay = false;
        /// <summary>
        /// Person whose loop flag was changed at capture start; the restore path uses it to write
        /// the flag back.
        /// </summary>
        People _peopel1 = null;

        /// <summary>
        /// Returns the cached instance. It searches the scene on first use, and again whenever the
        /// cache compares equal to null, for example after the object was destroyed. It yields null
        /// when no GetSwingDataSnapshot exists in the scene.
        /// </summary>
        public static GetSwingDataSnapshot Instances
		{
			get
			{
				if(_instances == null)
				{
					_instances = FindObjectOfType(typeof(GetSwingDataSnapshot)) as GetSwingDataSnapshot;
				}
				return _instances;
			}
		}

		/// <summary>
		/// Links pdfGraph to the main UI's graph panel and hides the snapshot anchor until a
		/// capture starts, then loads the step delay from config. The lookup uses the name of the
		/// instantiated window. If that window does not exist yet, nothing is linked here, and
		/// prepareSnapShotUI fills in pdfGraph later.
		/// </summary>
		void Start()
		{
			if (mainUI == null)
			{
				mainUI = GameObject.Find("Pad_MainUI(Clone)");
			}
			if (mainUI != null && pdfGraph == null)
			{
				if (mainUI.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>() != null)
				{
					pdfGraph = mainUI.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>().pf;

                
                    if(mainUI.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>().anchor_SnanShotMainUI != null)
                        mainUI.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>().anchor_SnanShotMainUI.gameObject.SetActive(false);

				}
			}
			// Every wait in PrepareSnapshot is built from this configured value instead of the
			// serialized default.
			totalDelayTime = Base.It.ConfigData.PFDGenerateDelay;
			Debug.Log("Base.It.ConfigData.PFDGenerateDelay:"+ Base.It.ConfigData.PFDGenerateDelay);
			Debug.Log("totalDelayTime:" + totalDelayTime);
		}

        /// <summary>
        /// Switches the main UI into capture mode (isStart true) or back to normal (false). Both
        /// paths hide or show the four main anchors and the WowCamera controller together, keep the
        /// snapshot anchor active, and refresh snapShotPDFController. Only the restore path uses
        /// dicValue, passing it to SnapShotEnd along with the stored config and the output path.
        /// </summary>
        void prepareSnapShotUI(bool isStart, Dictionary<string,string> dicValue)
        {
            bool _isShow = !isStart;
            // When present, WowCamera is disabled for the duration of capture, which leaves
            // myCamera's transform to GetSnapShotIEnumerator, and is enabled again on restore.
            if (myCamera.GetComponent<WowCamera>() != null)
                myCamera.GetComponent<WowCamera>().enabled = _isShow;
            GameObject curUIWindow = ApplicationUI.Instance.getWindowObject(WINDOWOBJECT_TYPE.IP_MAINUI);


            GameObject anchorLeft = curUIWindow.GetComponent<MainUI>().anchor_Left.gameObject;
            anchorLeft.SetActive(_isShow);
            GameObject anchorBottom = curUIWindow.GetComponent<MainUI>().anchor_Bottom.gameObject;
            anchorBottom.SetActive(_isShow);
            anchorRight = curUIWindow.GetComponent<MainUI>().anchor_Right.gameObject;
            anchorRight.SetActive(_isShow);


            GameObject anchorCenter = curUIWindow.GetComponent<MainUI>().anchor_Center.gameObject;
            anchorCenter.gameObject.SetActive(_isShow);

            // This canvas is the parent of the main UI window; switching its render mode below
            // decides whether myCamera sees the UI.
            Canvas canvasMainUI = curUIWindow.transform.parent.gameObject.GetComponent<Canvas>();
            curUIWindow.gameObject.GetComponent<MainUI>().anchor_SnanShotMainUI.gameObject.SetActive(true);
            snapShotPDFController = curUIWindow.gameObject.GetComponent<MainUI>().anchor_SnanShotMainUI.gameObject.GetComponent<SnapShotPDFController>();
            try
            {
                // Fills pdfGraph from the main UI if Start did not find it. A lookup error is only
                // logged.
                if (pdfGraph == null)
                    pdfGraph = curUIWindow.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>().pf;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
            if (isStart)
            {
                // Rendering the canvas through myCamera puts the UI into that camera's image, so
                // CaptureCamera can capture graph pages. A sortingOrder of 1 draws this canvas
                // above canvases with a lower order.
                canvasMainUI.renderMode = RenderMode.ScreenSpaceCamera;
                currentSkinModel = SkinManager.instance.CurrentSkin;
                // The Sunshine skin is replaced by Normal during capture. The skin read just
                // before the switch is kept in currentSkinModel so it can be restored.
                if (currentSkinModel == zalroVex.EnumSkinSetting.Sunshine)
                    SkinManager.instance.CurrentSkin = zalroVex.EnumSkinSetting.Normal;

                // Looping is switched off for the capture. The previous value is saved first, so
                // the restore path can write it back.
                _peopel1 = MonoSingleton<PeopleMag>.Instance.GetCurrentPeople();
                if (_peopel1 != null)
                {
                    PeopleisLoopPlay = _peopel1.IsLoop;
                    if (_peopel1) _peopel1.IsLoop = false;
                }
                canvasMainUI.worldCamera = myCamera;
                canvasMainUI.sortingOrder = 1;
                // Detaches the snapshot anchor from the main UI window; the restore path below
                // reattaches it.
                curUIWindow.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>().anchor_SnanShotMainUI.gameObject.transform.SetParent(null);

                // SnapShotStart is called only after the canvas and anchor changes above are done.
                if (snapShotPDFController)
                    snapShotPDFController.SnapShotStart();
            }
            else
            {
                // The skin is assigned only when it differs from the saved one, so an unchanged
                // skin is not set again.
                if (currentSkinModel != SkinManager.instance.CurrentSkin)
                    SkinManager.instance.CurrentSkin = currentSkinModel;

                if (_peopel1) _peopel1.IsLoop = PeopleisLoopPlay;

                canvasMainUI.renderMode = RenderMode.ScreenSpaceOverlay;
                canvasMainUI.sortingOrder = 0;
                // Reattaches the anchor under the window as its last child, at unit scale,
                // stretched to fill its parent with zero offsets.
                curUIWindow.gameObject.GetComponent<zalroVex.UI.Pad.MainUI>().anchor_SnanShotMainUI.gameObject.transform.SetParent(curUIWindow.gameObject.transform);
                snapShotPDFController.gameObject.transform.SetAsLastSibling();
                snapShotPDFController.gameObject.transform.localScale = Vector2.one;
                RectTransform rt = snapShotPDFController.gameObject.GetComponent<RectTransform>();
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = Vector2.one;
                rt.anchoredPosition = Vector2.zero;
                rt.sizeDelta = Vector2.zero;
                if (snapShotPDFController)
                {
                    // The model type comes from the loaded swing. FullBody is used when no swing
                    // data was loaded.
                    if (swingClubData != null)
                    {
                        snapShotPDFController.SnapShotEnd(SnapShotcurrentHitConfigData, swingClubData.modelType, SingleFileStorePath, dicValue);
                    }
                    else
                    {
                        snapShotPDFController.SnapShotEnd(SnapShotcurrentHitConfigData, EnumModelType.FullBody, SingleFileStorePath, dicValue);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every asset under Resources/Pad/UI/PDFImage into a PDFImage subfolder of
        /// filePath, as PNG files named after the assets. Each asset is cast to Texture2D and
        /// encoded with EncodeToPNG. The first exception ends the copy without any logging, so
        /// images after it are not written.
        /// </summary>
        void CopyAssistFile(string filePath)
        {
            try
            {
                object[] sprites = Resources.LoadAll("Pad/UI/PDFImage");

                string outFileStoreDir = filePath + "/PDFImage/";
                if (!Directory.Exists(outFileStoreDir))
                {
                    Directory.CreateDirectory(outFileStoreDir);
                }
                for (int i = 0; i < sprites.Length; i++)
                {
                    Texture2D tex = sprites[i] as Texture2D;
                    string targetFile = outFileStoreDir + tex.name + ".png";
                    File.WriteAllBytes(targetFile, tex.EncodeToPNG());
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Writes the serialized values to values.txt in the output folder, replacing any earlier
        /// file. PrepareSnapshot creates the folder before this runs. Errors are not caught here.
        /// </summary>
        void WriteValues(string str)
        {
            StreamWriter wr = new StreamWriter(SingleFileStorePath + "/values.txt");
            wr.Write(str);
            wr.Close();
        }

        /// <summary>
        /// Entry point for report generation. A null config is logged and the call returns.
        /// Otherwise it fixes the output folder for this config, puts the UI into capture mode, and
        /// starts the asynchronous load. The rest of the work continues in
        /// OnSwingClubDataReaderEventStatus.
        /// </summary>
        public void GenerateSnapShot(HitConfigData config,Action<bool> generateReportCallback)
        {
            if (config == null)
            {
                Debug.Log("截图生成失败，传入的configdata为NULL");
                return;
            }
            SnapShotcurrentHitConfigData = config;
            // The folder path is built with the platform separator and ends with one. Files placed
            // in it later are joined with a further "/".
            SingleFileStorePath = SnapShotcurrentHitConfigData.GetHitConfigDataDir() + Path.DirectorySeparatorChar
                + "SnapShotPDF" + Path.DirectorySeparatorChar;
            bool _isStorage = false;
            Dictionary<string, string> _jsonDataResult = null;
            if (_isStorage)
            {
                prepareSnapShotUI(false, _jsonDataResult);
            }
            else
            {
                prepareSnapShotUI(true, _jsonDataResult);
                // The load is asynchronous. Its outcome, including failure, is reported to
                // OnSwingClubDataReaderEventStatus.
                MonoSingleton<PeopleMag>.Instance.AsyncReadHitDataAndPlay_GenerateSnapshot(config, OnSwingClubDataReaderEventStatus);
            }
        }

        /// <summary>
        /// Loader callback. It works on PeopleMag.FirstPeople and that person's
        /// CurrentHitConfigData, not on the config given to GenerateSnapShot, and does nothing when
        /// that config is null. Only a Success for the swing data file, under its plain or
        /// encrypted name, continues the report. A Failed status shows prompt 5018, and other
        /// statuses are ignored.
        /// </summary>
        public void OnSwingClubDataReaderEventStatus(string fname, FileDataType dtype, FileTaskStatus status, object data)
		{
            People _people = MonoSingleton<PeopleMag>.Instance.FirstPeople;
            if (_people.CurrentHitConfigData != null)
            {
                switch (status)
                {
                    case FileTaskStatus.Success:
                        if (fname.Equals(_people.CurrentHitConfigData.GetSwingDataFileName()) || fname.Equals(_people.CurrentHitConfigData.GetEncryptSwingDataFileName()))
                        {
                            HitConfigData _useConfigData = _people.CurrentHitConfigData;
                            // HandleLoadData decodes the payload and may update _useConfigData
                            // through ref. The decoded data is kept in swingClubData for the rest
                            // of the run.
                            SwingClubData _data = SwingDataHandler.HandleLoadData(fname, data, ref _useConfigData) as SwingClubData;
                            swingClubData = _data;

                            OpenDataType currentOpenDataType = _useConfigData.currentSwingType;
                            // Plays the loaded swing on the model with its peak frames. It then
                            // marks the person's time point as loaded and refreshes settings from
                            // the swing's user info.
                            MonoSingleton<PeopleMag>.Instance.PlaySwingClubData_SnapShot(currentOpenDataType, _data, _data.peakData);
                            _people.PlayerTimePoint = PlayTimePoint.LoadDataSuccess;
                            MonoSingleton<SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData(currentOpenDataType, _data.userInfo);

                            // Swing and softball swing types get the club placed in the hands. Any
                            // other type releases the grip and hides the club.
                            if (currentOpenDataType == OpenDataType.Swing || currentOpenDataType == OpenDataType.Swing_Softball)
                            {
                                _people.RefreshClubHandPositionAndType();
                                _people.SetGraspClubHandRotation(true);
                            }
                            else
                            {
                                _people.SetGraspClubHandRotation(false);
                                _people.ShowClub(false, _data.userInfo);
                            }

                            // The snapshot sequence starts only when the first person in
                            // G_PeopleList holds more than one hit data entry. Otherwise nothing
                            // more happens here, and this method does not leave capture mode.
                            if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].HitDatas.Count > 1)
                            {
                                StartCoroutine(PrepareSnapshot(_data, MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]));
                            }

                        }
                        break;
                    case FileTaskStatus.Failed:
                        Singleton<PromptManager>.Instance.ShowPrompt(5018, null, null, null);
                        break;
                }
            }
        }

        /// <summary>
        /// 播放单帧数据
        /// </summary>
        void SnapShotPlayFrame(People p, zalroVex.Data.SwingClubData data, int count)
        {
            // Errors from posing are logged rather than thrown, so one bad frame index does not
            // end the PrepareSnapshot coroutine.
            try
            {
                p.PlayInOneFarme(count);
            }
            catch (Exception ex)
            {
                Debug.Log("播放单帧数据时，出现异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// Reads one sample of a counter series. A missing series or an out-of-range frame is
        /// logged and yields 0, and that 0 goes into the report.
        /// </summary>
        float getSingleSwingDataValue(zalroVex.Data.SwingClubData data, HitDataCounterType type, int frame)
        {
            try
            {
                return data.dataStore.GetCounterStore(type)[frame];
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
                return 0;
            }
        }

		/// <summary>
		/// Coroutine that produces the whole report for one swing on person p. It resolves
		/// threshold ranges and key frames and clears the output folder. It then runs fixed
		/// sections in order: four overview frames; posture at address, top and impact; lead wrist;
		/// lead arm adduction; two graph pages; transition order; and downswing peaks. Captures run
		/// in their own coroutines, so poses and overlay flags change only after a wait that
		/// follows each capture.
		/// </summary>
		public IEnumerator PrepareSnapshot(zalroVex.Data.SwingClubData data, People p)
		{

            // Threshold table chosen by club. Driver, 3 Wood and Hybrid use the Driver table, any
            // other club name uses the 6Iron table, and the Driver table stays in place when data
            // is null. Each entry's x and y become the _Min and _Max values written next to a
            // measured value.
            Dictionary<string, Vector2> ThresholdKey = zalroVex.UI.Pad.ScrollGraphKeyDataController.ThresholdKey_Driver;
            if (data != null)
            {
                string _curClubName = data.userInfo.bagInfo.GetCurrentClubNameEn();
                if (_curClubName == "Driver" || _curClubName == "3 Wood" || _curClubName == "Hybrid")
                {
                    ThresholdKey = zalroVex.UI.Pad.ScrollGraphKeyDataController.ThresholdKey_Driver;
                    Debug.Log("1----" + _curClubName);
                }
                else
                {
                    ThresholdKey = zalroVex.UI.Pad.ScrollGraphKeyDataController.ThresholdKey_6Iron;
                    Debug.Log("2----" + _curClubName);
                }
            }


			
            //判断是否要需要提供默认路径
            if (Directory.Exists(SingleFileStorePath))
            {
                try
                {
                    // The output folder is deleted with its contents, so files from an earlier run
                    // for the same config do not remain, and is then recreated. Failures are only
                    // logged. If the folder is missing, each later image write fails in its own
                    // handler, and WriteValues throws.
                    Directory.Delete(SingleFileStorePath, true);
                }
                catch (Exception ex)
                {
                    Debug.Log("删除图片存储目录，出现异常：" + ex.ToString());
                }
            }
            if (!Directory.Exists(SingleFileStorePath))
            {
                try
                {
                    Directory.CreateDirectory(SingleFileStorePath);
                }
                catch (Exception ex)
                {
                    Debug.Log("新建目录出现异常：" + SingleFileStorePath + " " + ex.ToString());
                }
            }

            //记录图片编号
            int ImgNum = 1;
            // Key frame indices read from peakData: Bat_NegativeMove, Bat_HeelStrike, Bat_Contact
            // and ClubHeightEndMax. These are used for the Address, Top, Impact and Finish images.
            // Any missing entry is logged and leaves that frame at 0.
            int point_p1 = 0;
            int point_p4 = 0;
            int point_p7 = 0;
            int point_p11 = 0;
            try
            {
                point_p1 = data.peakData[HitState.Bat_NegativeMove];
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
            try
            {
                point_p4 = data.peakData[HitState.Bat_HeelStrike];
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
            try
            {
                point_p7 = data.peakData[HitState.Bat_Contact];
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
            try
            {
                point_p11 = data.peakData[HitState.ClubHeightEndMax];
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
            Debug.LogErrorFormat("point_p1:{0} point_p4:{1}  point_p7:{2} point_p11:{3}", point_p1, point_p4, point_p7, point_p11);

            //隐藏虚拟的9个点
            if (p != null)
                p.bodyLine.SetAllLines(false);

            // Before capture the body is shown, the club is hidden and joint lines are cleared.
            // Settings are refreshed from swingClubData.userInfo, the field set by the loader
            // callback.
            PeopleShowMag.Instance.ShowBodysObj(true);
            PeopleShowMag.Instance.setClubVisual(true);
            PeopleShowMag.Instance.ShowClub(false);
            PeopleShowMag.Instance.ShowJointsLineClear();
            MonoSingleton<SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData(
					this.swingClubData.userInfo);


            //获取旋转扭矩
            float[] PelvisAngleSpeed = data.dataStore.GetCounterStore(HitDataCounterType.HipAngleSpeed);
            float[] RibcageAngleSpeed = data.dataStore.GetCounterStore(HitDataCounterType.Spine3AngleSpeed);
            float[] LeadArmAngleSpeed = data.dataStore.GetCounterStore(HitDataCounterType.LeadarmAngleSpeed);
            float[] ClubAngleSpeed = data.dataStore.GetCounterStore(HitDataCounterType.ClubAngleSpeed);

            // Every wait below is derived from delayTime, and qietuTime adds 0.04 s after each
            // capture. With a delayTime of 0.04, for example, a standard step waits 0.04 s before
            // its capture and 0.08 s after it.
            float delayTime = totalDelayTime;
            string PhaseType = string.Empty;
            Dictionary<string, string> JsonDataResult = new Dictionary<string, string>();

            float qietuTime = 0.04f;

            PhaseType = "Swing";
            // With isTestName true, every image name carries its frame number. The transition and
            // downswing images also carry the speed values.
            bool isTestName = true;
            string ImageNamestr = string.Empty;

            // Overview pages: address, top, impact and finish from the front, sized for four per
            // page. The first wait is 1 s longer than the others.
            SnapShotPlayFrame(p, data, point_p1);
            yield return new WaitForSeconds(delayTime + 1f);
            ImageNamestr = isTestName ? "Address_" + point_p1 : "Address";
            // SnapShotSingle sets the frame again and starts the capture. The wait that follows
            // covers the capture's 0.02 s delay and its end-of-frame readback before the next pose
            // is set.
            SnapShotSingle(p, data, point_p1, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            SnapShotPlayFrame(p, data, point_p4);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Top_" + point_p4 : "Top";
            SnapShotSingle(p, data, point_p4, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            SnapShotPlayFrame(p, data, point_p7);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Impact_" + point_p7 : "Impact";
            SnapShotSingle(p, data, point_p7, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            SnapShotPlayFrame(p, data, point_p11);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Finish_" + point_p11 : "Finish";
            SnapShotSingle(p, data, point_p11, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

			float s1 = 0;

			#region 1.1生物力学分析 2姿势	3.1	PositionAtAdress
            // Posture at address: forward tilt from down the line, side tilt from the front, and
            // spine turn from above. Each overlay is switched on before its capture and off after
            // it. These images are sized for three per page.
            PhaseType = "PositionAtAddress";
            p.bodyLine.isShowForwardTiltLine = true;
			yield return new WaitForSeconds(delayTime);
			yield return new WaitForSeconds(delayTime);
			SnapShotPlayFrame(p, data, point_p1);
			yield return new WaitForSeconds(delayTime);
			ImageNamestr = isTestName ? "ForwardTilt_" + point_p1 : "ForwardTilt";
			SnapShotSingle(p, data, point_p1, ViewType.DTLView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
			yield return new WaitForSeconds(delayTime + qietuTime);
			p.bodyLine.isShowForwardTiltLine = false;

			yield return new WaitForSeconds(delayTime);
			p.bodyLine.isShowSideTitle = true;
			yield return new WaitForSeconds(delayTime);
			ImageNamestr = isTestName ? "SideTilt_" + point_p1 : "SideTilt";
			// The model is still on point_p1, so no new pose is set before the side tilt and spine
			// turn images.
			SnapShotSingle(p, data, point_p1, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
			yield return new WaitForSeconds(delayTime + qietuTime);
			p.bodyLine.isShowSideTitle = false;

            yield return new WaitForSeconds(delayTime);
            p.bodyLine.isShowRibcageLine = true;
            p.bodyLine.isShowHipLine = true;
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "SpineTurn_" + point_p1 : "SpineTurn";
            SnapShotSingle(p, data, point_p1, ViewType.topView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
            yield return new WaitForSeconds(delayTime + qietuTime);
            p.bodyLine.isShowRibcageLine = false;
            p.bodyLine.isShowHipLine = false;
            yield return new WaitForSeconds(delayTime);
			// Values are rounded to whole numbers and stored under numbered keys alongside
			// threshold ranges; for example, s1 = 12.6 gives "5-1" = "13". Any exception, such as
			// a missing threshold key, skips the rest of this block, so the section's later keys
			// are absent.
			try
			{
				s1 = data.dataStore.GetCounterStore(HitDataCounterType.SpineForwardTiltAngle)[point_p1];
				JsonDataResult.Add("5-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("5-1_Min", ThresholdKey["ForwardTilt_A"].x.ToString());
			    JsonDataResult.Add("5-1_Max", ThresholdKey["ForwardTilt_A"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.SpineSideTiltAngle)[point_p1];
				JsonDataResult.Add("6-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("6-1_Min", ThresholdKey["SideTilt_A"].x.ToString());
			    JsonDataResult.Add("6-1_Max", ThresholdKey["SideTilt_A"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[point_p1];
				JsonDataResult.Add("7-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("7-1_Min", ThresholdKey["Ribcage_A"].x.ToString());
			    JsonDataResult.Add("7-1_Max", ThresholdKey["Ribcage_A"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.HipTurnAngle)[point_p1];
				JsonDataResult.Add("7-2", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("7-2_Min", ThresholdKey["Pelvis_A"].x.ToString());
			    JsonDataResult.Add("7-2_Max", ThresholdKey["Pelvis_A"].y.ToString());
			}
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
			#endregion

            #region 1.1生物力学分析 2姿势	3.2	PositionAtTop
            yield return new WaitForSeconds(delayTime);
            // Same three views and four values at the top frame, stored under keys 8-1 to 10-2.
            PhaseType = "PositionAtTop";
			p.bodyLine.isShowForwardTiltLine = true;
			yield return new WaitForSeconds(delayTime);
			SnapShotPlayFrame(p, data, point_p4);
			yield return new WaitForSeconds(delayTime);
			ImageNamestr = isTestName ? "ForwardTilt_" + point_p4 : "ForwardTilt";
			SnapShotSingle(p, data, point_p4, ViewType.DTLView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
			yield return new WaitForSeconds(delayTime + qietuTime);
			p.bodyLine.isShowForwardTiltLine = false;

			yield return new WaitForSeconds(delayTime);
			p.bodyLine.isShowSideTitle = true;
			yield return new WaitForSeconds(delayTime);
			ImageNamestr = isTestName ? "SideTilt_" + point_p4 : "SideTilt";
			SnapShotSingle(p, data, point_p4, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
			yield return new WaitForSeconds(delayTime + qietuTime);
			p.bodyLine.isShowSideTitle = false;

            yield return new WaitForSeconds(delayTime);
            p.bodyLine.isShowRibcageLine = true;
            p.bodyLine.isShowHipLine = true;
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "SpineTurn_" + point_p4 : "SpineTurn";
            SnapShotSingle(p, data, point_p4, ViewType.topView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
            yield return new WaitForSeconds(delayTime + qietuTime);
            p.bodyLine.isShowRibcageLine = false;
            p.bodyLine.isShowHipLine = false;
            yield return new WaitForSeconds(delayTime);
            
			try
			{
				s1 = data.dataStore.GetCounterStore(HitDataCounterType.SpineForwardTiltAngle)[point_p4];
				JsonDataResult.Add("8-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("8-1_Min", ThresholdKey["ForwardTilt_T"].x.ToString());
			    JsonDataResult.Add("8-1_Max", ThresholdKey["ForwardTilt_T"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.SpineSideTiltAngle)[point_p4];
				JsonDataResult.Add("9-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("9-1_Min", ThresholdKey["SideTilt_T"].x.ToString());
			    JsonDataResult.Add("9-1_Max", ThresholdKey["SideTilt_T"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[point_p4];
				JsonDataResult.Add("10-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("10-1_Min", ThresholdKey["Ribcage_T"].x.ToString());
			    JsonDataResult.Add("10-1_Max", ThresholdKey["Ribcage_T"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.HipTurnAngle)[point_p4];
				JsonDataResult.Add("10-2", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("10-2_Min", ThresholdKey["Pelvis_T"].x.ToString());
			    JsonDataResult.Add("10-2_Max", ThresholdKey["Pelvis_T"].y.ToString());
			}
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
			#endregion

            #region 1.1生物力学分析 2姿势	3.3	PositionAtImpact
			// Same three views and four values at impact, stored under keys 11-1 to 13-2.
			PhaseType = "PositionAtImpact";
			p.bodyLine.isShowForwardTiltLine = true;
			yield return new WaitForSeconds(delayTime);
			SnapShotPlayFrame(p, data, point_p7);
			yield return new WaitForSeconds(delayTime);
			ImageNamestr = isTestName ? "ForwardTilt_" + point_p7 : "ForwardTilt";
			SnapShotSingle(p, data, point_p7, ViewType.DTLView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
			yield return new WaitForSeconds(delayTime + qietuTime);
			p.bodyLine.isShowForwardTiltLine = false;

			p.bodyLine.isShowSideTitle = true;
			yield return new WaitForSeconds(delayTime);
			ImageNamestr = isTestName ? "SideTilt_" + point_p7 : "SideTilt";
			SnapShotSingle(p, data, point_p7, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
			yield return new WaitForSeconds(delayTime + qietuTime);
			p.bodyLine.isShowSideTitle = false;

            p.bodyLine.isShowRibcageLine = true;
            p.bodyLine.isShowHipLine = true;
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "SpineTurn_" + point_p7 : "SpineTurn";
            SnapShotSingle(p, data, point_p7, ViewType.topView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 3);
            yield return new WaitForSeconds(delayTime + qietuTime);
            p.bodyLine.isShowRibcageLine = false;
            p.bodyLine.isShowHipLine = false;
            yield return new WaitForSeconds(delayTime);

			try
			{
				s1 = data.dataStore.GetCounterStore(HitDataCounterType.SpineForwardTiltAngle)[point_p7];
				JsonDataResult.Add("11-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("11-1_Min", ThresholdKey["ForwardTilt_I"].x.ToString());
			    JsonDataResult.Add("11-1_Max", ThresholdKey["ForwardTilt_I"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.SpineSideTiltAngle)[point_p7];
				JsonDataResult.Add("12-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("12-1_Min", ThresholdKey["SideTilt_I"].x.ToString());
			    JsonDataResult.Add("12-1_Max", ThresholdKey["SideTilt_I"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[point_p7];
				JsonDataResult.Add("13-1", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("13-1_Min", ThresholdKey["Ribcage_I"].x.ToString());
			    JsonDataResult.Add("13-1_Max", ThresholdKey["Ribcage_I"].y.ToString());
			
			    s1 = data.dataStore.GetCounterStore(HitDataCounterType.HipTurnAngle)[point_p7];
				JsonDataResult.Add("13-2", Mathf.RoundToInt(s1).ToString());
			    JsonDataResult.Add("13-2_Min", ThresholdKey["Pelvis_I"].x.ToString());
			    JsonDataResult.Add("13-2_Max", ThresholdKey["Pelvis_I"].y.ToString());
			}
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
			#endregion


			/****主要手部调整*****/
            #region 1.1生物力学分析 2姿势	3.4	leadWristSetAngle 	

            PhaseType = "leadWristSetAngle";
            // Lead wrist set angle at address, at the top, at its minimum between top and impact,
            // and at impact. The threshold lookups in this section are outside any try, so a
            // missing key throws and ends the coroutine before the report is written.
            p.bodyLine.isShowLeadWrist = true;
			yield return new WaitForSeconds(delayTime);

            SnapShotPlayFrame(p, data, point_p1);
            yield return new WaitForSeconds(delayTime + qietuTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadWristSetAngle, point_p1);
            // The address and impact wrist values are stored without a range. Only the top value
            // and the minimum get _Min and _Max entries.
            JsonDataResult.Add("14-1", Mathf.RoundToInt(s1).ToString());
            ImageNamestr = isTestName ? "Address_" + point_p1 : "Address";
            SnapShotSingle(p, data, point_p1, ViewType.DTLView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            SnapShotPlayFrame(p, data, point_p4);
            yield return new WaitForSeconds(delayTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadWristSetAngle, point_p4);
            JsonDataResult.Add("15-1", Mathf.RoundToInt(s1).ToString());
            JsonDataResult.Add("15-1_Min", ThresholdKey["LeadWristAngle_T"].x.ToString());
            JsonDataResult.Add("15-1_Max", ThresholdKey["LeadWristAngle_T"].y.ToString());
            ImageNamestr = isTestName ? "TopOfBackswing_" + point_p4 : "TopOfBackswing";
            SnapShotSingle(p, data, point_p4, ViewType.topView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);


            // Scans frames point_p4 to point_p7 inclusive for the smallest angle; the strict
            // comparison keeps the earliest frame on ties. Example: values 40, 35, 35, 50 starting
            // at frame 120 give 35 at frame 121. If point_p4 is after point_p7, the loop does not
            // run and frame 0 is kept. An index past the series is logged, and the minimum found
            // so far is kept.
            float minLeadWristSetAngle = float.MaxValue;
			int minLeadWristSetAngleFrame = 0;
			float[] leadWristValue = data.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle);
			try
			{
				for (int index = point_p4; index <= point_p7; index++)
				{
					if (leadWristValue[index] < minLeadWristSetAngle)
					{
						minLeadWristSetAngle = leadWristValue[index];
						minLeadWristSetAngleFrame = index;
					}
				}
			}
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

            yield return new WaitForSeconds(delayTime);

            SnapShotPlayFrame(p, data, minLeadWristSetAngleFrame);
            yield return new WaitForSeconds(delayTime + qietuTime);
            s1 = minLeadWristSetAngle;
            JsonDataResult.Add("16-1", Mathf.RoundToInt(s1).ToString());
            JsonDataResult.Add("16-1_Min", ThresholdKey["LeadWristAngle_M"].x.ToString());
            JsonDataResult.Add("16-1_Max", ThresholdKey["LeadWristAngle_M"].y.ToString());
            ImageNamestr = isTestName ? "Max_" + minLeadWristSetAngleFrame : "Max";
            SnapShotSingle(p, data, minLeadWristSetAngleFrame, ViewType.DTLView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);


            yield return new WaitForSeconds(delayTime);

            SnapShotPlayFrame(p, data, point_p7);
            yield return new WaitForSeconds(delayTime + qietuTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadWristSetAngle, point_p7);
            JsonDataResult.Add("17-1", Mathf.RoundToInt(s1).ToString());
            ImageNamestr = isTestName ? "Impact_" + point_p7 : "Impact";
            SnapShotSingle(p, data, point_p7, ViewType.DTLView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);
            p.bodyLine.isShowLeadWrist = false;

            #endregion

            #region 1.1生物力学分析 2姿势	3.5	leadArmAdductionAngle
			PhaseType = "leadArmAdductionAngle";
            // Lead arm adduction at address, at the top, at its minimum between top and impact,
            // and at impact. The Forerake camera is used for every image except the address image,
            // which is taken from the front.
            p.bodyLine.isShowLeadArmAdduction = true;

			yield return new WaitForSeconds(delayTime);
            SnapShotPlayFrame(p, data, point_p1);
            yield return new WaitForSeconds(delayTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadArmAdduction, point_p1);
            JsonDataResult.Add("18-1", Mathf.RoundToInt(s1).ToString());
            ImageNamestr = isTestName ? "Address_" + point_p1 : "Address";
            SnapShotSingle(p, data, point_p1, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            SnapShotPlayFrame(p, data, point_p4);
            yield return new WaitForSeconds(delayTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadArmAdduction, point_p4);
            JsonDataResult.Add("19-1", Mathf.RoundToInt(s1).ToString());
            JsonDataResult.Add("19-1_Min", ThresholdKey["LeadArmAdduction_T"].x.ToString());
            JsonDataResult.Add("19-1_Max", ThresholdKey["LeadArmAdduction_T"].y.ToString());
            ImageNamestr = isTestName ? "TopOfBackswing_" + point_p4 : "TopOfBackswing";
            SnapShotSingle(p, data, point_p4, ViewType.Forerake, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            float[] LeadArmAdductionValue = data.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction);
			float minLeadArmAdduction = float.MaxValue;
            int minLeadArmAdductionFrame = 0;
			try
			{
				
				// Same earliest-minimum scan as for the lead wrist. Here the value at the found
				// frame is then read again through getSingleSwingDataValue.
				for (int index = point_p4; index <= point_p7; index++)
				{
					if (minLeadArmAdduction > LeadArmAdductionValue[index])
					{
						minLeadArmAdduction = LeadArmAdductionValue[index];
                        minLeadArmAdductionFrame = index;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex.ToString());
			}

            // The model is posed on the minimum frame before that frame's value is read and
            // captured.
            SnapShotPlayFrame(p, data, minLeadArmAdductionFrame);
            yield return new WaitForSeconds(delayTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadArmAdduction, minLeadArmAdductionFrame);
            JsonDataResult.Add("20-1", Mathf.RoundToInt(s1).ToString());
            JsonDataResult.Add("20-1_Min", ThresholdKey["LeadArmAdduction_M"].x.ToString());
            JsonDataResult.Add("20-1_Max", ThresholdKey["LeadArmAdduction_M"].y.ToString());
            ImageNamestr = isTestName ? "Min_" + minLeadArmAdductionFrame : "Min";
            SnapShotSingle(p, data, minLeadArmAdductionFrame, ViewType.Forerake, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            SnapShotPlayFrame(p, data, point_p7);
            yield return new WaitForSeconds(delayTime);
            s1 = getSingleSwingDataValue(data, HitDataCounterType.LeadArmAdduction, point_p7);
            JsonDataResult.Add("21-1", Mathf.RoundToInt(s1).ToString());
            ImageNamestr = isTestName ? "Impact_" + point_p7 : "Impact";
            SnapShotSingle(p, data, point_p7, ViewType.Forerake, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            p.bodyLine.isShowLeadArmAdduction = false;
			#endregion

			#region 1.1生物力学分析 3扭矩数据	3.1	KinemateicSequece

            PhaseType = "KinemateicSequece";
            // Graph pages: the graph panel is shown and the camera's culling is switched to the UI
            // layer only, so the capture contains the graph and not the model. This depends on the
            // canvas rendering through myCamera, which prepareSnapShotUI set up.
            pdfGraph.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            UnityExtends.LayerCullingShow(myCamera, "UI");
            UnityExtends.LayerCullingHide(myCamera, "people1");
            UnityExtends.LayerCullingHide(myCamera, "Default");

            // RefreshGraph mode 1 at frame 0 draws the first graph page. The waits around it are
            // 0.5 s longer than those of the pose steps.
            pdfGraph.RefreshGraph(1, this.swingClubData, 0);
            yield return new WaitForSeconds(delayTime + 0.5f);

            SnapShotSingle(p, data, point_p1, ViewType.Graphs, ImgNum++, PhaseType, "KinemateicSequece", Vector2.one, 1);
            yield return new WaitForSeconds(delayTime +0.5f);

            #endregion

            #region 1.1生物力学分析 3扭矩数据	3.2	PelvisSwayTrustLift
            PhaseType = "PelvisSwayTrustLift";
            yield return new WaitForSeconds(delayTime + 1);

            // Mode 2 draws the pelvis graph at a given frame. This page is captured at the top and
            // again at impact.
            pdfGraph.RefreshGraph(2, swingClubData, point_p4);
            yield return new WaitForSeconds(delayTime + 2);
            ImageNamestr = isTestName ? "Top_" + point_p4 : "Top";
            SnapShotSingle(p, data, point_p4, ViewType.PelvisGraph, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 2);
            yield return new WaitForSeconds(delayTime + qietuTime + 1);

            // Both branches give 25.4, so sway, thrust and lift are divided by 25.4 whatever the
            // unit setting, then written with five decimals. Example: a sway of 50.8 becomes
            // "2.00000".
            float _turnOverRate = Base.It.ConfigData.isMetricUnit == true ? 25.4f : 25.4f;
            s1 = getSingleSwingDataValue(data, HitDataCounterType.HipSway, point_p4) / _turnOverRate;
            JsonDataResult.Add("22-1", string.Format("{0:F5}", s1));
            s1 = getSingleSwingDataValue(data, HitDataCounterType.HipThrust, point_p4) / _turnOverRate;
            JsonDataResult.Add("22-2", string.Format("{0:F5}", s1));
            s1 = getSingleSwingDataValue(data, HitDataCounterType.HipLift, point_p4) / _turnOverRate;
            JsonDataResult.Add("22-3", string.Format("{0:F5}", s1));
			yield return new WaitForSeconds(delayTime);
            pdfGraph.RefreshGraph(2, swingClubData, point_p7);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Impact_" + point_p7 : "Impact";
            SnapShotSingle(p, data, point_p7, ViewType.PelvisGraph, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 2);
            yield return new WaitForSeconds(delayTime + qietuTime + 1);



            // Ranges for the 22-x values are added here, after the impact capture. These lookups
            // are outside any try, so a missing key ends the coroutine.
            JsonDataResult.Add("22-1_Min", ThresholdKey["Pelvis_Sway_T"].x.ToString());
            JsonDataResult.Add("22-1_Max", ThresholdKey["Pelvis_Sway_T"].y.ToString());
            JsonDataResult.Add("22-2_Min", ThresholdKey["Pelvis_Thrust_T"].x.ToString());
            JsonDataResult.Add("22-2_Max", ThresholdKey["Pelvis_Thrust_T"].y.ToString());
            JsonDataResult.Add("22-3_Min", ThresholdKey["Pelvis_Lift_T"].x.ToString());
            JsonDataResult.Add("22-3_Max", ThresholdKey["Pelvis_Lift_T"].y.ToString());

            s1 = getSingleSwingDataValue(data, HitDataCounterType.HipSway, point_p7) / _turnOverRate;
            JsonDataResult.Add("23-1", string.Format("{0:F5}", s1));
            s1 = getSingleSwingDataValue(data, HitDataCounterType.HipThrust, point_p7) / _turnOverRate;
            JsonDataResult.Add("23-2", string.Format("{0:F5}", s1));
            s1 = getSingleSwingDataValue(data, HitDataCounterType.HipLift, point_p7) / _turnOverRate;
            JsonDataResult.Add("23-3", string.Format("{0:F5}", s1));
            JsonDataResult.Add("23-1_Min", ThresholdKey["Pelvis_Sway_I"].x.ToString());
            JsonDataResult.Add("23-1_Max", ThresholdKey["Pelvis_Sway_I"].y.ToString());
            JsonDataResult.Add("23-2_Min", ThresholdKey["Pelvis_Thrust_I"].x.ToString());
            JsonDataResult.Add("23-2_Max", ThresholdKey["Pelvis_Thrust_I"].y.ToString());
            JsonDataResult.Add("23-3_Min", ThresholdKey["Pelvis_Lift_I"].x.ToString());
            JsonDataResult.Add("23-3_Max", ThresholdKey["Pelvis_Lift_I"].y.ToString());
            // Culling goes back to the model layers, and the UI layer is hidden again for the
            // model captures that follow.
            pdfGraph.gameObject.SetActive(false);
				
            UnityExtends.LayerCullingShow(myCamera, "people1");
            UnityExtends.LayerCullingHide(myCamera, "UI");
            UnityExtends.LayerCullingShow(myCamera, "Default");
            #endregion

            #region 转移阶段数据 PDF
            #region 1.1 转移阶段数据	PhaseType

            // Transition window: 100 frames either side of point_p4. The start is clamped to 0,
            // but the end is not clamped.
            int offset = 100;
            int startFrame = point_p4 - offset;
            if (startFrame < 0) startFrame = 0;
            int endFrame = point_p4 + offset;

            //是否有摆动阶段顺序怀疑
            int PelvisPhaseFrame = point_p4, RibcagePhaseFrame = point_p4 - 50, LeadArmPhaseFrame = point_p4 + 50, ClubPhaseFrame = point_p4 + 100;
            float PelvisPhaseValue = 0, RibcagePhaseValue = 0, LeadArmPhaseValue = 0, ClubPhaseValue = 0;
            // These reads are outside the try below, so each series needs at least startFrame + 2
            // samples or the coroutine ends with an exception.
            PelvisPhaseValue = PelvisAngleSpeed[startFrame]; float PelvisPhaseValueNext = PelvisAngleSpeed[startFrame + 1];
            RibcagePhaseValue = RibcageAngleSpeed[startFrame]; float RibcagePhaseValueNext = RibcageAngleSpeed[startFrame + 1];
            LeadArmPhaseValue = LeadArmAngleSpeed[startFrame]; float LeadArmPhaseValueNext = LeadArmAngleSpeed[startFrame + 1];
            ClubPhaseValue = ClubAngleSpeed[startFrame]; float ClubPhaseValueNext = ClubAngleSpeed[startFrame + 1];

            try
            {
                // Each segment keeps a pair (value, next). While both are negative, the pair
                // slides forward one sample. Once value is negative and next is non-negative,
                // frame i is recorded and the pair slides once more; value is then non-negative
                // and the pair stops moving, so only the first crossing counts. Example from
                // startFrame 0 with samples -3, -1, 2: at i = 2 the pair slides to (-1, 2), and
                // the crossing then records frame 2. A pair that starts non-negative never moves
                // and keeps its fallback frame.
                for (int i = startFrame + 2; i < endFrame; i++)
                {
                    if (PelvisPhaseValue < 0 && PelvisPhaseValueNext < 0)
                    {
                        PelvisPhaseValue = PelvisPhaseValueNext;
                        PelvisPhaseValueNext = PelvisAngleSpeed[i];
                    }
                    if (PelvisPhaseValue < 0 && PelvisPhaseValueNext >= 0)
                    {
                        PelvisPhaseFrame = i;
                        PelvisPhaseValue = PelvisPhaseValueNext;
                        PelvisPhaseValueNext = PelvisAngleSpeed[i];
                    }
                    if (RibcagePhaseValue < 0 && RibcagePhaseValueNext < 0)
                    {
                        RibcagePhaseValue = RibcagePhaseValueNext;
                        RibcagePhaseValueNext = RibcageAngleSpeed[i];
                    }
                    if (RibcagePhaseValue < 0 && RibcagePhaseValueNext >= 0)
                    {
                        RibcagePhaseFrame = i;
                        RibcagePhaseValue = RibcagePhaseValueNext;
                        RibcagePhaseValueNext = RibcageAngleSpeed[i];
                    }
                    if (LeadArmPhaseValue < 0 && LeadArmPhaseValueNext < 0)
                    {
                        LeadArmPhaseValue = LeadArmPhaseValueNext;
                        LeadArmPhaseValueNext = LeadArmAngleSpeed[i];
                    }
                    if (LeadArmPhaseValue < 0 && LeadArmPhaseValueNext >= 0)
                    {
                        LeadArmPhaseFrame = i;
                        LeadArmPhaseValue = LeadArmPhaseValueNext;
                        LeadArmPhaseValueNext = LeadArmAngleSpeed[i];
                    }
                    if (ClubPhaseValue < 0 && ClubPhaseValueNext < 0)
                    {
                        ClubPhaseValue = ClubPhaseValueNext;
                        ClubPhaseValueNext = ClubAngleSpeed[i];
                    }
                    if (ClubPhaseValue < 0 && ClubPhaseValueNext >= 0)
                    {
                        ClubPhaseFrame = i;
                        ClubPhaseValue = ClubPhaseValueNext;
                        ClubPhaseValueNext = ClubAngleSpeed[i];
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

            // Transition images: one front view per segment at its crossing frame. SnapShotSingle
            // sets each pose itself, so only the first step calls SnapShotPlayFrame.
            PhaseType = "TransitionPhase";
            yield return new WaitForSeconds(delayTime);

            SnapShotPlayFrame(p, data, PelvisPhaseFrame);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Pelvis_" + PelvisPhaseFrame + "_" + PelvisPhaseValue + "_" + PelvisPhaseValueNext : "Pelvis";
            SnapShotSingle(p, data, PelvisPhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Ribcage_" + RibcagePhaseFrame + "_" + RibcagePhaseValue + "_" + RibcagePhaseValueNext : "Ribcage";
            yield return new WaitForSeconds(delayTime);
            SnapShotSingle(p, data, RibcagePhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "LeadArm_" + LeadArmPhaseFrame + "_" + LeadArmPhaseValue + "_" + LeadArmPhaseValueNext : "LeadArm";
            yield return new WaitForSeconds(delayTime);
            SnapShotSingle(p, data, LeadArmPhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime);
            ImageNamestr = isTestName ? "Club_" + ClubPhaseFrame + "_" + ClubPhaseValue + "_" + ClubPhaseValueNext : "Club";
            yield return new WaitForSeconds(delayTime);
            SnapShotSingle(p, data, ClubPhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime);

            // Orders the four segments by frame to describe the transition order; OrderBy keeps
            // insertion order for equal frames. Names are joined with "-", or with "=" when a
            // frame equals the previous one, and the leading separator is then cut off. Example:
            // Pelvis 120, Ribcage 118, Lead Arm 118 and Club 125 give "Ribcage=Lead
            // Arm-Pelvis-Club".
            Dictionary<string, int> dicSort = new Dictionary<string, int>();
            dicSort.Add("Pelvis", PelvisPhaseFrame);
            dicSort.Add("Ribcage", RibcagePhaseFrame);
            dicSort.Add("Lead Arm", LeadArmPhaseFrame);
            dicSort.Add("Club", ClubPhaseFrame);
            dicSort = dicSort.OrderBy(entry => (entry.Value)).ToDictionary(pair => pair.Key, pair => pair.Value);
			
            string transitionPhase = string.Empty;
            int _temValue = -1;
            foreach (KeyValuePair<string, int> kd in dicSort)
            {
                if (kd.Value == _temValue)
                {
                    transitionPhase += "=";
                }
                else
                {
                    transitionPhase += "-";
                }
                transitionPhase += kd.Key;
                _temValue = kd.Value;
            }
            JsonDataResult.Add("transitionPhase", transitionPhase.Substring(1, transitionPhase.Length - 1));
            #endregion

            #region 1.1 转移阶段数据	DownSwingPhase

            // Downswing peaks: each series is scanned from frame 0 through point_p7. Each running
            // maximum starts at sample 0, and its frame is updated on every strictly larger
            // sample, so ties keep the earlier frame. This loop is outside any try, so each series
            // must reach point_p7.
            startFrame = point_p4;
            if (startFrame == -1) startFrame = 0;
            endFrame = point_p7+1;
            PelvisPhaseValue = 0; RibcagePhaseValue = 0; LeadArmPhaseValue = 0; ClubPhaseValue = 0;
            try
            {
                PelvisPhaseValue = PelvisAngleSpeed[0]; RibcagePhaseValue = RibcageAngleSpeed[0]; LeadArmPhaseValue = LeadArmAngleSpeed[0]; ClubPhaseValue = ClubAngleSpeed[0];
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
            for (int i = 0; i < endFrame; i++)
            {
                if (PelvisAngleSpeed[i] > PelvisPhaseValue)
                {
                    PelvisPhaseValue = PelvisAngleSpeed[i]; PelvisPhaseFrame = i;
                }
                if (RibcageAngleSpeed[i] > RibcagePhaseValue)
                {
                    RibcagePhaseValue = RibcageAngleSpeed[i]; RibcagePhaseFrame = i;
                }
                if (LeadArmAngleSpeed[i] > LeadArmPhaseValue)
                {
                    LeadArmPhaseValue = LeadArmAngleSpeed[i]; LeadArmPhaseFrame = i;
                }
                if (ClubAngleSpeed[i] > ClubPhaseValue)
                {
                    ClubPhaseValue = ClubAngleSpeed[i]; ClubPhaseFrame = i;
                }
            }

            // Downswing images: one front view per segment at its peak frame. When isTestName is
            // set, the name includes that frame and the peak value.
            PhaseType = "DownSwingPhase";
            ImageNamestr = isTestName ? "Pelvis_" + PelvisPhaseFrame + "_" + PelvisPhaseValue : "Pelvis";
            yield return new WaitForSeconds(delayTime);
            SnapShotSingle(p, data, PelvisPhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);
            ImageNamestr = isTestName ? "Ribcage_" + RibcagePhaseFrame + "_" + RibcagePhaseValue : "Ribcage";
            SnapShotSingle(p, data, RibcagePhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);
            ImageNamestr = isTestName ? "LeadArm_" + LeadArmPhaseFrame + "_" + LeadArmPhaseValue : "LeadArm";
            SnapShotSingle(p, data, LeadArmPhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);
            ImageNamestr = isTestName ? "Club_" + ClubPhaseFrame + "_" + ClubPhaseValue : "Club";
            SnapShotSingle(p, data, ClubPhaseFrame, ViewType.FrontView, ImgNum++, PhaseType, ImageNamestr, Vector2.one, 4);
            yield return new WaitForSeconds(delayTime + qietuTime);

            // The values are serialized with MiniJSON and written to values.txt after the helper
            // images are copied. prepareSnapShotUI(false) then restores the UI and passes the same
            // dictionary to SnapShotEnd.
            string text = MiniJSON.Json.Serialize(JsonDataResult);
            
            //保存到客户端文件夹
            CopyAssistFile(SingleFileStorePath);
            WriteValues(text);
            prepareSnapShotUI(false, JsonDataResult);
			// The camera manager is set to its double layout on the Compare page and to its single
			// layout on any other page.
			if(MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
			{
				MonoSingleton<CameraMag>.Instance.Double();
			}
			else
			{
				MonoSingleton<CameraMag>.Instance.Simple();
			}
            #endregion
            #endregion
        }

		/// <summary>
		/// Starts one capture. It poses the model on frame count and passes the user's
		/// grasp_ClubeStyle flag, which picks the side of the down-the-line camera. The capture
		/// finishes later, inside coroutines. Exceptions raised before it starts are logged.
		/// </summary>
		void SnapShotSingle(People p, SwingClubData data, int count, ViewType type, int totalNum, string PhaseType, string indicatorName, Vector2 vecScale, int pageCount)
		{
            try
            {
				// The file name is the output folder, "/", the image number, the phase and the
				// indicator name. For example, image 5 at frame 37 in the address section gives
				// "5_PositionAtAddress_ForwardTilt_37.png".
				string fileStorePath = SingleFileStorePath + "/" + (totalNum++) + "_" +  PhaseType + "_" + indicatorName + ".png";

				p.PlayInOneFarme(count);
                bool _isRighthandClub = data.userInfo.userBaseInfo.grasp_ClubeStyle;
                StartCoroutine(GetSnapShotIEnumerator(pageCount, fileStorePath, type, vecScale, _isRighthandClub));
            }
            catch (Exception ex)
            {
                Debug.Log("图片生成时，出现异常；" + ex.ToString());
            }
        }
        #region 相机
        /// <summary>
        /// Places myCamera for the view type and picks the capture rectangle, then starts
        /// CaptureCamera after 0.02 s. In _size, x and y are fractions of the screen giving the
        /// rectangle's origin, and z and w are its pixel width and height. Graphs and PelvisGraph
        /// set only the rectangle and keep the camera where the previous capture left it.
        /// </summary>
        public IEnumerator GetSnapShotIEnumerator(int pageCount, string name, ViewType viewTyp, Vector2 vecScale, bool isRighthandClub = true)
		{
            myCamera.orthographic = false;
			myCamera.rect = new Rect(0, 0, 1, 1);
			float _withHeightRatio4 = 1.173913f;
            float _withHeightRatio3 = 0.8630137f;
			Vector4 _size = Vector4.one;
			// Four-per-page images are 0.3 of the screen width with a fixed aspect; on a
			// 2000-pixel-wide screen that is 600 by 704.3 pixels, truncated later to 704.
			// Three-per-page images are 0.4 of the width, giving 800 by 690 on the same screen.
			// Other page counts keep a 1-by-1 rectangle unless the view type replaces it, as the
			// Graphs (1) and PelvisGraph (2) calls in this file do.
			if(pageCount == 4)
			{
				float _width = 0.3f*Screen.width;
				_size = new Vector4(0.35f, 0.25f, _width, _width*_withHeightRatio4);
			}
			else if(pageCount ==3)
			{
				float _width = 0.4f* Screen.width;
				_size = new Vector4(0.31f, 0.25f, _width, _width*_withHeightRatio3);
			}
            // Fixed camera poses, in world units. The front view sits at z 4 facing back toward
            // the origin. Forerake is raised and pitched 50.55 degrees down. The top view sits 5
            // units up, looking straight down.
            if (viewTyp == ViewType.FrontView)
            {
                myCamera.transform.position = new Vector3(0, 1, 4);
                myCamera.transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else if (viewTyp == ViewType.Forerake)
            {
                myCamera.transform.position = new Vector3(0, 4, 2.219f);
                myCamera.transform.rotation = Quaternion.Euler(50.55f, 180, 0);
            }
            else if (viewTyp == ViewType.DTLView)
            {
                //右手杆
                if (isRighthandClub)
                {
                    // The down-the-line camera sits 4 units along +X facing -X when the flag is
                    // true, and is mirrored to -X facing +X when it is false.
                    myCamera.transform.position = new Vector3(4, 1.2f, 0.3f);
                    myCamera.transform.rotation = Quaternion.Euler(0, -90, 0);
                }
                //左手杆
                else
                {
                    myCamera.transform.position = new Vector3(-4, 1.2f, 0.3f);
                    myCamera.transform.rotation = Quaternion.Euler(0, 90, 0);
                }
            }
            else if (viewTyp == ViewType.topView)
            {
                myCamera.transform.position = new Vector3(0, 5, 0.25f);
                myCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
            }
            else if (viewTyp == ViewType.Graphs)
            {
                // Graph page: the full screen width and 0.7 of its height, starting 0.1 of the
                // height up.
                _size = new Vector4(0f, 0.1f, Screen.width, 0.7f * Screen.height);
            }
            else if (viewTyp == ViewType.PelvisGraph)
            {
                _size = new Vector4(0.31f, 0.35f, 0.35f * Screen.width, 0.35f * Screen.height);
            }


            // A 0.02 s pause separates moving the camera from starting the capture.
            yield return new WaitForSeconds(0.02f);
            StartCoroutine(CaptureCamera(myCamera, name, _size));
        }
        /// <summary>
        /// Waits for the end of the frame, then reads mRect from the current render target into a
        /// texture sized by mRect scaled by vecScale. It writes that texture as PNG to mFileName
        /// and then destroys it.
        /// </summary>
        private IEnumerator CaptureByRect(Rect mRect, string mFileName, Vector2 vecScale)
        {
            yield return new WaitForEndOfFrame();
            Texture2D mTexture = new Texture2D((int)(mRect.width * vecScale.x), (int)(mRect.height * vecScale.y), TextureFormat.RGB24, false);
            mTexture.ReadPixels(mRect, 0, 0);

            mTexture.Apply();
            byte[] bytes = mTexture.EncodeToPNG();

            File.WriteAllBytes(mFileName, bytes);

            Destroy(mTexture);
        }
        /// <summary>
        /// Renders camera once into a screen-sized render texture, reads the _size rectangle from
        /// it, and saves the result as PNG. The rectangle must lie inside the screen size for
        /// ReadPixels to get valid pixels. targetTexture and the active render texture are reset
        /// before the textures are destroyed, so the camera draws to the screen again. A failed
        /// write is only logged.
        /// </summary>
        private IEnumerator CaptureCamera(Camera camera, string path, Vector4 _size)
        {
            yield return new WaitForEndOfFrame();

            int _width = Screen.width;
            int _height = Screen.height;
            // The 24-bit depth buffer lets the model render with depth testing in this offscreen
            // pass.
            RenderTexture snapShotRenderTexure = new RenderTexture(_width, _height, 24);
            camera.targetTexture = snapShotRenderTexure;
            camera.Render();
            RenderTexture.active = snapShotRenderTexure;

            Texture2D screenShot = new Texture2D((int)_size.z, (int)_size.w, TextureFormat.RGB24, false);

            // Example: on a 2000-by-1200 screen with the four-per-page size, the origin is (700,
            // 300) and the size is 600 by 704.
            Rect newRect = new Rect(_size.x * _width, _size.y * _height, _size.z, _size.w);
            screenShot.ReadPixels(newRect, 0, 0);
            screenShot.Apply();

            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(snapShotRenderTexure);
            // 将图片信息编码为字节信息
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);

            // 保存
            try
            {
                System.IO.File.WriteAllBytes(path, bytes);
            }
            catch(Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Logs the screen size on every frame while P is held. The capture rectangles are computed
        /// from these dimensions.
        /// </summary>
        private void Update()
        {
            if( Input.GetKey(KeyCode.P))
            {
                Debug.Log("width:"+Screen.width+"   height:"+Screen.height);
            }
        }
       
    }
}
