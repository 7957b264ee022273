/*
 * Drives the editor that turns a finished swing capture into a PDF report. SnapShotStart shows the
 * progress panel. SnapShotEnd receives the capture's config data, picture directory and threshold
 * values, indexes the numbered PNG files into picPath, rebuilds the left page list and opens the
 * Swing page. While editing, a per-page comment is swapped in and out of one input field and
 * per-page check toggles are kept. StartGeneratePDF stores the check states in PlayerPrefs as a
 * ten-bit integer, writes the comments back to the config, and hands everything to PDFGenerate.
 * The result arrives in DGGeneratePDCallback, which hides the window. Static helpers build
 * localized titles and the result and range strings for angles and pelvis movement.
 */
using Client;
using Client.Language;
using ALROVO;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI;
using zalroVex.UI.Pad;
using Client.Utils;
using Vectrosity;


namespace PritaTix.client
{
	/// <summary>
	/// Start hides this object, so it stays invisible until a caller activates it, for example
	/// through TestPopUp.
	/// </summary>
	public class SnapShotPDFController : MonoBehaviour {
        /// <summary>
        /// Shown while snapshots or the PDF are being produced, and hidden whenever the edit panel
        /// is visible.
        /// </summary>
        public GameObject ProgressUI;
        /// <summary>
        /// Last comment text that was accepted; the field is put back to this value when an edit
        /// would wrap past nine lines.
        /// </summary>
        public string lastcommentInputFieldonValue = string.Empty;
        /// <summary>
        /// Each newline-separated line is cut into chunks of lineCharacterLimit characters, and the
        /// chunks are counted as displayed lines. With the limit at 100, a 250-character line
        /// counts as three lines (100, 100 and 50) and a 40-character line counts as one. Nine
        /// counted lines or fewer accept the text; ten or more restore the previous accepted text.
        /// </summary>
        public void commentInputFieldonValueChanged(string text) 
        {
            string[] strArray = text.Split('\n'); 
            if (strArray != null && strArray.Length > 0)
            {
                IList<string> newStrList = new List<string>();
                for (int i = 0; i < strArray.Length; i++)
			    {
                    int forlen = 1;
                    // A line exactly lineCharacterLimit long takes this branch too, and yields one
                    // full chunk with no remainder.
                    if (strArray[i].Length >= lineCharacterLimit)
                    {
                        string strTemp = strArray[i];
                        
                        // Integer division gives only the number of full chunks; the leftover
                        // characters are handled below.
                        forlen = strArray[i].Length / lineCharacterLimit;
                        for (int j = 0 ; j < forlen; j++)
                        {
                            newStrList.Add(strArray[i].Substring(lineCharacterLimit * j, lineCharacterLimit));
                        }
                        // After forlen++, lineCharacterLimit * (forlen - 1) equals the number of
                        // characters in the full chunks, so the remainder starts right after them.
                        // For 250 characters, forlen goes from 2 to 3, and the remainder starts at
                        // 200 with length 50.
                        int mod = strArray[i].Length % lineCharacterLimit;
                        if (mod > 0)
                        {
                            forlen++;
                            newStrList.Add(strArray[i].Substring(lineCharacterLimit * (forlen - 1), strArray[i].Length - lineCharacterLimit * (forlen - 1)));
                        }
                    }
                    else
                    {
                        newStrList.Add(strArray[i]);
                    }
			    } 
			
                // The limit is nine wrapped lines, so a tenth counted line rejects the edit.
                if (strArray != null && newStrList.Count > 9) 
			    {
                    string exchangeStr = string.Empty;
                    for (int k = 0; k < newStrList.Count; k++)
			        {
                        if (k == 8) 
			            {
				            exchangeStr += newStrList[k];
			            }
			            else if (k < 8) 
			            {
				            exchangeStr = exchangeStr + newStrList[k] + "\n";
			            }                     
			        }
                    // Rejected edit: the text falls back to the last accepted value.
                    commentInputField.text = lastcommentInputFieldonValue;
			    } 
			    else 
			    {
				    lastcommentInputFieldonValue = text;
			    }
            }   		    
        }
       
		/// <summary>
		/// Assigned in the inspector or, if left empty, found on the same GameObject in Start.
		/// </summary>
		public PDFGenerate pdfGenerate;
		/// <summary>
		/// Set by SnapShotEnd. It must be set before Initialize, which reads radarType, comments,
		/// user and club info, and capture time from it.
		/// </summary>
		private HitConfigData configData;
		/// <summary>
		/// Filled in Initialize only for FlightScope or TrackMan captures. It is handed to the
		/// radar page and stays null when no data could be read.
		/// </summary>
		private RadarRealData radarData;

