/*
 * Builds a multi-page landscape PDF report from captured swing snapshots, threshold values and
 * radar data, saves it, and reports the outcome through a callback. StartGeneratePDF drives
 * everything: it installs fonts and adds a title page. Then, for each page kind that is present
 * and checked, it adds a page, draws the shared header and comment strip with CreateNormalPage,
 * and fills the body with one content builder. Most bodies go through GenerateContentNormalPage,
 * which places a row of snapshots from SnapShotPDFController.picPath with a text table from
 * createTable under each. The fonts, the document and the image root path are instance state set
 * by StartGeneratePDF before any helper draws.
 */
using System.Collections.Generic;
using UnityEngine;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using System.Drawing;
using System.IO;
using System;
using PdfSharp;
using PdfSharp.Drawing.Layout;
using zalroVex.Data;
using Client.Language;
using zalroVex;
using Client.Utils;
using zalroVex.UI.Pad;

namespace PritaTix.client {
    /// <summary>
    /// Unity component holding the report layout. Inspector fields set font sizes, font names and
    /// header rectangles, while the private fractions place page content relative to page width and
    /// height.
    /// </summary>
    public class PDFGenerate : MonoBehaviour {
        #region 主操作方法
        /// <summary>
        /// The document being built, replaced on each StartGeneratePDF call. It is also passed to
        /// every XForm, so table, header and title forms belong to the same document.
        /// </summary>
        public PdfDocument pdfDocument;
        /// <summary>
        /// Read by DrawTitlePage, which falls back to fixed placeholder text when this is null.
        /// </summary>
        private HitConfigData configData;
        /// <summary>
        /// Folder the fixed artwork is read from, as picRootDirPath + "/PDFImage/&lt;name&gt;.png".
        /// </summary>
        private string picRootDirPath;
        public int FontSize_HeadPage_Name = 26;
        public int FontSize_HeadPage_Date = 20;
        public int FontSize_Title = 26;
        public int FontSize_Content = 10;
        public int FontSize_14 = 14;
        /// <summary>
        /// Left margin as a fraction of page width. GenerateContentNormalPage applies it on both
        /// sides, so its image row spans 1 - 2 * 0.04 = 0.92 of the width.
        /// </summary>
        private float _startX = 0.04f;
        /// <summary>
        /// Horizontal gap between neighbouring snapshot columns, as a fraction of page width.
        /// </summary>
        private float _picOffset = 0.005f;
        /// <summary>
        /// Top of the picture area as a fraction of page height, shared by the content pages so
        /// bodies start below the header.
        /// </summary>
        private float _AllPicYPos = 0.185f;
        /// <summary>
        /// These fonts are created in StartGeneratePDF after the font names are chosen, and stay
        /// null until then.
        /// </summary>
        private XFont font_Title;
        private XFont font_Content;
        private XFont font_Content_14;
        private XFont font_HeadPage_Name;
        private XFont font_HeadPage_Date;
        /// <summary>
        /// For these header rectangles, CreateNormalPage multiplies x and y by page width and
        /// height to get the position, and z and w by width and height to get the size.
        /// </summary>
        [SerializeField]
        private Vector4 normalPage_top_RightTilte = Vector4.zero;
        [SerializeField]
        private Vector4 normalPage_top_RightPageNum = Vector4.zero;
        [SerializeField]
        private Vector4 normalPage_top_LeftIcon = Vector4.zero;
        [SerializeField]
        private Vector4 normalPage_top_leftTitle = Vector4.zero;
        public string fontNameTitle = "Arial";
        public string  fontNameContent = "Arial";
        /// <summary>
        /// Colour shared by the page title and the page number drawn in CreateNormalPage.
        /// </summary>
        private XColor pageTitleColor= XColor.FromArgb(0, 81, 166);
        /// <summary>
        /// 生成PDF
        /// </summary>
        public void StartGeneratePDF(Func<bool, string, bool> ac, HitConfigData config, string path, Dictionary<string, string> dicValue, Dictionary<CreatePDFPageEnum, LeftPageItem> listpages,string _fileName)
        {
            // The callback ac receives true and the file name when saving succeeds, and false
            // otherwise. It is only reached at the end, so the early return below finishes without
            // calling it.
            Debug.Log("接收到生成PDF命令" + Time.time);
            // A null config is only logged here; DrawTitlePage then draws placeholder text for
            // name, date and club.
            if (config == null)
            {
                Debug.Log("HitDataConfig为空:" + Time.time);
            }
            configData = config;
            picRootDirPath = path;
            // The pages read picPath entries up to index 31 (the Downswing images use 28 to 31).
            // Fewer than 32 paths therefore stops before any document is created.
            if (SnapShotPDFController.picPath.Length <= 31)
            {
                Debug.Log("图集不存在，或者不完整，无法生成PDF，请重新生成PDF");
                return;
            }
            //初始化字体
            if (LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese) {
                this.fontNameTitle = "等线";
                this.fontNameContent = "等线";
            }
            // Runs before any XFont below is constructed, so the named faces are resolved through
            // it.
            PDFFontResolver.Install();
            // Unicode encoding lets these fonts carry characters outside basic Latin, such as the
            // Chinese titles and comments.
            this.font_Title = new XFont(fontNameTitle, FontSize_Title, XFontStyleEx.Bold, new XPdfFontOptions(PdfFontEncoding.Unicode));
            this.font_Content = new XFont(fontNameContent, FontSize_Content, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            this.font_Content_14 = new XFont(fontNameContent, FontSize_14, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            this.font_HeadPage_Name = new XFont(fontNameTitle, FontSize_HeadPage_Name, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            this.font_HeadPage_Date = new XFont(fontNameTitle, FontSize_HeadPage_Date, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            pdfDocument = new PdfDocument();

            #region 首页
            // The title page is always page 1; content pages are numbered from 2 onward.
            PdfPage page = pdfDocument.AddPage();
            DrawTitlePage(page);
            #endregion
            
            XUnit width = page.Width;
            XUnit height = page.Height;
            // page_index is post-incremented and formatted with two digits, so the first content
            // page shows "02" and the ninth "10". Skipped pages consume no number.
            int page_index = 2;
            LeftPageItem pageItem = null;
            // Every section follows the same gate: the page kind must be a key in listpages, its
            // item non-null and its toggle checked. Otherwise no page is added.
            if (listpages.ContainsKey(CreatePDFPageEnum.Swing)) {
                pageItem = listpages[CreatePDFPageEnum.Swing];
                if (pageItem!=null&&pageItem.togCheck.IsCheck) {
                    #region Swing页面
                    PdfPage page3 = pdfDocument.AddPage();
                    CreateNormalPage(page3, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    // Snapshots 0 to 3 fill four columns, each captioned by the label at the same
                    // position in the array.
                    CreateSwingPage(page3, 0, 3, new string[] { SnapShotPDFController.CurrentLanguage_Address, SnapShotPDFController.CurrentLanguage_Top, SnapShotPDFController.CurrentLanguage_Impact, SnapShotPDFController.CurrentLanguage_Finish });
                    #endregion
                }
            }

            if (listpages.ContainsKey(CreatePDFPageEnum.Position_at_Address)) {
                pageItem = listpages[CreatePDFPageEnum.Position_at_Address];
                if (pageItem != null&&pageItem.togCheck.IsCheck) {
                    PdfPage page4 = pdfDocument.AddPage();
                    CreateNormalPage(page4, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    // Position pages pass 3, 4 and 5 to getThresholdValue_ForwardTilt, which reads
                    // key prefixes 5/6/7, 8/9/10 and 11/12/13. Their images are 4-6, 7-9 and
                    // 10-12, with one table per image.
                    Dictionary<int, List<PDFThresholdItem>> dic = new Dictionary<int, List<PDFThresholdItem>>();
                    getThresholdValue_ForwardTilt(dic, dicValue, 3);
                    // Three columns with a 3x3 table under each; dic keys 0 to 2 match the image
                    // offsets i - startIndex.
                    GenerateContentNormalPage(page4, 4, 6, dic, 3, 3);
                }
            }

            if (listpages.ContainsKey(CreatePDFPageEnum.Position_at_Top)) {
                pageItem = listpages[CreatePDFPageEnum.Position_at_Top];
                if (pageItem != null && pageItem.togCheck.IsCheck) {
                    PdfPage page5 = pdfDocument.AddPage();
                    CreateNormalPage(page5, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    Dictionary<int, List<PDFThresholdItem>> dic = new Dictionary<int, List<PDFThresholdItem>>();
                    getThresholdValue_ForwardTilt(dic, dicValue, 4);
                    GenerateContentNormalPage(page5, 7, 9, dic, 3, 3);
                }
            }
            if (listpages.ContainsKey(CreatePDFPageEnum.Position_at_Impact)) {
                pageItem = listpages[CreatePDFPageEnum.Position_at_Impact];
                if (pageItem != null && pageItem.togCheck.IsCheck) {
                    PdfPage page6 = pdfDocument.AddPage();
                    CreateNormalPage(page6, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    Dictionary<int, List<PDFThresholdItem>> dic = new Dictionary<int, List<PDFThresholdItem>>();
                    getThresholdValue_ForwardTilt(dic, dicValue, 5);
                    GenerateContentNormalPage(page6, 10, 12, dic, 3, 3);
                }
            }
            if (listpages.ContainsKey(CreatePDFPageEnum.Lead_Wrist_Set_Angle)) {
                pageItem = listpages[CreatePDFPageEnum.Lead_Wrist_Set_Angle];
                if (pageItem != null && pageItem.togCheck.IsCheck) {
                    PdfPage page7 = pdfDocument.AddPage();
                    CreateNormalPage(page7, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    Dictionary<int, List<PDFThresholdItem>> dic = new Dictionary<int, List<PDFThresholdItem>>();
                    // Four tables for images 13 to 16, laid out in 2 rows and 3 columns. Index 3
                    // falls in row 1 column 0 and index 5 in row 1 column 2, so the single-value
                    // tables put label and value on the second line.
                    List<PDFThresholdItem> itemList = new List<PDFThresholdItem>();
                    itemList.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Address));
                    itemList.Add(new PDFThresholdItem(5, dicValue["14-1"] + "°"));
                    dic.Add(0, itemList);
                    List<PDFThresholdItem> itemList2 = new List<PDFThresholdItem>();
                    // True when the value lies within the inclusive Min to Max bounds. A missing
                    // key or non-integer text throws here, which ends generation before anything
                    // is saved.
                    bool is1 = int.Parse(dicValue["15-1"]) >= int.Parse(dicValue["15-1_Min"]) &&
                                  int.Parse(dicValue["15-1"]) <= int.Parse(dicValue["15-1_Max"]);
                    itemList2.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
                    itemList2.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
                    itemList2.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Top));
                    itemList2.Add(new PDFThresholdItem(4, dicValue["15-1"] + "°", is1));
                    string range1 = dicValue["15-1_Min"] + "° - " + dicValue["15-1_Max"] + "°";
                    itemList2.Add(new PDFThresholdItem(5, "-"));
                    dic.Add(1, itemList2);
                    List<PDFThresholdItem> itemList3 = new List<PDFThresholdItem>();
                    bool is2 = int.Parse(dicValue["16-1"]) >= int.Parse(dicValue["16-1_Min"]) &&
                                  int.Parse(dicValue["16-1"]) <= int.Parse(dicValue["16-1_Max"]);
                    itemList3.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
                    itemList3.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
                    itemList3.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_MaxSet));
                    itemList3.Add(new PDFThresholdItem(4, dicValue["16-1"] + "°", is2));
                    string range2 = dicValue["16-1_Min"] + "° - " + dicValue["16-1_Max"] + "°";
                    itemList3.Add(new PDFThresholdItem(5, "-"));
                    dic.Add(2, itemList3);
                    List<PDFThresholdItem> itemList4 = new List<PDFThresholdItem>();
                    itemList4.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Impact));
                    itemList4.Add(new PDFThresholdItem(5, dicValue["17-1"] + "°"));
                    dic.Add(3, itemList4);
                    GenerateContentNormalPage(page7, 13, 16, dic, 2, 3);
                }
            }
            if (listpages.ContainsKey(CreatePDFPageEnum.Lead_Arm_Adduction_Angle)) {
                pageItem = listpages[CreatePDFPageEnum.Lead_Arm_Adduction_Angle];
                if (pageItem != null && pageItem.togCheck.IsCheck) {
                    PdfPage page8 = pdfDocument.AddPage();
                    CreateNormalPage(page8, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    // Same four-table layout as the wrist page, reading keys 18-1 to 21-1 with
                    // images 17 to 20.
                    Dictionary<int, List<PDFThresholdItem>> dic = new Dictionary<int, List<PDFThresholdItem>>();
                    List<PDFThresholdItem> itemList = new List<PDFThresholdItem>();
                    itemList.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Address));
                    itemList.Add(new PDFThresholdItem(5, dicValue["18-1"] + "°"));
                    dic.Add(0, itemList);
                    List<PDFThresholdItem> itemList2 = new List<PDFThresholdItem>();
                    bool is1 = int.Parse(dicValue["19-1"]) >= int.Parse(dicValue["19-1_Min"]) &&
                                  int.Parse(dicValue["19-1"]) <= int.Parse(dicValue["19-1_Max"]);
                    itemList2.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
                    itemList2.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
                    itemList2.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Top));
                    itemList2.Add(new PDFThresholdItem(4, dicValue["19-1"] + "°", is1));
                    string range1 = dicValue["19-1_Min"] + "° - " + dicValue["19-1_Max"] + "°";
                    itemList2.Add(new PDFThresholdItem(5, "-"));
                    dic.Add(1, itemList2);
                    List<PDFThresholdItem> itemList3 = new List<PDFThresholdItem>();
                    bool is2 = int.Parse(dicValue["20-1"]) >= int.Parse(dicValue["20-1_Min"]) &&
                                  int.Parse(dicValue["20-1"]) <= int.Parse(dicValue["20-1_Max"]);
                    itemList3.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
                    itemList3.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
                    itemList3.Add(new PDFThresholdItem(3,  SnapShotPDFController.CurrentLanguage_Min));
                    itemList3.Add(new PDFThresholdItem(4, dicValue["20-1"] + "°", is2));
                    string range2 = dicValue["20-1_Min"] + "° - " + dicValue["20-1_Max"] + "°";
                    itemList3.Add(new PDFThresholdItem(5, "-"));
                    dic.Add(2, itemList3);
                    List<PDFThresholdItem> itemList4 = new List<PDFThresholdItem>();
                    itemList4.Add(new PDFThresholdItem(3,SnapShotPDFController.CurrentLanguage_Impact));
                    itemList4.Add(new PDFThresholdItem(5, dicValue["21-1"] + "°"));
                    dic.Add(3, itemList4);
                    GenerateContentNormalPage(page8, 17, 20, dic, 2, 3);
                }
            }
            if (listpages.ContainsKey(CreatePDFPageEnum.Kinematic_Sequence)) {
                pageItem = listpages[CreatePDFPageEnum.Kinematic_Sequence];
                if (pageItem != null && pageItem.togCheck.IsCheck) {
                    PdfPage page9 = pdfDocument.AddPage();
                    CreateNormalPage(page9, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    // dicValue must contain "transitionPhase"; the indexer throws otherwise.
                    DrawKinematicSequencePage(page9, SnapShotPDFController.CurrentLanguage_TransitionPhase(dicValue["transitionPhase"]));
                }
            }

            if (listpages.ContainsKey(CreatePDFPageEnum.Pelvis_Sway_Thrust_Lift)) {
                pageItem = listpages[CreatePDFPageEnum.Pelvis_Sway_Thrust_Lift];
                if (pageItem!=null && pageItem.togCheck.IsCheck) {
                    PdfPage pageChoosePosition = pdfDocument.AddPage();
                    CreateNormalPage(pageChoosePosition, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    // Uses snapshots 1, 2, 22 and 23 together with the 22-x and 23-x keys of
                    // dicValue.
                    CreatePelvisThrustLiftPage(pageChoosePosition, dicValue);
                }
            }
            if(listpages.ContainsKey(CreatePDFPageEnum.Downswing_Phase)) {
                pageItem = listpages[CreatePDFPageEnum.Downswing_Phase];
                if (pageItem != null && pageItem.togCheck.IsCheck) {
                    PdfPage page11 = pdfDocument.AddPage();
                    CreateNormalPage(page11, pageItem.title, pageItem.comment, page_index++.ToString("00"));
                    // Downswing reuses the four-column swing layout with snapshots 28 to 31.
                    CreateSwingPage(page11, 28, 31, new string[] { SnapShotPDFController.CurrentLanguage_PelvisPeak, SnapShotPDFController.CurrentLanguage_RibcagePeak, SnapShotPDFController.CurrentLanguage_LeadArmPeak, SnapShotPDFController.CurrentLanguage_ClubPeak });
                    XGraphics gfx4 = XGraphics.FromPdfPage(page11);
                    gfx4.Dispose();
                }
            }

            if (listpages.ContainsKey(CreatePDFPageEnum.RadarData)) {
                pageItem = listpages[CreatePDFPageEnum.RadarData];
                if (pageItem!=null && pageItem.togCheck.IsCheck) {
                    // A radar page is added only for these two radar types. Any other type adds no
                    // page and consumes no page number, even when the item is checked.
                    if (config.radarType == RadarType.FilghtScope || config.radarType == RadarType.TrackMan) {
                        PdfPage page15 = pdfDocument.AddPage();
                        CreateNormalPage(page15, pageItem.title, pageItem.comment, page_index++.ToString("00"));
						CreateRadarPage(page15,config, config.radarType);
					}
                }
            }

            // An existing file at _fileName is deleted first. An exception from Delete or Save is
            // logged and passed to the callback as false rather than rethrown.
            bool flag = false;
            try {
                if (File.Exists(_fileName)) {
                    File.Delete(_fileName);
                }
                pdfDocument.Save(_fileName);
                flag = true;
            }
            catch (Exception e){
                Debug.Log("保存PDF出现异常："+e);
                flag = false;
            }
            Debug.Log("wanc："+ _fileName);
            if (ac != null) {
                ac(flag, _fileName);
            }
        }

		/// <summary>
		/// Draws the radar page: a background panel, the artwork for the given type, and a grid of
		/// cards, one per data item read through DataManager.
		/// </summary>
		void CreateRadarPage(PdfPage page, HitConfigData config,RadarType type) {
			XGraphics gfx = XGraphics.FromPdfPage(page);
			XUnit width = page.Width;
			XUnit height = page.Height;
			XImage pelvisBgImg = XImage.FromFile(picRootDirPath + "/PDFImage/PelvisBg.png");
			gfx.DrawImage(pelvisBgImg, _startX * width, height * _AllPicYPos, width * 0.90f, height * 0.50f);
            XImage bgImg = null;
            if (type == RadarType.FilghtScope) {
				bgImg = XImage.FromFile(picRootDirPath + "/PDFImage/FlightScope_03.png");
			}
			else
			{
				bgImg = XImage.FromFile(picRootDirPath + "/PDFImage/trackman_03.png");
			}
			// Sized from the image's own Width and Height scaled by 0.30 rather than from page
			// fractions, so the logo keeps its proportions.
			gfx.DrawImage(bgImg, (_startX + 0.1f) * width, height * (_AllPicYPos + 0.05f), bgImg.Width * 0.30f, bgImg.Height * 0.30f);

			XImage bgRadarItmeImg = XImage.FromFile(picRootDirPath + "/PDFImage/radarBg.png");
			RadarRealData data = Singleton<DataManager>.Instance.ReadFlightScopeData(config);
			FlightScopeDataItem[] radarItems = data.getChildList();
			RadarDetailItem[] itemArray = new RadarDetailItem[12];
			float _childWidth = 0.12f;
			float _childHeight = 0.13f;
			float _childOffset = 0.02f;
			// Cards fill four columns per row. For i = 5, row 1 and column 1 give x = (0.04 + 0.22
			// + 0.14) * width = 0.40 * width and y = (0.185 + 0.05 + 0.15) * height = 0.385 *
			// height.
			for (int i = 0; i < radarItems.Length; i++)
			{
				int rowIndex = i / 4;
				int colIndex = i % 4;
				XUnit _childStartX = (_startX + 0.22f + colIndex * (_childWidth + _childOffset)) * width;
				XUnit _childStartY = height * (_AllPicYPos + 0.05f + rowIndex * (_childHeight + _childOffset));
				gfx.DrawImage(bgRadarItmeImg, _childStartX, _childStartY, _childWidth * width, _childHeight * height);
				XSolidBrush brushValue = new XSolidBrush();
				brushValue.Color = XColor.FromArgb(31, 181, 171);
				// One RadarDetailItem on this GameObject serves all cards and is added only if
				// missing. setContent fills title, unit and value through its ref arguments.
				RadarDetailItem item = gameObject.GetComponent<RadarDetailItem>();
				if (item == null){
					item = gameObject.AddComponent<RadarDetailItem>();
				}
				string title = string.Empty;
				string value = string.Empty;
				string unit = string.Empty;
				item.setContent(radarItems[i], ref title, ref unit, ref value);
				// Title, unit and value are centred horizontally in bands starting 0.02, 0.06 and
				// 0.10 of page height below the card top.
				gfx.DrawString(title, font_Content, brushValue, new XRect(_childStartX, _childStartY + 0.02f * height, _childWidth * width, 0.05f), XStringFormats.Center);
				gfx.DrawString(unit + string.Empty, font_Content_14, XBrushes.White, new XRect(_childStartX, _childStartY + 0.06f * height, _childWidth * width, 0.05f), XStringFormats.Center);
				gfx.DrawString(value + string.Empty, font_Content, brushValue, new XRect(_childStartX, _childStartY + 0.10f * height, _childWidth * width, 0.05f), XStringFormats.Center);
			}
			// Disposal waits until after the loop because bgRadarItmeImg is drawn once per card.
			bgImg.Dispose();
			bgRadarItmeImg.Dispose();
			pelvisBgImg.Dispose();
			gfx.Dispose();
	}

		/// <summary>
		/// 骨盆偏移、推、举 页
		/// </summary>
		void CreatePelvisThrustLiftPage(PdfPage page,Dictionary<string,string> dic) {
            // Lays out two halves side by side. The left half uses snapshots 1 and 22 and the
            // right half uses 2 and 23. Each half is a black panel with the snapshot, then a
            // pelvis background with an overlay band starting 0.15 of page height below the panel
            // top. A 4x4 table sits under each half.
            XGraphics gfx = XGraphics.FromPdfPage(page);
            XUnit width = page.Width;
            XUnit height = page.Height;
            XImage leftImg = XImage.FromFile(SnapShotPDFController.picPath[1]);
            XImage leftbgImg = XImage.FromFile(SnapShotPDFController.picPath[22]);
            XImage rightImg = XImage.FromFile(SnapShotPDFController.picPath[2]);
            XImage rightbgImg = XImage.FromFile(SnapShotPDFController.picPath[23]);
            float img_h_scale = 0.50f;
            float img_w_scale = 0.19f;
            float img_w_offset = 0.01f;
            float img_h_offset = 0.15f;
            float bg_w_scale = 0.25f;
            XImage pelvisBgImg = XImage.FromFile(picRootDirPath + "/PDFImage/PelvisBg.png");
            XImage blackBgImg = XImage.FromFile(picRootDirPath + "/PDFImage/blackBg.png");
            gfx.DrawImage(blackBgImg, this._startX * width, height * this._AllPicYPos, width*img_w_scale,height* img_h_scale);
            // Height that keeps the left snapshot's aspect ratio at 0.19 of page width; an
            // 800x1200 pixel image on an 800-point-wide page gives 152 * 1200 / 800 = 228 points.
            // The right snapshot is drawn with this same height without reading its own pixel
            // size.
            XUnit imgHeight =(XUnit) (width * img_w_scale *leftImg.PixelHeight/ leftImg.PixelWidth);
            // Centred vertically in the 0.50-high panel by adding half of the panel height minus
            // the image height.
            gfx.DrawImage(leftImg, this._startX * width, height * this._AllPicYPos + (height * img_h_scale-imgHeight)/ 2, width * img_w_scale, imgHeight);
            leftImg.Dispose();
            gfx.DrawImage(pelvisBgImg, (this._startX+img_w_scale) * width, height * this._AllPicYPos, width * bg_w_scale, height * img_h_scale);
            gfx.DrawImage(leftbgImg, (this._startX +img_w_scale) * width, height * (this._AllPicYPos + img_h_offset), width * bg_w_scale, height * img_h_scale/2);
            leftbgImg.Dispose();

            // The right panel starts at 0.04 + 0.025 + 0.25 + 0.19 + 0.01 = 0.515 of page width.
            // That leaves a 0.035 gap after the left pelvis panel, which ends at 0.48.
            gfx.DrawImage(blackBgImg, width * (this._startX +0.025f + bg_w_scale + img_w_scale+img_w_offset), height * this._AllPicYPos, width * img_w_scale, height * img_h_scale);
            gfx.DrawImage(rightImg, width * (this._startX + 0.025f + bg_w_scale + img_w_scale + img_w_offset), height * this._AllPicYPos + (height * img_h_scale - imgHeight) / 2, width * img_w_scale, imgHeight);
            rightImg.Dispose();

            // The second pelvis panel starts at 0.04 + 0.025 + 0.38 + 0.01 + 0.25 = 0.705 of page
            // width, exactly where the 0.19-wide right snapshot panel ends.
            XUnit AllimageWidth = (XUnit)((this._startX + 0.025f + img_w_scale*2+img_w_offset+ bg_w_scale)*width);
            gfx.DrawImage(pelvisBgImg, AllimageWidth, height * this._AllPicYPos, width * bg_w_scale, height * img_h_scale);
            gfx.DrawImage(rightbgImg, AllimageWidth, height * (this._AllPicYPos + img_h_offset), width * bg_w_scale, height * img_h_scale / 2);
            rightbgImg.Dispose();
            pelvisBgImg.Dispose();
            blackBgImg.Dispose();

            // With 4 columns, indices 2 and 3 sit in row 0 columns 2 and 3, and the phase label
            // (index 4) sits in row 1 column 0. Each measure fills columns 1 to 3 of its row: Sway
            // 5-7, Thrust 9-11, Lift 13-15.
            List<PDFThresholdItem> names1 = new List<PDFThresholdItem>();
            names1.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Result));
            names1.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Range));
            names1.Add(new PDFThresholdItem(4, SnapShotPDFController.CurrentLanguage_Top));
            names1.Add(new PDFThresholdItem(5, SnapShotPDFController.CurrentLanguage_Sway));
            // The in-range flag compares the raw strings, before getSwayStr applies
            // CurrentTurnOverRate.
            names1.Add(new PDFThresholdItem(6, getSwayStr(dic["22-1"]), isOverRange(dic["22-1"], dic["22-1_Min"], dic["22-1_Max"])));
            string range1 = getSwayStr(dic["22-1_Min"]) + "-" + getSwayStr(dic["22-1_Max"]);
            names1.Add(new PDFThresholdItem(7, "-"));
            names1.Add(new PDFThresholdItem(9, SnapShotPDFController.CurrentLanguage_Thrust));
            names1.Add(new PDFThresholdItem(10, getThrustStr(dic["22-2"]), isOverRange(dic["22-2"], dic["22-2_Min"], dic["22-2_Max"])));
            string range2 = getThrustStr(dic["22-2_Min"]) + "-" + getThrustStr(dic["22-2_Max"]);
            names1.Add(new PDFThresholdItem(11, "-"));
            names1.Add(new PDFThresholdItem(13, SnapShotPDFController.CurrentLanguage_Lift));
            names1.Add(new PDFThresholdItem(14, getLiftStr(dic["22-3"]), isOverRange(dic["22-3"], dic["22-3_Min"], dic["22-3_Max"])));
            string range3 = getLiftStr(dic["22-3_Min"]) + "-" + getLiftStr(dic["22-3_Max"]) ;
            names1.Add(new PDFThresholdItem(15, "-"));
            // Each table is as wide as one half minus 20 points. Its height of 64 points over 4
            // rows gives 16-point rows.
            XForm _table1 = createTable(gfx, (XUnit)(width * (img_w_scale + bg_w_scale) - 20), 64, 4, 4, names1);
            gfx.DrawImage(_table1, this._startX, height * (this._AllPicYPos + img_h_scale));

            List<PDFThresholdItem> names2 = new List<PDFThresholdItem>();
            names2.Add(new PDFThresholdItem(2,SnapShotPDFController.CurrentLanguage_Result));
            names2.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_Range));
            names2.Add(new PDFThresholdItem(4, SnapShotPDFController.CurrentLanguage_Impact));
            names2.Add(new PDFThresholdItem(5,  SnapShotPDFController.CurrentLanguage_Sway));
            names2.Add(new PDFThresholdItem(6,getSwayStr(dic["23-1"]), isOverRange(dic["23-1"], dic["23-1_Min"], dic["23-1_Max"])));
            string range3_1 = getSwayStr(dic["23-1_Min"]) + "-" + getSwayStr(dic["23-1_Max"]);
            names2.Add(new PDFThresholdItem(7, "-"));
            names2.Add(new PDFThresholdItem(9, SnapShotPDFController.CurrentLanguage_Thrust));
            names2.Add(new PDFThresholdItem(10,getThrustStr(dic["23-2"]), isOverRange(dic["23-2"], dic["23-2_Min"], dic["23-2_Max"])));
            string range3_2 = getThrustStr(dic["23-2_Min"]) + "-" + getThrustStr(dic["23-2_Max"]);
            names2.Add(new PDFThresholdItem(11, "-"));
            names2.Add(new PDFThresholdItem(13,SnapShotPDFController.CurrentLanguage_Lift));//Lift
            names2.Add(new PDFThresholdItem(14, getLiftStr(dic["23-3"]), isOverRange(dic["23-3"], dic["23-3_Min"], dic["23-3_Max"])));
            string range3_3 = getLiftStr(dic["23-3_Min"]) + "-" + getLiftStr(dic["23-3_Max"]);
            names2.Add(new PDFThresholdItem(15, "-"));
            XForm _table2 = createTable(gfx, (XUnit)(width * (img_w_scale + bg_w_scale) - 20), 64, 4, 4, names2);
            // The right table starts at 0.48 of page width plus 10 points, at the same height as
            // the left one.
            gfx.DrawImage(_table2, width * (this._startX+bg_w_scale+img_w_scale)+10, height * (this._AllPicYPos + img_h_scale));
            _table1.Dispose();
            _table2.Dispose();
            gfx.Dispose();
        }

       /// <summary>
       /// Scales the raw value by CurrentTurnOverRate, rounds to one decimal by formatting and
       /// reparsing, and names the sign. With a rate of 1, "1.26" gives "1.3 Toward", "-2" gives "2
       /// Away" and zero gives "0".
       /// </summary>
       private string getSwayStr(string str) {
            float value = float.Parse((float.Parse(str) * SnapShotPDFController.CurrentTurnOverRate).ToString("0.0"));
            if (value > 0) {
                return value + " Toward";
            }
            else if (value < 0) {
                return (-value) + " Away";
            }
            else {
                return value + string.Empty;
            }
        }

        /// <summary>
        /// Same scaling and rounding as getSwayStr, labelling positive values Forward and negative
        /// values Back by their magnitude.
        /// </summary>
        private string getThrustStr(string str) {
            float value = float.Parse((float.Parse(str) * SnapShotPDFController.CurrentTurnOverRate).ToString("0.0"));
            if (value > 0) {
                return value + " Forward";
            }
            else if (value < 0) {
                return -value + " Back";
            }
            else {
                return value + string.Empty;
            }
        }

        /// <summary>
        /// Same scaling and rounding as getSwayStr, labelling positive values Up and negative
        /// values Down by their magnitude.
        /// </summary>
        private string getLiftStr(string str) {
            float value = float.Parse((float.Parse(str) * SnapShotPDFController.CurrentTurnOverRate).ToString("0.0"));
            if (value > 0) {
                return value + " Up";
            }
            else if (value < 0) {
                return -value + " Down";
            }
            else {
                return value + string.Empty;
            }
            
        }

        /// <summary>
        /// True when the value lies within the inclusive bounds, and this result becomes the table
        /// cell flag. ("5", "0", "10") and ("10", "0", "10") give true, while ("11", "0", "10")
        /// gives false.
        /// </summary>
        public bool isOverRange(string str1,string strMin, string strMax) {
            return float.Parse(str1) >= float.Parse(strMin) &&
                float.Parse(str1) <= float.Parse(strMax);
        }

        /// <summary>
        /// k selects the label style: 1 gives words such as "12°Forward" or "3°Back", and 2 gives
        /// the short "12°F" or "3°B" used in ranges. Zero and any other k return the input
        /// unchanged.
        /// </summary>
        private string getForwardStr(string str, int k) {
            if (k == 1) {
                int value = int.Parse(str);            
                if (value > 0) {
                    return str + "°Forward";
                }
                else if (value < 0) {
                    return Math.Abs(value) + "°Back";
                }else if (value == 0) {
                    return str;
                }

            }else if (k == 2) {
                int value = int.Parse(str);
                if (value > 0) {
                    return str + "°F";
                }
                else if (value < 0) {
                    return Math.Abs(value) + "°B";
                }
                else if (value == 0) {
                    return str;
                }
            }
            return str;
        }

        /// <summary>
        /// Parses both bounds, formats each in short style through func, and puts the smaller
        /// magnitude first. Min "-10" and max "5" become "10°B" and "5°F", and since 10 &gt; 5 the
        /// result is "5°F - 10°B".
        /// </summary>
        private string getForwardTiltRange(string strMin,string strMax,Func<string,int,string> func) {
            int valueMin = int.Parse(strMin);
            int valueMax = int.Parse(strMax);
            string str1 = func(strMin, 2);
            string str2 = func(strMax, 2);
            if(Mathf.Abs(valueMin) > Mathf.Abs(valueMax)) {
                return str2 + " - " + str1;
            }
            return str1 + " - " + str2;
        }

        /// <summary>
        /// Negative maps to Away and positive to Toward, both by magnitude. Long or short labels
        /// are chosen by k as in getForwardStr.
        /// </summary>
        private string getSideTiltdStr(string str, int k) {

            if (k == 1) {
                int value = int.Parse(str);
                if (value < 0) {
                    return Math.Abs(value) + "°Away";
                }
                else if (value > 0) {
                    return Math.Abs(value) + "°Toward";
                }
                else if (value == 0) {
                    return str;
                }

            }
            else if (k == 2) {
                int value = int.Parse(str);
                if (value < 0) {
                    return Math.Abs(value) + "°A";
                }
                else if (value > 0) {
                    return Math.Abs(value) + "°T";
                }
                else if (value == 0) {
                    return str;
                }
            }
            return str;
        }

        /// <summary>
        /// Positive maps to Open and negative to Closed by magnitude. Long or short labels are
        /// chosen by k as in getForwardStr.
        /// </summary>
        private string getRotationStr(string str, int k) {
            if (k == 1) {
                int value = int.Parse(str);
                if (value > 0) {
                    return str + "°Open";
                }
                else if (value < 0) {
                    return Math.Abs(value) + "°Closed";
                }
                else if (value == 0) {
                    return str;
                }

            }
            else if (k == 2) {
                int value = int.Parse(str);
                if (value > 0) {
                    return str + "°O";
                }
                else if (value < 0) {
                    return Math.Abs(value) + "°C";
                }
                else if (value == 0) {
                    return str;
                }
            }
            return str;
        }

        /// <summary>
        /// Builds the three tables of a position page. Keys 0 and 1 hold forward and side tilt in
        /// row 1 of a 3x3 table, and key 2 adds pelvis rotation in row 2. Clearing dic first keeps
        /// the Add calls from colliding when a dictionary is reused.
        /// </summary>
        private void getThresholdValue_ForwardTilt(Dictionary<int, List<PDFThresholdItem>> dic, Dictionary<string, string> dicValue, int pageNum) {
            string str5_1_value = string.Empty;
            string str5_1_range = string.Empty;
            string str6_1_value = string.Empty;
            string str6_1_range = string.Empty;
            string str7_1_value = string.Empty;
            string str7_1_range = string.Empty;
            string str7_2_value = string.Empty;
            string str7_2_range = string.Empty;
            bool isOverRange_5_1 = false;
            bool isOverRange_6_1 = false;
            bool isOverRange_7_1 = false;
            bool isOverRange_7_2 = false;
            // Fills the display text and in-range flag of the four measures from dicValue, using
            // the prefixes chosen from pageNum.
            setForwardTiltValue(pageNum, ref str5_1_value, ref str5_1_range, ref isOverRange_5_1, ref str6_1_value,
                ref str6_1_range, ref isOverRange_6_1, ref str7_1_value, ref str7_1_range, ref isOverRange_7_1,
                ref str7_2_value, ref str7_2_range, ref isOverRange_7_2, dicValue);
            dic.Clear();
            List<PDFThresholdItem> itemList1 = new List<PDFThresholdItem>();
            itemList1.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
            itemList1.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
            itemList1.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_ForwardTilt));
            itemList1.Add(new PDFThresholdItem(4, str5_1_value, isOverRange_5_1));
            itemList1.Add(new PDFThresholdItem(5, "-"));
            dic.Add(0, itemList1);

            List<PDFThresholdItem> itemList2 = new List<PDFThresholdItem>();
            itemList2.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
            itemList2.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
            itemList2.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_SideTilt));
            itemList2.Add(new PDFThresholdItem(4, str6_1_value, isOverRange_6_1));
            itemList2.Add(new PDFThresholdItem(5, "-"));
            dic.Add(1, itemList2);

            List<PDFThresholdItem> itemList3 = new List<PDFThresholdItem>();
            itemList3.Add(new PDFThresholdItem(1, SnapShotPDFController.CurrentLanguage_Result));
            itemList3.Add(new PDFThresholdItem(2, SnapShotPDFController.CurrentLanguage_Range));
            itemList3.Add(new PDFThresholdItem(3, SnapShotPDFController.CurrentLanguage_RibcageRotation));
            itemList3.Add(new PDFThresholdItem(4, str7_1_value, isOverRange_7_1));
            itemList3.Add(new PDFThresholdItem(5, "-"));
            itemList3.Add(new PDFThresholdItem(6, SnapShotPDFController.CurrentLanguage_PelvisRotation));
            itemList3.Add(new PDFThresholdItem(7, str7_2_value, isOverRange_7_2));
            itemList3.Add(new PDFThresholdItem(8, "-"));
            dic.Add(2, itemList3);
        }

        #region 运动序列页
        /// <summary>
        /// 图表页
        /// </summary>
        void DrawKinematicSequencePage(PdfPage page,string sortStr) {
            // The local _startX and AllPicYPos hide the class fields, so this chart sits at 0.05
            // of width and 0.18 of height instead of the shared 0.04 and 0.185.
            XGraphics gfx = XGraphics.FromPdfPage(page);
            float _startX = 0.05f;
            float AllPicYPos = 0.18f;
            XUnit width = page.Width;
            XUnit height = page.Height;
            // Snapshot 21 holds the chart. It is stretched to 0.90 of page width by 0.5 of page
            // height without keeping its aspect ratio.
            XImage swingImage = XImage.FromFile(SnapShotPDFController.picPath[21]);
            gfx.DrawImage(swingImage, width * _startX, height * AllPicYPos, width * 0.90f, height*0.5f);
            // The unit caption follows the header's left icon position, 5 points right of it and
            // 30 points below, so it moves with the inspector layout.
            gfx.DrawString("Unit:deg/sec", font_Content_14, XBrushes.Gray, new XRect(width * normalPage_top_LeftIcon.x + 5, height*normalPage_top_LeftIcon.y+30, width * 0.5f, height * 0.05f), XStringFormats.TopLeft);
            swingImage.Dispose();
            gfx.Dispose();
        }
        #endregion


        #region 摆动路径-四个页面
        /// <summary>
        /// 用于设置击球骨盆、胸腔等数值参数  
        /// </summary>
        /// <param name="page"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="array"></param>
        void CreateSwingPage(PdfPage page, int start, int end, string[] array) {
            // Each of the four images gets a one-cell table (1 row, 1 column) holding its caption
            // at index 0. end - start must be 3 so that dic covers every offset
            // GenerateContentNormalPage looks up.
            Dictionary<int, List<PDFThresholdItem>> dic = new Dictionary<int, List<PDFThresholdItem>>();
            List<PDFThresholdItem> nameList1 = new List<PDFThresholdItem>();
            nameList1.Add(new PDFThresholdItem(0, array[0]));
            dic.Add(0, nameList1);
            List<PDFThresholdItem> nameList2 = new List<PDFThresholdItem>();
            nameList2.Add(new PDFThresholdItem(0, array[1]));
            dic.Add(1, nameList2);
            List<PDFThresholdItem> nameList3 = new List<PDFThresholdItem>();
            nameList3.Add(new PDFThresholdItem(0, array[2]));
            dic.Add(2, nameList3);
            List<PDFThresholdItem> nameList4 = new List<PDFThresholdItem>();
            nameList4.Add(new PDFThresholdItem(0, array[3]));
            dic.Add(3, nameList4);
            GenerateContentNormalPage(page, start, end, dic, 1, 1);
        }
        /// <summary>
        ///  设置对应的页的数值
        /// </summary>
        /// <param name="num"></param>
        /// <param name="str5_1_value"></param>
        /// <param name="str5_1_range"></param>
        /// <param name="isOverRange_5_1"></param>
        /// <param name="str6_1_value"></param>
        /// <param name="str6_1_range"></param>
        /// <param name="isOverRange_6_1"></param>
        /// <param name="str7_1_value"></param>
        /// <param name="str7_1_range"></param>
        /// <param name="isOverRange_7_1"></param>
        /// <param name="str7_2_value"></param>
        /// <param name="str7_2_range"></param>
        /// <param name="isOverRange_7_2"></param>
        private void setForwardTiltValue(int num, ref string str5_1_value, ref string str5_1_range,ref bool isOverRange_5_1,
            ref string str6_1_value,ref string str6_1_range, ref bool isOverRange_6_1, ref string str7_1_value, 
            ref string str7_1_range, ref bool isOverRange_7_1, ref string str7_2_value, ref string str7_2_range, ref bool isOverRange_7_2,Dictionary<string,string> dicValue) {
            // Maps the page number to three data-key prefixes. 3, 4 and 5 give 5/6/7, 8/9/10 and
            // 11/12/13, and any other num falls back to num + 2, num + 3 and num + 4.
            int one = num + 2;
            int two = num + 3;
            int three = num + 4;
            if (num == 3)
            {
                one = 5;
                two = 6;
                three = 7;
            }
            else if (num == 4)
            {
                one = 8;
                two = 9;
                three = 10;
            }
            else if (num == 5)
            {
                one = 11;
                two = 12;
                three = 13;
            }
            //5-1-1
            str5_1_value = getForwardStr(dicValue[one + "-1"], 1);
            str5_1_range = getForwardTiltRange(dicValue[one + "-1_Min"], dicValue[one + "-1_Max"], getForwardStr);
            int value1 = int.Parse(dicValue[one + "-1"]);
            int valueMin1 = int.Parse(dicValue[one + "-1_Min"]);
            int valueMax1 = int.Parse(dicValue[one + "-1_Max"]);
            // The check uses the parsed integers with inclusive bounds, so a value equal to Min or
            // Max counts as inside.
            isOverRange_5_1 = value1>= valueMin1 && value1 <= valueMax1 ;
            //6-1-1
            str6_1_value = getSideTiltdStr(dicValue[two + "-1"],1);
            str6_1_range = getForwardTiltRange(dicValue[two + "-1_Min"], dicValue[two + "-1_Max"], getSideTiltdStr);
            int value2 = int.Parse(dicValue[two + "-1"]);
            int valueMin2 = int.Parse(dicValue[two + "-1_Min"]);
            int valueMax2 = int.Parse(dicValue[two + "-1_Max"]);
            isOverRange_6_1 = value2 >= valueMin2 && value2 <= valueMax2 ;

            // Rotation reads two measures under the same prefix, "<three>-1" and "<three>-2", each
            // with its own bounds.
            str7_1_value = getRotationStr(dicValue[three+"-1"], 1);
            str7_1_range = getForwardTiltRange(dicValue[three + "-1_Min"], dicValue[three + "-1_Max"], getRotationStr);
            int value3 = int.Parse(dicValue[three + "-1"]);
            int valueMin3 = int.Parse(dicValue[three + "-1_Min"]);
            int valueMax3 = int.Parse(dicValue[three + "-1_Max"]);
            isOverRange_7_1 = value3 >= valueMin3 && value3 <= valueMax3;
            //7-2-1
            str7_2_value = getRotationStr(dicValue[three + "-2"], 1);
            str7_2_range = getForwardTiltRange(dicValue[three + "-2_Min"], dicValue[three + "-2_Max"], getRotationStr);
            int value4 = int.Parse(dicValue[three + "-2"]);
            int valueMin4 = int.Parse(dicValue[three + "-2_Min"]);
            int valueMax4 = int.Parse(dicValue[three + "-2_Max"]);
            isOverRange_7_2 = value4 >= valueMin4 && value4 <= valueMax4;
        }

        /// <summary>
        /// 设置条件值
        /// </summary>
        private void GenerateContentNormalPage(PdfPage page, int startIndex, int endIndex, Dictionary<int, List<PDFThresholdItem>> dic, int childRows, int childCols) {
            // Draws endIndex - startIndex + 1 equal columns. Each has a black panel, snapshot
            // picPath[i] centred in it, and table dic[i - startIndex] beneath. dic must contain
            // every offset from 0, or the lookup throws.
            int imgAllDatCount = endIndex - startIndex + 1;//总图片个数
            XGraphics gfx = XGraphics.FromPdfPage(page);
            XUnit width = page.Width;
            XUnit height = page.Height;
            // Column width as a page fraction: four images give (1 - 0.08 - 0.005 * 3) / 4 =
            // 0.22625, and three give (1 - 0.08 - 0.01) / 3 ≈ 0.3033.
            float _childWidth = (1 - this._startX * 2 - this._picOffset * (imgAllDatCount - 1)) / imgAllDatCount;
            XImage bgImg = XImage.FromFile(picRootDirPath + "/PDFImage/blackBg.png");

            for (int i = startIndex; i <= endIndex; i++)
            {
				//黑色背景图片添加
				double _childStartY = height * this._AllPicYPos;

                double _childStartX1 = width * (this._startX + (_childWidth + this._picOffset) * (i - startIndex));               
                double _childWidth1 = width * _childWidth;
                // Panels are 0.47 of page height tall, running from 0.185 to 0.655, and each table
                // starts at that bottom edge.
                double _childHeight = height * 0.47f;
                gfx.DrawImage(bgImg, _childStartX1, _childStartY, _childWidth1, _childHeight);

                ////加载图片                
                XImage swingImage = XImage.FromFile(SnapShotPDFController.picPath[i]);
                // Table height is 20 points per row, so the 3-row position tables are 60 points
                // and the 1-row swing captions 20.
                XForm _table = createTable(gfx, (XUnit)_childWidth1, (XUnit)(childRows * 20), childRows, childCols, dic[i - startIndex]);
				gfx.DrawImage(_table, _childStartX1, _childStartY+ _childHeight);
				// Scales the snapshot to the column width while keeping its aspect ratio, then
				// centres it vertically. A 600x900 pixel image in a 200-point column becomes 300
				// points tall and moves down by half of the panel height minus 300.
				XUnit x = (XUnit)(swingImage.PixelHeight * _childWidth1 / swingImage.PixelWidth);
				_childStartY += ((_childHeight - x) / 2);
				gfx.DrawImage(swingImage, _childStartX1, _childStartY, _childWidth1, x);

				swingImage.Dispose();
                _table.Dispose();
            }
            bgImg.Dispose();
            gfx.Dispose();
        }

        /// <summary>
        /// 自动生成Table表
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="formWidth"></param>
        /// <param name="formHeight"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="dicStr"></param>
        /// <param name="closRatio">非均分列数指定比值</param>
        private XForm createTable(XGraphics gfx, XUnit formWidth, XUnit formHeight, int rows, int columns, List<PDFThresholdItem> dicStr, float[] closRatio=null) {
            // Draws the items into a new form owned by pdfDocument. Each item's index is read in
            // row-major order, so index 7 in a 3-column table lands in row 2, column 1.
            XForm form = new XForm(pdfDocument,formWidth,formHeight);
            XGraphics gfx2 = XGraphics.FromForm(form);
            bool flag = false;
            if (closRatio != null && closRatio.Length == columns) {
                flag = true;
            }
            // Uniform cell size: a 90 by 60 form with 3 columns and 3 rows gives 30 by 20 cells,
            // so index 5 is drawn in the cell at x 60, y 20.
            XUnit col_width = (XUnit)((double)formWidth / columns);
            XUnit row_height = (XUnit)((double)formHeight / rows);           
            int k = 0;
            List<PDFThresholdItem> list_item = dicStr;
            foreach(var item in list_item) {
                int temp = item.index;
                int row = temp / columns;
                int col = temp % columns;
                // With a ratio array, the width comes from closRatio[k], and k advances once per
                // item, so ratios are consumed in list order.
                col_width = flag ? (XUnit)((double)formWidth*closRatio[k]): col_width;
                XSolidBrush brush = item.isOverPeak?XBrushes.Gray:XBrushes.Gray;
                gfx2.DrawString(item.name, font_Content, brush, new XRect(col * (double)col_width, row * (double)row_height, (double)col_width, (double)row_height), XStringFormats.Center);
                k++; gfx2.Save();
            }
            gfx2.Dispose();
			return form;
        }
        #endregion

        /// <summary>
        /// 标题页
        /// </summary>
        /// <param name="page"></param>
        private void DrawTitlePage(PdfPage page)
        {
            // Sets A4 landscape, then widens the page to 1.447 times its height so the full-page
            // title image fills it. CreateNormalPage applies the same sizing to every content
            // page.
            page.Size = PdfSharp.PageSize.A4;
            page.Orientation = PdfSharp.PageOrientation.Landscape;
            XUnit height = page.Height;
            page.Width = page.Height * 1.447f;
            XUnit width = page.Width;
            XGraphics gfx = XGraphics.FromPdfPage(page);
            XImage titlePage = XImage.FromFile(picRootDirPath + "/PDFImage/title.png");
            gfx.DrawImage(titlePage, 0, 0, page.Width, page.Height);
            titlePage.Dispose();
            string userName, theDate, theBat;
            // Without a config, fixed placeholder strings are shown for name, date and club.
            if (configData != null)
            {
                userName = configData.userInfo.userBaseInfo.getCurrentLanguageShowName();

                // Chinese shows the date as year, month and day digits separated by commas; other
                // languages use an abbreviated month name followed by day and year.
                if (LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese)
                    theDate = configData.time.ToString("yyyy,MM,dd");
                else
                    theDate = configData.time.ToString("MMM dd,yyyy");

                theBat = configData.userInfo.bagInfo.GetCurrentClubName();
            }
            else
            {
                userName = "firstName  LastName";
                theDate = "2017/02/03 18:99:22";
                theBat = "Driver";
            }

            // The title image is taken as 1148 units wide with a 694-unit left part. Since 694 /
            // 1148 ≈ 0.605, the text block starts at about 60.5% of page width and is about 39.5%
            // wide.
            double titleImgWidth = 1148;
            double titleImgLeftWidth = 694;
            double leftRatio = titleImgLeftWidth / titleImgWidth;
            double rightRatio = 1 - leftRatio;//总共的宽度占用比
            double XUnit_X = leftRatio * width;//图片起始X绘制位置
            double d_width = rightRatio * width;

            // Name, date and club go into a form 0.3 of page height tall, in 30-point bands at 0,
            // 35 and 70 points. The form is placed at 0.7 of page height, 5 points right of the
            // split.
            XForm form1 = new XForm(pdfDocument,(XUnit)d_width,(XUnit)(height * 0.3f));
            XGraphics gfx1 = XGraphics.FromForm(form1);
            XRect rectTitleName = new XRect(0, 0, d_width, 30);
            XSolidBrush titleNameBrush = new XSolidBrush();
            titleNameBrush.Color = XColor.FromArgb(141, 211, 145);
            gfx1.DrawString(userName, font_HeadPage_Name, titleNameBrush, rectTitleName, XStringFormats.Center);
            XRect rectTitleTime = new XRect(0, (double)35, d_width, 30);
            XSolidBrush titleTimeBrush = XBrushes.White;
            gfx1.DrawString(theDate, font_HeadPage_Date, titleTimeBrush, rectTitleTime, XStringFormats.Center);
            XRect rectTitleBat = new XRect(0, (double)70, d_width, 30);
            XSolidBrush titleBatBrush = XBrushes.White;
            gfx1.DrawString(theBat, font_HeadPage_Date, titleBatBrush, rectTitleBat, XStringFormats.Center);
            XGraphicsState state = gfx1.Save();
            gfx1.Restore(state);
            gfx1.Dispose();
            gfx.DrawImage(form1,XUnit_X+5, height * 0.7f);
            form1.Dispose();
        }

        private void CreateNormalPage(PdfPage page, string name, string comment,string pageNum)
        {
            // Sizes the page like the title page and draws the shared frame: the title and page
            // number in the inspector rectangles, a divider near 80% of height, and a light grey
            // comment box from there down.
            page.Size = PdfSharp.PageSize.A4;
            page.Orientation = PdfSharp.PageOrientation.Landscape;
            XUnit height = page.Height;
            page.Width = page.Height * 1.447f;
            XUnit width = page.Width;
            XGraphics gfx = XGraphics.FromPdfPage(page);
            XSolidBrush brushPageTitle = new XSolidBrush();
            brushPageTitle.Color = pageTitleColor;
            XRect rectPageTitle = new XRect(normalPage_top_LeftIcon.x * width, normalPage_top_LeftIcon.y * height, normalPage_top_leftTitle.z * width, normalPage_top_leftTitle.w * height);
            gfx.DrawString(name, font_Title, brushPageTitle, rectPageTitle, XStringFormats.TopLeft);
            //绘制摆动物时下画面的标题小字描述
            string downSwingName = SnapShotPDFController.getTitle(CreatePDFPageEnum.Downswing_Phase); 
            // Only the Downswing page gets a grey subtitle, found by comparing the title text with
            // SnapShotPDFController.getTitle. The subtitle starts 230 points after the title's x
            // for Chinese and 110 points otherwise.
            if(name == downSwingName) {
                double x;
                if (LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese)
                {
                    x = rectPageTitle.X + 230;
                }
                else
                {
                    x = rectPageTitle.X + 110;
                }
                XRect rectPageTitle1 = new XRect(x,rectPageTitle.Y+10,rectPageTitle.Width,rectPageTitle.Height);
                string str = LocalLanguage.instance.GetValue("zalroVex.ReportPdf.PageDownSwingTitle_Info");
                gfx.DrawString(str, font_Content_14, XBrushes.Gray, rectPageTitle1, XStringFormats.TopLeft);
            }

            XRect rectPageNum = new XRect(width * normalPage_top_RightPageNum.x, height * normalPage_top_RightPageNum.y, width * normalPage_top_RightPageNum.z, height * normalPage_top_RightPageNum.w);
            gfx.DrawString(pageNum, font_Title, brushPageTitle, rectPageNum, XStringFormats.TopLeft);
            XPen linePen = new XPen(XColors.LightGray, 0.1);
            // The divider sits one point above 0.8 of page height, while the comment form is drawn
            // starting exactly at 0.8.
            gfx.DrawLine(linePen, 0, height * 0.8f - 1, width, height * 0.8f - 1);
            XForm form = new XForm(pdfDocument, width, (XUnit)(height * 0.3f));
            XGraphics gfx2 = XGraphics.FromForm(form);
            XColor color = XColor.FromArgb(240,240,240);
            XSolidBrush brushBackGround = new XSolidBrush(color);
            gfx2.DrawRectangle(brushBackGround, 0, 0, form.Width, form.Height);

            List<string> nameStr = new List<string>();
            // Comment text is split on newlines with blank lines dropped, and each line is cut
            // into pieces of at most 100 characters regardless of word boundaries.
            int showNumOneRow = 100;
            string[] tmpStr = comment.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            for(int i=0; i< tmpStr.Length; i++) {
                if(tmpStr[i].Length <= showNumOneRow) {
                    nameStr.Add(tmpStr[i]);
                   
                }else {
                    string temp = tmpStr[i];
                    int tempCount = temp.Length;
                    // Ceiling division: a 250-character line gives 3 rows. The last length is 100
                    // - (300 - 250) = 50, so the pieces are 100, 100 and 50 characters.
                    int allRow = tempCount % showNumOneRow == 0 ? tempCount / showNumOneRow : (tempCount / showNumOneRow+1);
                    for (int j = 0; j < allRow; j++) {
                        int len = showNumOneRow;
                        if ((j + 1) * showNumOneRow > tempCount) {
                            len = showNumOneRow - (((j + 1)*showNumOneRow) - tempCount);
                        }
                        nameStr.Add(temp.Substring(j*showNumOneRow, len));
                    }
                }
            }
            for (int i = 0; i < nameStr.Count; i++) {
                // Each line is placed one font height below the previous one, starting at 5% of
                // the form height and indented 10% of its width.
                gfx2.DrawString(nameStr[i], font_Content, XBrushes.Black, new XRect(form.Width * 0.1f, form.Height * 0.05f+font_Content.GetHeight() * i, form.Width,form.Height), XStringFormats.TopLeft);
            }
            XGraphicsState state = gfx2.Save();
            gfx2.Restore(state);
            gfx2.Dispose();
			gfx.DrawImage(form, 0, height * 0.8f);
            form.Dispose();
            gfx.Dispose();
        }

        #endregion
    }
}
