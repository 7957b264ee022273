/*
 * Generates snapshot images for queued swing records one at a time. Records are queued with
 * AddHitConfigData, and Update takes the oldest when the component is Idle with no current record.
 * It then starts a thread that asks PeopleMag to read and play that record's swing data, with
 * OnSwingClubDataReaderEventStatus as the callback. On a matching successful read, PeopleMag plays
 * the snapshot through SnapShotImage, whose coroutine poses the player, renders camera views to
 * JPEG files and saves the snapshot data. SinglePlayEnd clears currentHitConfigData and sets
 * processState back to Idle, which is what lets Update start the next record.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zalroVex.Data;
using Client.Utils;
using Client.MiniJson.Extension;

namespace PritaTix.client
{
    public class GetSwingDataSnapshotList : MonoBehaviour
    {
        /// <summary>
        /// Cached result of the scene lookup in Instances.
        /// </summary>
        static	GetSwingDataSnapshotList _instances;
        /// <summary>
        /// Pending records. They are added at the front and taken from the back, so the earliest
        /// added is processed first. StopGenerateImg sets this to null, and the Add methods
        /// recreate it.
        /// </summary>
        LinkedList<HitConfigData> list;
        public ProcessState processState;
        /// <summary>
        /// Record being processed. It is set when Update dequeues it and cleared by SinglePlayEnd,
        /// and Update starts nothing new while it is set.
        /// </summary>
        HitConfigData currentHitConfigData;
        /// <summary>
        /// Callback stored by the two-argument AddHitConfigData, and each call overwrites it. It is
        /// run and cleared only when a record ends while the main UI is on the Swing or Review
        /// page; otherwise it stays for a later record.
        /// </summary>
        public Action SwingAc;
		/// <summary>
		/// Same signature as SnapShotImage, the method handed to PeopleMag.PlaySnapShot.
		/// </summary>
		public delegate void DGSnapShotImage(List<HitData> list, Dictionary<HitState, int> hitStates,People p);
		[SerializeField]
		Camera myCamera;
        public enum ProcessState
        {
            Idle,
            Prcessing,
            End
        }
        System.Threading.Thread thread;
        /// <summary>
        /// Looks up the first active instance in the scene on first use, or after the cached one is
        /// destroyed. It returns null if none exists.
        /// </summary>
        public static GetSwingDataSnapshotList Instances
        {
            get
            {
                if (_instances == null)
                {
                    _instances = FindObjectOfType(typeof(GetSwingDataSnapshotList)) as GetSwingDataSnapshotList;
                }
                return _instances;
            }
        }
        void Awake()
        {
            if (list == null)
                list = new LinkedList<HitConfigData>();
        }
        void OnDestroy()
        {
        }
        void Start()
        {

        }
        void Update()
        {
            // Work starts only when the component is Idle, the queue is non-empty and there is no
            // current record. The dequeue is locked against the Add methods.
            if (processState == ProcessState.Idle && list != null && list.Count > 0 && currentHitConfigData == null)
            {
                lock (list)
                {
                    processState = ProcessState.Prcessing;
                    // Taking Last pairs with AddFirst: queueing A then B leaves B, A in the list,
                    // so A is processed first.
                    currentHitConfigData = list.Last.Value;
                    list.RemoveLast();
                    // The read runs on its own thread, and its result comes back through
                    // OnSwingClubDataReaderEventStatus.
                    thread = new System.Threading.Thread(startReadSwingData);
                    thread.Start();
                }
            }
        }
        void startReadSwingData()
        {
            if (currentHitConfigData != null)
            {
                PeopleMag.Instance.AsyncReadHitDataAndPlay_GenerateSnapshot(currentHitConfigData, OnSwingClubDataReaderEventStatus);
            }
        }
        /// <summary>
        /// The file name is compared with the swing data file names of the first person's current
        /// record, so results for other files are ignored.
        /// </summary>
        public void OnSwingClubDataReaderEventStatus(string fname, FileDataType dtype, FileTaskStatus status, object data)
        {
            People p = PeopleMag.Instance.FirstPeople;
            if (p.CurrentHitConfigData != null)
            {
                switch (status)
                {
                    case FileTaskStatus.Success:
                        if (fname.Equals(p.CurrentHitConfigData.GetSwingDataFileName()) || fname.Equals(p.CurrentHitConfigData.GetEncryptSwingDataFileName()))
                        {
                            var json = data as Dictionary<string, object>;
                            // The version code stored in the data selects how SwingClubData parses
                            // it.
                            int versionCode = json.GetInteger("DataVersionCode");
                            SwingClubData _Swing = new SwingClubData(json, versionCode);
                            // Snapshots are played only when the second entry of G_PeopleList has
                            // more than one hit data frame; otherwise the record ends at once with
                            // no images.
                            if (PeopleMag.Instance.G_PeopleList[1].HitDatas.Count > 1)
                            {
                                PeopleMag.Instance.PlaySnapShot(SnapShotImage);
                            }
                            else
                            {
                                SinglePlayEnd();
                            }
                        }
                        break;
                    case FileTaskStatus.Failed:
                        // On a read failure the prompt is shown and the current record is ended,
                        // so the queue moves on.
                        Singleton<PromptManager>.Instance.ShowPrompt(5018);
                        SinglePlayEnd();
                        break;
                }
            }
        }
        /// <summary>
        /// In every case this sets Idle, so Update can take the next record. When a record is
        /// current, it first runs SwingAc if the page allows, clears the record and drops the
        /// worker thread.
        /// </summary>
        void SinglePlayEnd()
        {
            if (currentHitConfigData != null)
            {
                Debug.Log(currentHitConfigData.swingVersion.id + "生成截图结束------" + Singleton<zalroVex.Data.DataManager>.Instance.ReadSnapShotData(currentHitConfigData).snapShotList.Count + "*****  " + currentHitConfigData.snapShotVersionList.Count);
                if (SwingAc != null)
                {
                    if (MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.currentPage == zalroVex.UI.Pad.PageType.Swing ||
                        MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.currentPage == zalroVex.UI.Pad.PageType.Review)
                    {
                        SwingAc();
                        SwingAc = null;
                    }
                }
                currentHitConfigData = null;
                if (thread != null)
                {
                    thread.Abort();
                    thread = null;
                }
            }
            processState = ProcessState.Idle;
        }
        
		public void SnapShotImage(List<HitData> list, Dictionary<HitState, int> hitStates, People p)
        {
            StartCoroutine(IESnapShotImage(list, hitStates,p));
        }
		/// <summary>
		/// Only the Address and ClubVertical states are captured. The player is set to the hitDatas
		/// frame at that state's index. Each view is rendered only if the snapshot data has no
		/// image name for it yet, so a rerun fills only the missing views.
		/// </summary>
		public IEnumerator IESnapShotImage(List<HitData> hitDatas, Dictionary<HitState, int> hitStates, People p)
        {
			if (currentHitConfigData != null && hitStates!=null) {
				var _Snap = Singleton<zalroVex.Data.DataManager>.Instance.ReadSnapShotData (currentHitConfigData);
				var list = _Snap.snapShotList;

				p.bodyLine.isShowTestBackSwingRightHandLine = false;
				foreach (KeyValuePair<HitState, int> kv in hitStates) {
					if (kv.Key == HitState.Address || kv.Key == HitState.ClubVertical) {
						p.PlaySingleData (hitDatas [kv.Value]);
						if (_Snap.getImageNameAtKeyPos (kv.Key, zalroVex.Data.ViewType.FrontView) == string.Empty) {
							// Front view: orthographic with a half-height of 1.5 units, so 3 units
							// tall. The camera sits at z = 5 and is turned 180 degrees about Y, so
							// it looks along -Z.
							myCamera.orthographic = true;
							myCamera.orthographicSize = 1.5f;
							myCamera.transform.position = new Vector3 (0, 1.2f, 5);
							myCamera.transform.rotation = Quaternion.Euler (0, 180, 0);
							GetSnapShot (kv.Key, zalroVex.Data.ViewType.FrontView, _Snap);
						}
						if (_Snap.getImageNameAtKeyPos (kv.Key, zalroVex.Data.ViewType.DTLView) == string.Empty) {
							myCamera.orthographic = true;
							myCamera.orthographicSize = 1.5f;
							// DTL view: the camera is at x = 3, turned -90 degrees about Y, so it
							// looks along -X.
							myCamera.transform.position = new Vector3 (3, 1.2f, 0.3f);
							myCamera.transform.rotation = Quaternion.Euler (0, -90, 0);
							GetSnapShot (kv.Key, zalroVex.Data.ViewType.DTLView, _Snap);
						}
						if (_Snap.getImageNameAtKeyPos (kv.Key, zalroVex.Data.ViewType.topView) == string.Empty) {
							myCamera.orthographic = true;
							myCamera.orthographicSize = 1.5f;
							// Top view: the camera is 4 units up, pitched 90 degrees about X, so
							// it looks straight down.
							myCamera.transform.position = new Vector3 (0, 4f, 0.25f);
							myCamera.transform.rotation = Quaternion.Euler (90, 0, 0);
							GetSnapShot (kv.Key, zalroVex.Data.ViewType.topView, _Snap);
						}
						yield return new WaitForSeconds (0.04f);
					}
					yield return new WaitForSeconds (0.1f);
				}
				// Checked again because the shared record may have been cleared during the waits
				// above.
				if (currentHitConfigData != null) {
					Singleton<zalroVex.Data.DataManager>.Instance.WriteSnapShotData (_Snap, currentHitConfigData);
					Singleton<zalroVex.Data.DataManager>.Instance.WriteSwingMapping (currentHitConfigData);
				}

			}

            // Ending here returns the component to Idle even when hitStates was null and nothing
            // was captured.
            SinglePlayEnd();
            p.bodyLine.isShowTestBackSwingRightHandLine = false;
            yield return new WaitForSeconds(0.1f);
        }
        /// <summary>
        /// Each image is named after the new SnapShotObject's own sync version id, which is also
        /// recorded on the current record. The image is written as &lt;swing data
        /// dir&gt;/&lt;SnapShotDirectory&gt;/&lt;id&gt;.jpg at 512 by 512.
        /// </summary>
        void GetSnapShot(HitState hitState, zalroVex.Data.ViewType viewType,zalroVex.Data.SnapShotData sd)
        {
            var obj = new zalroVex.Data.SnapShotObject();
            obj.imageName = obj.syncVersion.id;
            obj.imageState = hitState;
            obj.viewType = viewType;
            sd.AddSnapShotObject(obj);
            if (currentHitConfigData != null)
            {
                currentHitConfigData.AddShotVersion(obj.syncVersion);
                string fullPath = string.Format("{0}/{1}/{2}.jpg", zalroVex.Utls.Utils.GetSwingDataDirName(currentHitConfigData), CommonVariable.SnapShotDirectory, obj.imageName);
                Texture2D _texture1 = CaptureCamera(myCamera, new Rect(0, 0, 512, 512), fullPath);
                // The JPEG is already on disk, so the texture is not needed any more.
                GameObject.Destroy(_texture1);
            }
        }
        /// <summary>
        /// The caller owns the returned texture and must destroy it.
        /// </summary>
        Texture2D CaptureCamera(Camera camera, Rect rect, string path)//截图函数，由相机名稿，矩阵参数，图片存储路径
        {
          
            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 16);//创建临时图片缓冲区
            camera.targetTexture = rt;//相机截图的目标，照片将赋值给该缓冲区
            camera.Render();//相机执行渲染

            RenderTexture.active = rt;//临时图片缓冲区赋值给当前RenderTexture
            Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, true);//该变量，用来存储读取下来的图片
            screenShot.ReadPixels(rect, 0, 0);//实际读取图片

            screenShot.Apply();
            // Both are reset before the render texture is destroyed, so neither the camera nor the
            // active target still refers to it.
            camera.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(rt);

            byte[] bytes = screenShot.EncodeToJPG();
            System.IO.File.WriteAllBytes(path, bytes);
            return screenShot;
        }
        /// <summary>
        /// A record is queued only while it has fewer than 15 snapshot versions: 14 passes, and 15
        /// or more is skipped.
        /// </summary>
        bool ScreenIsNeedGenerateSnapShot(HitConfigData hd)
        {
            if (hd.snapShotVersionList.Count >= 15)
            {
                return false;
            }
            return true;
        }
        public void AddHitConfigData(List<HitConfigData> list)
        {
            foreach (var item in list)
            {
                AddHitConfigData(item);
            }
        }
        public void AddHitConfigData(HitConfigData hd)
        {
            if (ScreenIsNeedGenerateSnapShot(hd))
            {
                if (list == null)
                    list = new LinkedList<HitConfigData>();
                lock (list)
                {
                    list.AddFirst(hd);
                }
            }
        }
        /// <summary>
        /// Stores ac as SwingAc only when the record is actually queued.
        /// </summary>
        public void AddHitConfigData(HitConfigData hd, Action ac)
        {
            if (ScreenIsNeedGenerateSnapShot(hd))
            {
                if (list == null)
                    list = new LinkedList<HitConfigData>();
                lock (list)
                {
                    list.AddFirst(hd);
                    SwingAc = ac;
                }
            }
        }
        /// <summary>
        /// Clearing and nulling the queue keeps Update from starting more work until a record is
        /// added again.
        /// </summary>
        public void StopGenerateImg()
        {
            // Any running capture coroutine is stopped; the queue is dropped and the current
            // record ended either way.
            StopAllCoroutines();
            if (list != null)
            {
                list.Clear();
                list = null;
            }
            SinglePlayEnd();
        }
    }
}
