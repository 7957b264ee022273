/*
 * Drives one row of the swing history list for a single HitConfigData. The second Initialization
 * fills the texts and radar icon from that record, and SetHightLight compares it with the last
 * opened record to pick colours. Button handlers start the play, comment, report, Excel export and
 * delete flows through the parent list and the window manager. The report flow hands two coroutine
 * callbacks to ExportReportPathWin, which runs the cancel one after either button, so the report
 * toggle ends unchecked. DeleteTheSwingData records the deletion in the mapping before removing
 * the record's folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using zalroVex;
using zalroVex.Data;
using Client.Utils;
using Crosstales.FB;
using Client.Skin;
using System.Collections;

namespace zalroVex.UI.Pad
{
    public class HLSSwingData : MonoBehaviour
    {
        [SerializeField]
        private Text Title_Text;
        [SerializeField]
        private Text Date_Text;
        [SerializeField]
        private Text time_Text;
        [SerializeField]
        private Text club_Text;
        [SerializeField]
        private Image Radar_Img;
        [SerializeField]
        private Image editIcon_Img;
        [SerializeField]
        private Image uncheckIcon_Img;
        [SerializeField]
        private Image excel_Img;
        [SerializeField]
        private Image bg_Img;

        public Image shadaBg;

        [SerializeField]
        public ALROVO.EToggle deletePattern;
        [SerializeField]
        public ALROVO.EToggle reportTog;
        /// <summary>
        /// The same near-white is used for highlighted texts in the Normal skin.
        /// </summary>
        private UnityEngine.Color colorHlText = new UnityEngine.Color(0.972549f, 0.972549f, 0.972549f);
        HistoryListControllerSwing parent;
        HitConfigData hitdataconfig;


        public HitConfigData HitDateConfig
        {
            get { return hitdataconfig; }
        }
        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Only sets the four texts. The radar type is ignored and hitdataconfig stays unset, so
        /// the handlers that use the record need the other overload.
        /// </summary>
        public void Initialization(String title, String date, String time, String club, RadarType type)
        {
            Title_Text.text = title;
            Date_Text.text = date;
            time_Text.text = time;
            club_Text.text = club;
        }

        void setHighLight(bool isHighLight)
        {
            if (isHighLight)
            {
                // In the Sunshine skin the icons are tinted as well. Normal only changes the three
                // texts, and any other skin changes nothing.
                if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Sunshine)
                {
                    UnityEngine.Color color1 = new UnityEngine.Color(0.972549f, 0.972549f, 0.972549f);
                    editIcon_Img.color = color1;
                    uncheckIcon_Img.color = color1;
                    excel_Img.color = color1;
                    Title_Text.color = color1;
                    Date_Text.color = color1;
                    time_Text.color = color1;
                }
                else if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    Title_Text.color = colorHlText;
                    Date_Text.color = colorHlText;
                    time_Text.color = colorHlText;

                }




            }
            else
            {
                if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Sunshine)
                {
                    // Un-highlighting in the Sunshine skin only restores the edit icon; the texts
                    // and other icons keep their current colour.
                    editIcon_Img.color = new Color(0, 81.0f / 255, 166.0f / 255);
                }
                else if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    UnityEngine.Color color1 = SkinManager.instance.GetColorFromExcel("HistoryListSort.thirdTitle");
                    Title_Text.color = color1;
                    Date_Text.color = color1;
                    time_Text.color = color1;

                }

            }

        }
        public void Initialization(HitConfigData hg, HistoryListControllerSwing parent)
        {
            // A null record returns before anything is set, so a reused row keeps its previous
            // content and parent.
            if (hg == null)
            {
                return;
            }
            // parent must be set before getRadarNameByType below, which reads the parent's icons.
            this.parent = parent;
            if (String.IsNullOrEmpty(hg.swingDescTitle))
            {
                Title_Text.text = "No Title";
            }
            else
            {
                Title_Text.text = hg.swingDescTitle;
            }
                Date_Text.text = hg.time.ToString("yyyy-MM-dd");
            time_Text.text = hg.time.ToString("HH:mm:ss");
            club_Text.text = hg.userInfo.bagInfo.GetCurrentClubName();
            Radar_Img.sprite = getRadarNameByType(hg.radarType);
            hitdataconfig = hg;
            // Reports are offered only for swing records, which matches the check in
            // OnClickReport.
            reportTog.interactable = hitdataconfig.currentSwingType == OpenDataType.Swing|| hitdataconfig.currentSwingType == OpenDataType.Swing_Softball;
            // A row from the pool may come back with the image hidden by the swing it showed before.
            Radar_Img.gameObject.SetActive(true);
            if (Radar_Img.sprite == null)
            {
                Radar_Img.gameObject.SetActive(false);
            }





        }

        public void DeleteTheSwingData()
        {
            if (this.hitdataconfig != null)
            {
                var dcopy = this.hitdataconfig;
                // The mapping is written with a raised version and the DELETE state before the
                // folder is removed. The deletion is therefore recorded even if removing the
                // folder then throws, for example when the folder no longer exists.
                dcopy.swingVersion.IncreaseVersionNumber();
                dcopy.swingVersion.state = SyncDataProcesState.DELETE;
                Singleton<DataManager>.Instance.WriteSwingMapping(dcopy);

                string path = dcopy.GetHitConfigDataDir();
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);
                // The recursive delete removes the whole record folder and every file in it.
                di.Delete(true);
            }
        }

        /// <summary>
        /// Calculate, none and any unlisted type give null, and Initialization then hides the radar
        /// image.
        /// </summary>
        Sprite getRadarNameByType(RadarType radarType)
        {
            switch (radarType)
            {
                case RadarType.FilghtScope:

                    return parent.FlightScopeIcon.sprite;
                case RadarType.TrackMan:
                    return parent.TrackManIcon.sprite;
                case RadarType.Calculate:
                    return null;
                case RadarType.none:
                    return null;
                default:
                    return null;
            }

        }


        bool JudgeSameHitDataconfig(HitConfigData currentConfig)
        {
            // Rows match by swingVersion.id; when there is no last opened record, no row is
            // highlighted.
            if (MonoSingleton<MainUIContext>.Instance.LastOpenHitConfigData != null && currentConfig.swingVersion.id == MonoSingleton<MainUIContext>.Instance.LastOpenHitConfigData.swingVersion.id)
            {
                return true;
            }
            return false;
        }
        public void SetHightLight()
        {
            bool isHightLight = JudgeSameHitDataconfig(hitdataconfig);//是否上次查看的HitConfigData
            if (isHightLight)
            {
                // The shade background is set only when the row is highlighted; nothing here
                // resets it for a row that is not.
                shadaBg.color = parent.GetColorFromExcel("HistoryListWindowSwing.ItemDataShadeBg_Image");
            }
            setHighLight(isHightLight);

        }
        public void OnClickSelectItem()
        {
            if (parent != null)
            {
                this.parent.PlayThisData(hitdataconfig);
            }
        }

        public void OnClickEditTitle()
        {
            // The title can be edited only in select mode; in delete mode the click does nothing.
            if (parent.swingHistroyModel == SwingHistoryModel.SelectType)
            {
                if (parent != null)
                {
                    // The comment context is stored on CommentTagMag before the comment window
                    // opens.
                    MonoSingleton<CommentTagMag>.Instance.currentHitConfigData = this.hitdataconfig;
                    MonoSingleton<CommentTagMag>.Instance.commentEditType = CommentEditType.HistList;
                    MonoSingleton<CommentTagMag>.Instance.currentOpenSwingListWND = this.parent;
                    Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW,SHOW_EFFECT.ZOOM,true,true);

                }
            }
        }

        public void OnClickReport(bool isCheck)
        {
            // Returns at once for any data type other than swing. Otherwise it opens the report
            // folder window and passes this row's confirm and cancel coroutines.
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
                return;
            ExportReportPathWin win = Singleton<ApplicationUI>.Instance.openWindowObject<ExportReportPathWin>(WINDOWOBJECT_TYPE.PC_ExportReportPathWin, SHOW_EFFECT.NONE, true, true);
            win.Init(OnClickUserMessageBox_Check, OnClickUserMessageBox_Cancel);
        }

        public IEnumerator OnClickUserMessageBox_Check(System.Object o)
        {
            this.parent.OnClickCloseButton();
            // Closes the parent list before generating the snapshot for this record.
            // GenerateReportResult is the completion callback and ignores the result.
            PritaTix.client.GetSwingDataSnapshot.Instances.GenerateSnapShot(this.hitdataconfig, GenerateReportResult);
            yield break;
        }

        public void GenerateReportResult(bool isSuccess)
        {

        }

        public IEnumerator OnClickUserMessageBox_Cancel(System.Object o)
        {
            // Runs after either button in the report window, OK included, so the toggle is reset
            // each time.
            reportTog.isOn = false;
            yield break;
        }

        public void OnClickDeleteTog(bool isCheck)
        {
            if (parent != null)
            {
                // The parent rechecks the delete toggles whenever the toggle on one row changes.
                parent.ExaminePlayerNameDeletTog();
            }
        }

        public void OnClickExportData()
        {
            ExportExcelPathWin win = Singleton<ApplicationUI>.Instance.openWindowObject<ExportExcelPathWin>(WINDOWOBJECT_TYPE.PC_ExportExcelPathWin,SHOW_EFFECT.NONE,true,true);
            // Init runs right after the window opens; the Excel window only reads the record when
            // its OK button is clicked.
            win.Init(hitdataconfig);
        }

    }
}