        /// <summary>
        /// Each getter looks up the key in the current language at the moment it is read, so the
        /// labels follow a language change without any caching.
        /// </summary>
        public static string CurrentLanguage_MaxSet { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_MaxSet"); } }
        public static string CurrentLanguage_Min { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_Min"); } }
        public static string CurrentLanguage_Address { get { return LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Address"); } }
        public static string CurrentLanguage_Top { get { return LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_TopofBackswing"); } }
        public static string CurrentLanguage_TopofBackswing { get { return LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Top"); } }
        public static string CurrentLanguage_Impact { get { return LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Impact"); } }
        public static string CurrentLanguage_Finish { get { return LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Finish"); } }
        public static string CurrentLanguage_PositionAtaddress { get { return LocalLanguage.instance.GetValue("KeyGraphUI.positionataddress"); } }
        public static string CurrentLanguage_Result { get { return LocalLanguage.instance.GetValue("zalroVex.ReportPdf.Result"); } }
        public static string CurrentLanguage_Range { get { return LocalLanguage.instance.GetValue("zalroVex.ReportPdf.Range"); } }

		public static string CurrentLanguage_ForwardTilt { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_ForwardTilt"); } }
		public static string CurrentLanguage_SideTilt { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_SideTilt"); } }
		public static string CurrentLanguage_PelvisRotation { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_PelvisRotation"); } }
		public static string CurrentLanguage_RibcageRotation { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_RibcageRotation"); } }
		public static string CurrentLanguage_Sway { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_Sway"); } }
		public static string CurrentLanguage_Thrust { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_Thrust"); } }
		public static string CurrentLanguage_Lift { get { return LocalLanguage.instance.GetValue("KeyGraphUI.ItemTitle_Lift"); } }
        public static string CurrentLanguage_PelvisPeak { get { return LocalLanguage.instance.GetValue("zalroVex.ReportPdf.ImageTitle_PelvisPeak"); } }
        public static string CurrentLanguage_RibcagePeak { get { return LocalLanguage.instance.GetValue("zalroVex.ReportPdf.ImageTitle_RibcagePeak"); } }
        public static string CurrentLanguage_LeadArmPeak { get { return LocalLanguage.instance.GetValue("zalroVex.ReportPdf.ImageTitle_LeadArmPeak"); } }
        public static string CurrentLanguage_ClubPeak { get { return LocalLanguage.instance.GetValue("zalroVex.ReportPdf.ImageTitle_ClubPeak"); } }

		/// <summary>
		/// Splits a phase chain such as "A-B=C" on '-' and '='. Each part, with its spaces removed,
		/// is localized under "Common.Body.", and the parts are joined again. A '-' becomes "→" and
		/// a '=' stays "=", so "A-B=C" becomes the localized A, then "→", then B, then "=", then C.
		/// </summary>
		public static string CurrentLanguage_TransitionPhase(string str)
		{
			try
			{
                char[] charArr = new char[] { '-', '=' };
                // Room for three separators only; a fourth raises an index exception, which the
                // catch below turns into a null result.
                char[] signArr = new char[3];
                int i = 0;
                int t = str.IndexOfAny(charArr, 0);
                // The scan continues only while a separator is found past index 0. A string that
                // begins with a separator records none, so every mark falls back to "→".
                while (t > 0)
                {
                    signArr[i++] = str[t];//存储中间的字符
                    
                    t = str.IndexOfAny(charArr, t + 1);
                }
				string[] phaseArr = str.Split(charArr);
				StringBuilder sb = new StringBuilder();
				for (int j = 0; j < phaseArr.Length; j++)
				{
					// Every part except the last gets a mark appended. Mark j comes from separator
					// j, in the same left-to-right order as the split.
					if (j < phaseArr.Length - 1)
					{
                        string transitionMarks = "→";
                        if (j < signArr.Length && signArr[j] == '=')
                        {
                            transitionMarks = "=";
                        }
						sb.Append(LocalLanguage.instance.GetValue("Common.Body." + phaseArr[j].Replace(" ","")) + transitionMarks);
					}
					else if (j == phaseArr.Length - 1)
					{
						sb.Append(LocalLanguage.instance.GetValue("Common.Body."+phaseArr[j].Replace(" ", "")));
					}
				}
				return sb.ToString();
			}
			catch (Exception e)
			{
				Debug.Log("获取过度字符串失败----" + e.ToString());
				return null;
			}


		}

		/// <summary>
		/// Ratios of the edit panel's width: y sizes the left list and z sizes the center area in
		/// ReLayoutEditPdfContent. The defaults give 20% and 80%. x is not read in this class.
		/// </summary>
		[SerializeField]
		private Vector3 editPdfContent_Layout_parameters = new Vector3(0.1f, 0.2f, 0.8f);

		/// <summary>
		/// Rebuilt on every Initialize. The integer value of each key indexes
		/// PDFLeftPageCheckStateSequence and forms the "N_page" name of its toggle.
		/// </summary>
		public Dictionary<CreatePDFPageEnum, LeftPageItem> LeftpageList = new Dictionary<CreatePDFPageEnum, LeftPageItem>();

		/// <summary>
		/// Slot per page kind used by setPageContent: 0 Swing and Downswing, 1 radar, 2 the three
		/// positions, 3 wrist and arm angles, 4 kinematic sequence, 5 pelvis movement.
		/// </summary>
		[SerializeField]
		PDFPageContent[] pageItems = new PDFPageContent[6];

		/// <summary>
		/// Target file built in Initialize from the save folder, player name, club and capture
		/// time. StartGeneratePDF writes to it.
		/// </summary>
		private string pDFSavePath = string.Empty;

		[SerializeField]
		private Image editPdfContent;

		[SerializeField]
		private Image editPdfContent_Top;

		[SerializeField]
		private Image editPdfContent_Left;

		[SerializeField]
		private Image editPdfContent_Center;

		public PDFGraph pdfGraph;

		[SerializeField]
		private GameObject ItemPrefab;

		[SerializeField]
		private RectTransform ScrollViewContent;

		[SerializeField]
		private InputField commentInputField;

		/// <summary>
		/// Replaced by the dictionary passed to SnapShotEnd, and passed unchanged to page content
		/// and to the generator.
		/// </summary>
		private Dictionary<string, string> pictureThresholdValueDic = new Dictionary<string, string>();

		[SerializeField]
		private Image radarPageRadarIcon;

		[SerializeField]
		private Text pageTitle;

		[SerializeField]
		private Text playerName;
		[SerializeField]
		private Text clubName;

        [SerializeField]
        private Text existFileFolder;


        [SerializeField]
        private Text LeftSelectAllButtonText;

        [SerializeField]
        private Text CreatReportBtnTxt;

        /// <summary>
        /// Page whose comment is currently in commentInputField. Its entry is refreshed from the
        /// field before a page switch and before generation.
        /// </summary>
        public CreatePDFPageEnum CurrentPageNum;
		public float LeftWidth;
		public float CenterWidth;

		private string picRootDirPath;

        /// <summary>
        /// Used as a divisor in commentInputFieldonValueChanged, so it must be greater than zero.
        /// </summary>
        public int lineCharacterLimit = 100;



        /// <summary>
        /// State of the text select-all button only; Initialize resets it to true.
        /// </summary>
        private bool isAllSelct = true;


        /// <summary>
        /// Multiplier applied to sway, thrust and lift values: 2.54 when metric units are
        /// configured, otherwise 1. It is set in Initialize, so the static formatters depend on
        /// Initialize having run.
        /// </summary>
        public static float CurrentTurnOverRate = 1.0f;

        /// <summary>
        /// Ten '0' or '1' characters; the character at a page's enum value says whether that page
        /// is checked. It is persisted as a base-2 integer.
        /// </summary>
        public StringBuilder PDFLeftPageCheckStateSequence = new StringBuilder();


        public ALROVO.EToggleB selectAllPageToggle;

        private void Start() 
        {
            if (!pdfGraph.gameObject.activeInHierarchy)
            {
                pdfGraph.gameObject.SetActive(true);
            }
			if (pdfGenerate == null)
			{
				pdfGenerate = this.gameObject.GetComponent<PDFGenerate>();
			}
			this.gameObject.SetActive(false);

            EventTriggerListener.Get(commentInputField.gameObject).onSelect = SelectInput;
            commentInputField.onValueChanged.AddListener(commentInputFieldonValueChanged);

            // -1 means nothing has been stored yet, so every page starts checked.
            int isPageCheckInt = PlayerPrefs.GetInt("PdfPageCheckState",-1);
            if (isPageCheckInt == -1)
            {
                PDFLeftPageCheckStateSequence.Append('1',10);
            }
            else
            {
                // The stored integer is turned back into binary and padded to ten digits, leftmost
                // digit first: 1022 gives "1111111110" and 5 gives "0000000101".
                PDFLeftPageCheckStateSequence.Append(Convert.ToString(isPageCheckInt, 2).PadLeft(10, '0'));
            }

            // Values above 1023 give more than ten digits, and negative values give a 32-digit
            // two's-complement string. Either way the sequence is reset to all checked.
            if (PDFLeftPageCheckStateSequence.Length != 10)
            {
                PDFLeftPageCheckStateSequence.Remove(0, PDFLeftPageCheckStateSequence.Length);
                PDFLeftPageCheckStateSequence.Append('1', 10);
            }
        }


        private void Update () {

		}

        /// <summary>
        /// The key is built from the enum member's name, so renaming a member changes which
        /// localized title is fetched.
        /// </summary>
        public static string getTitle(CreatePDFPageEnum type)
        {
            string str = LocalLanguage.instance.GetValue("zalroVex.ReportPdf.PageTitle_"+type.ToString());
            return str;
        }

        /// <summary>
        /// Also runnable from the component's context menu in the editor. It sizes the left and
        /// center areas from the current width of the edit panel.
        /// </summary>
        [ContextMenu("ReLayoutEditPdfContent")]
        void ReLayoutEditPdfContent ()
        {
            

            Vector2 editContentSize = editPdfContent.rectTransform.rect.size;

            LeftWidth = editContentSize.x * editPdfContent_Layout_parameters.y;
            CenterWidth = editContentSize.x * editPdfContent_Layout_parameters.z;

            editPdfContent_Left.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, LeftWidth);
            editPdfContent_Center.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CenterWidth);
        }


		/// <summary>
		/// Builds the page list in a fixed order: the Pelvis page only for Model3, and the radar
		/// page only when radar data was read. It restores saved comments, rebuilds the pooled left
		/// toggles, selects Swing, fills the name labels and derives the save path.
		/// </summary>
		void Initialize(EnumModelType modelType)
		{

			LeftpageList.Clear();
			LeftpageList.Add(CreatePDFPageEnum.Swing, new LeftPageItem(CreatePDFPageEnum.Swing));
			LeftpageList.Add(CreatePDFPageEnum.Position_at_Address, new LeftPageItem(CreatePDFPageEnum.Position_at_Address));
			LeftpageList.Add(CreatePDFPageEnum.Position_at_Top, new LeftPageItem(CreatePDFPageEnum.Position_at_Top));
			LeftpageList.Add(CreatePDFPageEnum.Position_at_Impact, new LeftPageItem(CreatePDFPageEnum.Position_at_Impact));
			LeftpageList.Add(CreatePDFPageEnum.Lead_Wrist_Set_Angle, new LeftPageItem(CreatePDFPageEnum.Lead_Wrist_Set_Angle));
			LeftpageList.Add(CreatePDFPageEnum.Lead_Arm_Adduction_Angle, new LeftPageItem(CreatePDFPageEnum.Lead_Arm_Adduction_Angle));
			LeftpageList.Add(CreatePDFPageEnum.Kinematic_Sequence, new LeftPageItem(CreatePDFPageEnum.Kinematic_Sequence));
			if (modelType == EnumModelType.Model3)
			{
				LeftpageList.Add(CreatePDFPageEnum.Pelvis_Sway_Thrust_Lift, new LeftPageItem(CreatePDFPageEnum.Pelvis_Sway_Thrust_Lift));
			}
			LeftpageList.Add(CreatePDFPageEnum.Downswing_Phase, new LeftPageItem(CreatePDFPageEnum.Downswing_Phase));



            // Reads the global configuration, not the capture's configData, to decide the unit
            // factor.
            CurrentTurnOverRate = Base.It.ConfigData.isMetricUnit ? 2.54f : 1.0f;

            // The radar icon is set for both radar types even when no radar data was read and the
            // radar page is left out.
            if (configData.radarType == RadarType.FilghtScope || configData.radarType == RadarType.TrackMan)
            {
                radarData = DataManager.Instance.ReadFlightScopeData(configData);
                if (radarData != null)
                {
                    LeftpageList.Add(CreatePDFPageEnum.RadarData, new LeftPageItem(CreatePDFPageEnum.RadarData));
                }
                if (configData.radarType == RadarType.FilghtScope)
                {
                    // The sprite covers the whole texture with its pivot at the bottom-left
                    // corner.
                    Texture2D tex = (Texture2D)Resources.Load("Pad/UI/PDFImage/FlightScope_03");
                    radarPageRadarIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                }
                else
                {
                    Texture2D tex = (Texture2D)Resources.Load("Pad/UI/PDFImage/trackman_03");
                    radarPageRadarIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                }
            }

            ReLayoutEditPdfContent();
			foreach (var item in LeftpageList)
			{
				// Comments are matched by page title, so a comment is restored only if it was
				// saved under the same title text.
				if (configData != null && configData.PDFCommentList != null && configData.PDFCommentList.ContainsKey(item.Value.title))
				{
					item.Value.comment = configData.PDFCommentList[item.Value.title];
				}
			}
			int num = 0;

			// Active toggles from the previous report go back to the pool before new ones are
			// taken, so repeated reports reuse objects instead of piling them up.
			foreach (Transform item in ScrollViewContent.transform)
			{
				if (item.gameObject.activeInHierarchy)
				{
					giveBackLeftItemResouces(item.gameObject);
				}
			}

            bool isSelectAll = true;
			foreach (var item in LeftpageList)
			{

				// One toggle per page, in dictionary enumeration order; SetSiblingIndex(num) keeps
				// that order on screen.
				GameObject pdfToggle = applayForLeftItemResource();
				pdfToggle.transform.SetParent(ScrollViewContent.transform);
				pdfToggle.SetActive(true);
				pdfToggle.transform.localScale = Vector3.one;
				pdfToggle.transform.SetSiblingIndex(num);
                item.Value.tog = pdfToggle.GetComponent<ALROVO.EToggleB>();
                item.Value.tog.TogName = item.Value.title;
				item.Value.pageNum = (int)item.Key;
				item.Value.imgBg = pdfToggle.GetComponent<Image>();

                item.Value.togCheck = pdfToggle.GetComponent<ALROVO.EToggleB>().childEToggle;
                // The page's enum value indexes the ten-character sequence, so every page enum
                // used here must be below 10.
                item.Value.togCheck.SetValueNotCallBack(PDFLeftPageCheckStateSequence[(int)item.Key] == '1');
                if (PDFLeftPageCheckStateSequence[(int)item.Key] == '0')
                {
                    isSelectAll = false;
                }
                // Pooled toggles keep their old listeners, so they are cleared before the handler
                // is added again.
                item.Value.togCheck.onValueChanged.RemoveAllListeners();
                item.Value.togCheck.onValueChanged.AddListener(OnClickCheckSiglePage);

                // All selection highlights are cleared without callbacks; Swing is then selected
                // alone below.
                item.Value.tog.SetValueNotCallBack(false);
				// The "N_page" name is what OnClickSelectPage parses to find the page.
				pdfToggle.name = (int)item.Key + "_page";
				num++;

			}

            selectAllPageToggle.SetValueNotCallBack(isSelectAll);

			LeftpageList[CreatePDFPageEnum.Swing].tog.SetValueNotCallBack(true);

            playerName.text = configData.userInfo.userBaseInfo.getCurrentLanguageShowName();
			clubName.text = configData.userInfo.bagInfo.GetCurrentClubName();

            ScrollViewContent.gameObject.GetComponent<EScrollViewContent>().ResetContentLayout(LeftWidth-3, 0);

            // In English the name part is the first name's capital initial plus "_" and the last
            // name (just the last name when there is no first name). Otherwise it is the display
            // name. Club name and capture time (yyyyMMdd_HHmmss) are appended with underscores.
            string firstNameStr = string.IsNullOrEmpty(configData.userInfo.userBaseInfo.firstName) ? string.Empty : configData.userInfo.userBaseInfo.firstName.Substring(0, 1).ToUpper() + "_";
            string NameStr = string.Empty;
            if (LocalLanguage.instance.CurrentLanguage == EnumLanguage.English)
            {
                NameStr = firstNameStr + configData.userInfo.userBaseInfo.lastName;
            }
            else
            {
                NameStr = configData.userInfo.userBaseInfo.getCurrentLanguageShowName();
            }

            string nameStr = NameStr
                + "_" + configData.userInfo.bagInfo.GetCurrentClubName()
                + "_" + configData.time.ToString("yyyyMMdd_HHmmss");

            // A folder saved in PlayerPrefs takes precedence; without it the file goes to the
            // desktop.
            string fileSave = PlayerPrefs.GetString("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER");
            if (string.IsNullOrEmpty(fileSave))
            {
                fileSave = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
            pDFSavePath = fileSave + Path.DirectorySeparatorChar + nameStr + ".pdf";
            if (File.Exists(pDFSavePath))
            {
                existFileFolder.transform.parent.gameObject.SetActive(false);
                existFileFolder.text = pDFSavePath;
            }
            else
            {
                existFileFolder.transform.parent.gameObject.SetActive(false);
            }

            isAllSelct = true;
            LeftSelectAllButtonText.text = "Deselect All";
		}

		/// <summary>
		/// The number before the first '_' in the toggle's name is the page's enum value.
		/// </summary>
		public void OnClickSelectPage(GameObject go)
		{
			string[] str = go.name.Split(new char[]{'_'});
			int page = int.Parse(str[0]);

			LeftPageItem item = LeftpageList[(CreatePDFPageEnum)page];
			OpenPageNum(item);
		}

		/// <summary>
		/// A null page opens Swing. With isPageSwitch true, the field's text is first stored on the
		/// page being left; only then is the field overwritten with the new page's comment and
		/// CurrentPageNum updated.
		/// </summary>
		void OpenPageNum(LeftPageItem itemPage, bool isPageSwitch = true)
		{
			if (itemPage == null)
			{
				itemPage = LeftpageList[CreatePDFPageEnum.Swing];
			}
			if (itemPage.pageType == CreatePDFPageEnum.Downswing_Phase)
			{
                string phaseInfoTitleStr = LocalLanguage.instance.GetValue("zalroVex.ReportPdf.PageDownSwingTitle_Info");
				// The phase explanation is appended as smaller grey rich text after the title.
				pageTitle.text = itemPage.title + "<color=#999999><size=16>" + phaseInfoTitleStr + "</size></color> ";
			}
			else
			{
				pageTitle.text = itemPage.title;
			}

            if (isPageSwitch)
            {
                // Skipped on the first open from SnapShotEnd, because CurrentPageNum may still
                // name a page from an earlier report that is no longer in the list.
                LeftpageList[CurrentPageNum].comment = commentInputField.text;
            }
			setPageContent(itemPage.pageType);
			CurrentPageNum = itemPage.pageType;
		}

        /// <summary>
        /// Sets every page check without callbacks, so OnClickCheckSiglePage does not run once per
        /// page.
        /// </summary>
        public void OnClickSelectAllpage(bool isTrue){
            foreach (var pageitem in LeftpageList)
            {
                pageitem.Value.togCheck.SetValueNotCallBack(isTrue);
            }
        }

        /// <summary>
        /// Unchecking any page clears select-all at once. Checking recounts, and select-all turns
        /// on only when every listed page is checked.
        /// </summary>
        public void OnClickCheckSiglePage(bool isCheck)
        {
            if (!isCheck)
            {
                selectAllPageToggle.SetValueNotCallBack(false);
            }
            else
            {
                int num = 0;
                foreach (var pageitem in LeftpageList)
                {
                    if (pageitem.Value.togCheck.IsCheck)
                    {
                        num++;
                    }
                }

                selectAllPageToggle.SetValueNotCallBack(num == LeftpageList.Count);
            }
        }
		

		public void OnClickColsePDFWin()
		{
            // Clears the scene content through PeopleMag before hiding, as ClearSenceAfterPdf
            // does.
            MonoSingleton<PeopleMag>.Instance.Clear();
			this.gameObject.SetActive(false);
		}
        /// <summary>
        /// Alternates between unchecking and checking every page, and swaps the button label to the
        /// next action.
        /// </summary>
        public void OnClickLeftPageSelectAllPage()
        {
            if (isAllSelct)
            {
                foreach (var pageitem in LeftpageList)
                {
                    pageitem.Value.togCheck.SetValueNotCallBack(false);
                }
                isAllSelct = false;
                LeftSelectAllButtonText.text = "Select All";
            }
            else
            {
                foreach (var pageitem in LeftpageList)
                {
                    pageitem.Value.togCheck.SetValueNotCallBack(true);
                }
                isAllSelct = true;
                LeftSelectAllButtonText.text = "Deselect All";
            }
        }


        public void SelectInput(GameObject go)
        {
            Debug.Log("调用键盘：");
            // Opens the on-screen keyboard for the comment field when it gains selection.
            KeyBoardManager.instance.callKeyBoardBtn(true, go);
        }

        /// <summary>
        /// Slot N-1 holds the full path of the picture whose file name starts with "N_", for N from
        /// 1 to 32.
        /// </summary>
        public static string[] picPath = new string[32];

        void getPicSavePath(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            DirectoryInfo dir = new DirectoryInfo(path);

            //提取图片的路径
            FileInfo[] fileInfo = dir.GetFiles();

            foreach (FileInfo item in fileInfo)
            {
                // Only .png files are used. A name whose prefix before the first '_' isn't a
                // number is logged and skipped, and a number above 32 falls outside picPath and
                // throws.
                if (item.Name.EndsWith(".png"))
                {
                    string[] split = item.Name.Split(new char[] { '_' });
                    int picNum = -1;
                    try
                    {
                        picNum = int.Parse(split[0]);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("从图片名字获取图片编号时，出现异常" + e.ToString());
                    }
                    if (picNum >= 1)
                    {
                        picPath[picNum - 1] = item.FullName;
                    }
                }
            }
        }
        

        /// <summary>
        /// Hides every page slot, loads the page's saved comment into the field, then activates and
        /// fills the one slot for this page type.
        /// </summary>
        void setPageContent(CreatePDFPageEnum pageType)
        {
            float space = 20;
            float doubleSpace = 5;

            int index = (int)pageType;

            for (int i = 0; i < pageItems.Length; i++)
            {

                if (pageItems[i] != null)
                {
                    if (pageItems[i].gameObject.activeInHierarchy)
                    {
                        pageItems[i].gameObject.SetActive(false);
                    }
                }
            }
			commentInputField.text = LeftpageList[pageType].comment;
			if (pageType == CreatePDFPageEnum.Swing || pageType == CreatePDFPageEnum.Downswing_Phase)//回旋
			{
				pageItems[0].gameObject.SetActive(true);
                pageItems[0].SetPageSwing(picPath, index, pictureThresholdValueDic);
                Vector2 size = pageItems[0].gameObject.GetComponent<RectTransform>().rect.size;
                // Four columns with three gaps of doubleSpace: a 815-unit-wide slot gives (815 -
                // 15) / 4 = 200 per column.
                float width = (size.x - doubleSpace * 3) / 4.0f;
                pageItems[0].gameObject.GetComponent<EHorizontalLayout>().ResetLayoutParams(1, 4, width, 268, 6, 5);

			}
			else if (pageType == CreatePDFPageEnum.Position_at_Address || pageType == CreatePDFPageEnum.Position_at_Top || pageType == CreatePDFPageEnum.Position_at_Impact)
			{
				pageItems[2].gameObject.SetActive(true);
                pageItems[2].SetPageSwing(picPath, index, pictureThresholdValueDic);
                Vector2 size = pageItems[2].gameObject.GetComponent<RectTransform>().rect.size;
                // Three columns with two gaps: a 610-unit-wide slot gives (610 - 10) / 3 = 200 per
                // column.
                float width = (size.x - doubleSpace * 2) / 3.0f;
                pageItems[2].gameObject.GetComponent<EHorizontalLayout>().ResetLayoutParams(1, 3, width, 268, 6, 5);

			}
			else if (pageType == CreatePDFPageEnum.Lead_Wrist_Set_Angle || pageType == CreatePDFPageEnum.Lead_Arm_Adduction_Angle)//前导手腕角度和前臂内旋角度
			{
				pageItems[3].gameObject.SetActive(true);
                pageItems[3].SetPageSwing(picPath, index, pictureThresholdValueDic);
                Vector2 size = pageItems[3].gameObject.GetComponent<RectTransform>().rect.size;
                float width = (size.x - doubleSpace * 3) / 4.0f;
                pageItems[3].gameObject.GetComponent<EHorizontalLayout>().ResetLayoutParams(1, 4, width, 268, 6, 5);
			}
			else if (pageType == CreatePDFPageEnum.Kinematic_Sequence)//运动序列图
			{
				pageItems[4].gameObject.SetActive(true);
				pageItems[4].SetPageSwing(picPath, index, pictureThresholdValueDic);
			}
			else if (pageType == CreatePDFPageEnum.Pelvis_Sway_Thrust_Lift)//盆骨横向和纵向试验
			{
				pageItems[5].gameObject.SetActive(true);
				pageItems[5].SetPageSwing(picPath, index, pictureThresholdValueDic);
			}
			else if (pageType == CreatePDFPageEnum.RadarData)//击球数据
			{
				pageItems[1].gameObject.SetActive(true);
				pageItems[1].SetRadarPageData(radarData);
			}

		}

		/// <summary>
		/// Reuses the first pooled toggle when one exists; otherwise it makes a new one from
		/// ItemPrefab. Callers set the parent, scale and order.
		/// </summary>
		GameObject applayForLeftItemResource()
		{
			if (leftListItemResources.Count > 0)
			{
				leftListItemResources[0].gameObject.SetActive(true);
				GameObject go = leftListItemResources[0];
				leftListItemResources.RemoveAt(0);
				return go;
			}
			else
			{
				GameObject go = GameObject.Instantiate(ItemPrefab, ItemPrefab.transform.position, Quaternion.identity);

				return go;
			}
		}

		private List<GameObject> leftListItemResources = new List<GameObject>();

		/// <summary>
		/// Counterpart of applayForLeftItemResource: hidden items wait in leftListItemResources for
		/// the next Initialize.
		/// </summary>
		void giveBackLeftItemResouces(GameObject go)
		{
			go.SetActive(false);
			leftListItemResources.Add(go);
		}

		/// <summary>
		/// Order matters here: configData, pictures and thresholds are stored before Initialize
		/// reads them, and Initialize builds the list before OpenPageNum looks up Swing.
		/// </summary>
		public void SnapShotEnd(HitConfigData configData, EnumModelType modelType, string picDir, Dictionary<string, string> dicValue)
		{
			ProgressUI.gameObject.SetActive(false);
			editPdfContent.gameObject.SetActive(true);

			this.configData = configData;
			picRootDirPath = picDir;
			if (string.IsNullOrEmpty(picDir))
			{
				// With no directory given, pictures are read from the capture's own SnapShot
				// folder.
				picRootDirPath = configData.GetHitConfigDataDir() + "/SnapShot/";
			}
            getPicSavePath(picRootDirPath);
			pictureThresholdValueDic = dicValue;

			Initialize(modelType);
			OpenPageNum(null, false);

            GameObject parent = ApplicationUI.Instance.getWindowObject(WINDOWOBJECT_TYPE.IP_MAINUI);
            Canvas canvas = parent.transform.parent.gameObject.GetComponent<Canvas>();
            canvas.worldCamera = null;

            // The coroutine runs after this frame has rendered, so the left list built above
            // already exists.
            StartCoroutine(SelectFristItem());
		}
		IEnumerator SelectFristItem()
		{
			yield return new WaitForEndOfFrame();
			// Acts on ItemPrefab itself, not on one of the toggles spawned from it.
			ItemPrefab.GetComponent<EToggleB>().SetValueNotCallBack(true);
		}

		/// <summary>
		/// Shows progress and hides the editor while snapshots are being taken; SnapShotEnd
		/// reverses this.
		/// </summary>
		public void SnapShotStart()
		{
			ProgressUI.gameObject.SetActive(true);
			editPdfContent.gameObject.SetActive(false);
		}

		public void TestPopUp()
		{
			this.gameObject.SetActive(true);
		}

        public void StartGeneratePDF()
        {
            // FileStatus.FileIsOpen returning 1 for an existing file stops generation and shows
            // prompt 5050, so an open file is never overwritten.
            if (File.Exists(pDFSavePath))
            {
                bool isSave = false;

                int isOpen = FileStatus.FileIsOpen(pDFSavePath);
                isSave = isOpen == 1 ? true : false;
                if (isSave)
                {
                    PromptManager.Instance.ShowPrompt(5050, null, null, null);
                    return;
                }
            }

			// Stores the comment still in the field for the current page; otherwise the last edit
			// would be missing from the report.
			LeftpageList[CurrentPageNum].comment = commentInputField.text;
			Dictionary<string, string> commentList = new Dictionary<string, string>();
			foreach (var item in LeftpageList)
			{
                
                if (!item.Value.togCheck.IsCheck)
                {
                    // Only pages in the list update their character; the others keep their
                    // previous state. With all checked except index 9 the string is "1111111110",
                    // saved as 1022.
                    PDFLeftPageCheckStateSequence[(int)item.Key] = '0';
                }
                else
                {
                    PDFLeftPageCheckStateSequence[(int)item.Key] = '1';
                }
				commentList.Add(item.Value.title, item.Value.comment);
			}
            string isPageCheckStr = PDFLeftPageCheckStateSequence.ToString();

            int isPageCheckInt = Convert.ToInt32(isPageCheckStr,2);           

            PlayerPrefs.SetInt("PdfPageCheckState", isPageCheckInt);


			configData.PDFCommentList = commentList;

			// Comments and check states are persisted before generation, so they survive even if
			// generation fails.
			DataManager.Instance.WriteSwingMapping(configData);

			editPdfContent.gameObject.SetActive(false);
			ProgressUI.gameObject.SetActive(true);
			// The result is reported later through DGGeneratePDCallback, which hides this window
			// on both success and failure.
			pdfGenerate.StartGeneratePDF(DGGeneratePDCallback, configData, picRootDirPath, pictureThresholdValueDic, LeftpageList, pDFSavePath);
		}

		/// <summary>
		/// Coroutine form that generates to the path passed in as a string; a non-string argument
		/// becomes a null path.
		/// </summary>
		public IEnumerator OnClickOverlayFDF(object o)
		{
			string tempPDfPath = o as string;
			editPdfContent.gameObject.SetActive(false);
			ProgressUI.gameObject.SetActive(true);
			pdfGenerate.StartGeneratePDF(DGGeneratePDCallback, configData, picRootDirPath, pictureThresholdValueDic, LeftpageList, tempPDfPath);
			yield break;
		}

		/// <summary>
		/// Abandons generation: both panels are hidden and the scene is cleared as after a finished
		/// report.
		/// </summary>
		public IEnumerator OnClickOverlayFDFCancle(object o)
		{
			editPdfContent.gameObject.SetActive(false);
			ProgressUI.gameObject.SetActive(false);
			ClearSenceAfterPdf();
			yield break;
		}

		/// <summary>
		/// On success the capture is marked as having a report and saved again, and the file path
		/// is appended to the one-button message box opened by prompt 5037. On failure prompt 5019
		/// is shown. Both branches clear the scene and return false.
		/// </summary>
		public bool DGGeneratePDCallback(bool isSuccess, string path)
		{
			if (isSuccess)
			{
				configData.isGenerateReport = true;
				DataManager.Instance.WriteSwingMapping(configData);
				ClearSenceAfterPdf();
				PromptManager.Instance.ShowPrompt(5037, null, null, null);
                IP_MessageBox1Button messageBox = ApplicationUI.Instance.getWindowObject<IP_MessageBox1Button>(WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON);
                messageBox.text.text = messageBox.text.text + "\n\n" + pDFSavePath;
			}
			else
			{
				ClearSenceAfterPdf();
				PromptManager.Instance.ShowPrompt(5019, null, null, null);
			}
			return false;
		}


		/// <summary>
		/// Clears PeopleMag and hides the window. On the Compare page it also calls
		/// CameraMag.Double.
		/// </summary>
		private void ClearSenceAfterPdf()
		{
            MonoSingleton<PeopleMag>.Instance.Clear();
			this.gameObject.SetActive(false);
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
                MonoSingleton<CameraMag>.Instance.Double();
            }
		}


		/// <summary>
		/// The value is rounded to one decimal before an inclusive comparison: "12.34" becomes
		/// 123.4, then 123, then 12.3. float.Parse uses the current culture's number format.
		/// </summary>
		public static bool isInRange(string str1,string strMin, string strMax)
		{
			float str = UnityEngine.Mathf.RoundToInt(float.Parse(str1) * 10) / 10f;
			return str >= float.Parse(strMin) && str <= float.Parse(strMax);
		}



		/// <summary>
		/// int.Parse needs whole-number text. "7" gives "7°Forward", "-7" gives "7°Back", and "0"
		/// gives just "0".
		/// </summary>
		public static string GetForwardResultStr(string str,string strMin,string strMax)
		{
			int i = int.Parse(str);
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + str + "°Forward" + end;
			}
			else if(i < 0)
			{
                return start + UnityEngine.Mathf.Abs(i) + "°Back" + end;
			}
			else if (i == 0)
			{
                return start + str + end;
			}
			return string.Empty;
		}

		/// <summary>
		/// When both bounds are negative and max is nearer zero, the bounds swap so the range is
		/// written by magnitude: -10 and -3 produce getKeyForwardTiltString(-3) + "-" +
		/// getKeyForwardTiltString(-10).
		/// </summary>
		public static string GetForwardRangeStr(string strMin, string strMax)
		{
			int min = int.Parse(strMin);
			int max = int.Parse(strMax);
			int temp = 0;
			if (UnityEngine.Mathf.Abs(max) < UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeyForwardTiltString(min) + "-" + GraphCommon.getKeyForwardTiltString(max);
		}

		/// <summary>
		/// Same sign handling as GetForwardResultStr, with "Toward" for positive and "Away" for
		/// negative values.
		/// </summary>
		public static string GetSideTiltResultStr(string str, string strMin, string strMax)
		{
			int i = int.Parse(str);
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + str + "°Toward" + end;
			}
			else if (i < 0)
			{
                return start + UnityEngine.Mathf.Abs(i) + "°Away" + end;
			}
			else if (i == 0)
			{
                return start + str + end;
			}
			return string.Empty;
		}

		/// <summary>
		/// Same magnitude ordering as GetForwardRangeStr, formatted with the side-tilt labels.
		/// </summary>
		public static string GetSideTiltRangeStr(string strMin, string strMax)
		{
			int min = int.Parse(strMin);
			int max = int.Parse(strMax);
			int temp = 0;
			if (UnityEngine.Mathf.Abs(max) < UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeySideTiltdString(min) + "-" + GraphCommon.getKeySideTiltdString(max);
		}

		/// <summary>
		/// Positive values read as "Open" and negative values as "Closed", shown by magnitude.
		/// </summary>
		public static string GetRotationResultStr(string str, string strMin, string strMax)
		{
			int i = int.Parse(str);
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + str + "°Open" + end;
			}
			else if (i < 0)
			{
                return start + UnityEngine.Mathf.Abs(i) + "°Closed" + end;
			}
			else if (i == 0)
			{
                return start + str + end;
			}
			return string.Empty;
		}

		/// <summary>
		/// Same magnitude ordering as the other range helpers, formatted with the turn labels.
		/// </summary>
		public static string GetRotationRangeStr(string strMin, string strMax)
		{
			int min = int.Parse(strMin);
			int max = int.Parse(strMax);
			int temp = 0;
			if (UnityEngine.Mathf.Abs(max) < UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeyTurnString(min) + "-" + GraphCommon.getKeyTurnString(max);
		}

		/// <summary>
		/// Drops the sign and appends only the degree mark, so 5 and -5 both give "5°"; zero gets
		/// no mark.
		/// </summary>
		public static string getDegreeResultString(string str, string strMin, string strMax)
		{
			int i = int.Parse(str);
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + str + "°" + end;
			}
			else if (i < 0)
			{
                return start + UnityEngine.Mathf.Abs(i) + "°" + end;
			}
			else if (i == 0)
			{
                return start + str + end;
			}
			return string.Empty;
		}

		/// <summary>
		/// Same magnitude ordering as the other range helpers, formatted with the degree labels.
		/// </summary>
		public static string GetDegreeRangeString(string strMin, string strMax)
		{
			int min = int.Parse(strMin);
			int max = int.Parse(strMax);
			int temp = 0;
			if (UnityEngine.Mathf.Abs(max) < UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeyDegreeString(min) + "-" + GraphCommon.getKeyDegreeString(max);
		}

		/// <summary>
		/// The value is converted with CurrentTurnOverRate and rounded through "0.0" formatting:
		/// "1.26" in metric is 3.2004, which gives "3.2 Toward", and a negative value shows its
		/// magnitude with "Away".
		/// </summary>
		public static string GetSwayResultString(string str, string strMin, string strMax)
		{
			float i = float.Parse((float.Parse(str) * CurrentTurnOverRate).ToString("0.0"));
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + i + " Toward" + end;
			}
			else if (i < 0)
			{
                return start + -i + " Away" + end;
			}
            return start + i + end;
		}

		/// <summary>
		/// Both bounds are converted by CurrentTurnOverRate before the sign and magnitude check, so
		/// the ordering applies to the converted values.
		/// </summary>
		public static string GetSwayRangeString(string strMin, string strMax)
		{
			float min = float.Parse(strMin) * CurrentTurnOverRate;
			float max = float.Parse(strMax) * CurrentTurnOverRate;
			float temp = 0;
			if (UnityEngine.Mathf.Abs(max) < UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeyMoveStringSway(min) + "-" + GraphCommon.getKeyMoveStringSway(max);
		}

		/// <summary>
		/// Same conversion and rounding as GetSwayResultString, with "Forward" for positive and
		/// "Back" for negative values.
		/// </summary>
		public static string GetThrustResultString(string str, string strMin, string strMax)
		{
			float i = float.Parse((float.Parse(str) * CurrentTurnOverRate).ToString("0.0"));
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + i + " Forward" + end;
			}
			else if (i < 0)
			{
                return start + -i + " Back" + end;
			}
            return start + i + end;
		}

		/// <summary>
		/// Converted bounds, ordered by magnitude when both are negative, formatted with the thrust
		/// labels.
		/// </summary>
		public static string GetThrustRangeString(string strMin, string strMax)
		{
			float min = float.Parse(strMin) * CurrentTurnOverRate;
			float max = float.Parse(strMax) * CurrentTurnOverRate;
			float temp = 0;
			if (UnityEngine.Mathf.Abs(max) < UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeyMoveStringThrust(min) + "-" + GraphCommon.getKeyMoveStringThrust(max);
		}

		/// <summary>
		/// Same conversion and rounding as GetSwayResultString, with "Up" for positive and "Down"
		/// for negative values.
		/// </summary>
		public static string GetLiftResultString(string str, string strMin, string strMax)
		{
			float i = float.Parse((float.Parse(str) * CurrentTurnOverRate).ToString("0.0"));
			bool isOutOfRange = !isInRange(str, strMin, strMax);

            string start = string.Empty;
            string end = string.Empty;
			if (i > 0)
			{
                return start + i + " Up" + end;
			}
			else if (i < 0)
			{
                return start + -i + " Down" + end;
			}
            return start + i + end;
		}

		/// <summary>
		/// Both bounds are converted by CurrentTurnOverRate and formatted with the lift labels.
		/// </summary>
		public static string GetLiftRangeString(string strMin, string strMax)
		{
			float min = float.Parse(strMin) * CurrentTurnOverRate;
			float max = float.Parse(strMax) * CurrentTurnOverRate;
			float temp = 0;
			if (UnityEngine.Mathf.Abs(max) > UnityEngine.Mathf.Abs(min) && max < 0 && min < 0)
			{
				temp = max;
				max = min;
				min = temp;
			}
			return GraphCommon.getKeyMoveStringLift(min) + "-" + GraphCommon.getKeyMoveStringLift(max);
		}
	}

}
