/*
 * Fills one report page's RawImage slots and Text fields for a given page number, reading image
 * files from disk and result strings from a dictionary. The page number chooses which image paths
 * and which dictionary keys each slot uses. Every texture made by loadExternalPicture is recorded
 * per RawImage, so that replacing an image or destroying the component also destroys the old
 * texture. SetRadarPageData fills the radar item widgets instead. The two context-menu helpers
 * fill the pics and radarItems arrays from child objects in the editor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PritaTix.client;
using ALROVO;
using UnityEngine.UI;
using zalroVex.UI.Pad;
using zalroVex.Data;
using System.Linq;

namespace PritaTix.client
{

    public class PDFPageContent : MonoBehaviour
    {
        public EHorizontalLayout pageConent;
        private string[] titleArray;
        public int PageNum = -1;

        /// <summary>
        /// uiContent picture
        /// </summary>
        public RawImage[] pics = new RawImage[4];

        public Text[] valueText = new Text[12];

        /// <summary>
        /// 雷达数据
        /// </summary>
        [SerializeField]
        RadarDetailItem[] radarItems = new RadarDetailItem[12];

        /// <summary>
        /// Textures made by loadExternalPicture, per raw image
        /// </summary>
        private Dictionary<RawImage, Texture2D> loadedTextures = new Dictionary<RawImage, Texture2D>();

        /// <summary>
        /// Textures created with new Texture2D are not freed along with the GameObject, so each
        /// recorded one is destroyed here.
        /// </summary>
        void OnDestroy()
        {
            foreach (Texture2D t in loadedTextures.Values)
            {
                if (t != null)
                {
                    Destroy(t);
                }
            }
            loadedTextures.Clear();
        }

        // Use this for initialization
        void Start()
        {

            // Falls back to an EHorizontalLayout on the same object when none was assigned in the
            // inspector.
            if (pageConent == null)
            {
                pageConent = gameObject.GetComponent<EHorizontalLayout>();
            }
        }

        /// <param name="picPath">图片路径</param>
        /// <param name="_pageNum">页数</param>
        /// <param name="dicValue">请求结果数据</param>
        public void SetPageSwing(string[] picPath, int _pageNum, Dictionary<string, string> dicValue)
        {
            // Same fallback as in Start, because this method can be called on a freshly created
            // object before Start has run.
            if (pageConent == null)
            {
                pageConent = gameObject.GetComponent<EHorizontalLayout>();
            }
            // The default of 4 stays for pages that match no branch; those pages load no images
            // and set no text.
            int picCount = 4;
            if (_pageNum == 0)
            {
                // The English literals are placeholders for the array size only and are
                // overwritten by localized titles on the next lines.
                titleArray = new string[] { "Address", "Top", "Impact", "Finish" };
                titleArray[0] = Client.Language.LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Address");
                titleArray[1] = Client.Language.LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_TopofBackswing");
                titleArray[2] = Client.Language.LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Impact");
                titleArray[3] = Client.Language.LocalLanguage.instance.GetValue("KeyGraphUI.GraphTitle_Finish");
                for (int i = 0; i < 4; i++)
                {
                    loadExternalPicture(picPath[i], pics[i]);
                    // Each of the four RawImages needs a Text on itself or a child, otherwise this
                    // line throws.
                    pics[i].GetComponentInChildren<Text>().text = titleArray[i];
                }
            }
            if (_pageNum == 1 || _pageNum == 2 || _pageNum == 3)
            {
                picCount = 3;
                // Pages 1 to 3 each take three images. For example, page 2 gives start 4 + 1*3 = 7
                // and end 10, so picPath[7..9] go into pics[0..2].
                int startPicIndex = 4 + (_pageNum - 1) * picCount;
                int endPicIndex = 4 + _pageNum * picCount;
                for (int i = startPicIndex; i < endPicIndex; i++)
                {
                    loadExternalPicture(picPath[i], pics[i - startPicIndex]);
                }
                int startIndex = startPicIndex;
                // Keys are built from the image index plus 1. On page 2 this reads "8-1", "9-1",
                // "10-1" and "10-2", each with _Min and _Max; any missing key makes the dictionary
                // indexer throw.
                valueText[0].text = SnapShotPDFController.GetForwardResultStr(dicValue[(startIndex + 1) + "-1"], dicValue[(startIndex + 1) + "-1_Min"], dicValue[(startIndex + 1) + "-1_Max"]);
                valueText[1].text = "-";
                valueText[2].text = SnapShotPDFController.GetSideTiltResultStr(dicValue[(startIndex + 2) + "-1"], dicValue[(startIndex + 2) + "-1_Min"], dicValue[(startIndex + 2) + "-1_Max"]);
                valueText[3].text = "-";
                valueText[4].text = SnapShotPDFController.GetRotationResultStr(dicValue[(startIndex + 3) + "-1"], dicValue[(startIndex + 3) + "-1_Min"], dicValue[(startIndex + 3) + "-1_Max"]);
                valueText[5].text = "-";
                valueText[6].text = SnapShotPDFController.GetRotationResultStr(dicValue[(startIndex + 3) + "-2"], dicValue[(startIndex + 3) + "-2_Min"], dicValue[(startIndex + 3) + "-2_Max"]);
                valueText[7].text = "-";
            }
            if (_pageNum == 4 || _pageNum == 5)
            {
                picCount = 4;
                // Pages 4 and 5 each take four images starting at 13. Page 4 uses picPath[13..16]
                // and keys 14 to 17; page 5 uses 17 + 0..3 = picPath[17..20] and keys 18 to 21.
                int startPicIndex = 13 + (_pageNum - 4) * picCount;
                int endPicIndex = 13 + (_pageNum - 3) * picCount;
                for (int i = startPicIndex; i < endPicIndex; i++)
                {
                    loadExternalPicture(picPath[i], pics[i - startPicIndex]);
                }
                if (_pageNum == 4)
                {
                    // Slot 6 holds a label that differs between page 4 and page 5.
                    valueText[6].text = SnapShotPDFController.CurrentLanguage_MaxSet;
                }
                else
                {
                    valueText[6].text = SnapShotPDFController.CurrentLanguage_Min;
                }
                // The first and last rows show the raw value with a degree sign, while the middle
                // rows go through the min/max formatter.
                valueText[0].text = SnapShotPDFController.CurrentLanguage_Address + "  " + dicValue[(startPicIndex + 1) + "-1"] + "°";
                valueText[1].text = SnapShotPDFController.getDegreeResultString(dicValue[(startPicIndex + 2) + "-1"], dicValue[(startPicIndex + 2) + "-1_Min"], dicValue[(startPicIndex + 2) + "-1_Max"]);
                valueText[2].text = "-";
                valueText[3].text = SnapShotPDFController.getDegreeResultString(dicValue[(startPicIndex + 3) + "-1"], dicValue[(startPicIndex + 3) + "-1_Min"], dicValue[(startPicIndex + 3) + "-1_Max"]);
                valueText[4].text = "-";
                valueText[5].text = SnapShotPDFController.CurrentLanguage_Impact + "  " + dicValue[(startPicIndex + 4) + "-1"] + "°";


            }
            if (_pageNum == 6)
            {
                // Page 6 shows a single image, picPath[21], and a single text value.
                loadExternalPicture(picPath[21], pics[0]);
                valueText[0].text = SnapShotPDFController.CurrentLanguage_TransitionPhase(dicValue["transitionPhase"]);
            }

            if (_pageNum == 7)
            {
                loadExternalPicture(picPath[1], pics[0]);
                loadExternalPicture(picPath[22], pics[1]);
                loadExternalPicture(picPath[2], pics[2]);
                loadExternalPicture(picPath[23], pics[3]);
                // Two passes: j = 22 fills valueText[0..5] and j = 23 fills valueText[6..11],
                // which uses all 12 slots. Each pass reads keys j-1, j-2 and j-3 with their _Min
                // and _Max.
                for (int j = 22; j < 24; j++)
                {
                    int index = 0;
                    if (j == 22)
                    {
                        index = 0;
                    }
                    if (j == 23)
                    {
                        index = 6;
                    }
                    valueText[index].text = SnapShotPDFController.GetSwayResultString(dicValue[j + "-1"], dicValue[j + "-1_Min"], dicValue[j + "-1_Max"]);
                    valueText[index + 1].text = "-";
                    valueText[index + 2].text = SnapShotPDFController.GetThrustResultString(dicValue[j + "-2"], dicValue[j + "-2_Min"], dicValue[j + "-2_Max"]);
                    valueText[index + 3].text = "-";
                    valueText[index + 4].text = SnapShotPDFController.GetLiftResultString(dicValue[j + "-3"], dicValue[j + "-3_Min"], dicValue[j + "-3_Max"]);
                    valueText[index + 5].text = "-";
                }
            }
            else if (_pageNum == 8)
            {
                titleArray = new string[] { "Pelvis Peak", "Ribcage Peak", "Lead Arm Peak ", "Club Peak" };
                titleArray[0] = SnapShotPDFController.CurrentLanguage_PelvisPeak;
                titleArray[1] = SnapShotPDFController.CurrentLanguage_RibcagePeak;
                titleArray[2] = SnapShotPDFController.CurrentLanguage_LeadArmPeak;
                titleArray[3] = SnapShotPDFController.CurrentLanguage_ClubPeak;
                // Page 8 maps picPath[28..31] onto pics[0..3] and sets each one's child Text to
                // the matching localized peak title.
                for (int i = 28; i < 32; i++)
                {
                    loadExternalPicture(picPath[i], pics[i - 28]);
                    pics[i - 28].GetComponentInChildren<Text>().text = titleArray[i - 28];
                }
            }


            Vector4 size = (Vector4)base.gameObject.GetComponent<RectTransform>().rect.size;

            float screenX = 20;//左右预留的空间
            float screenSpace = 5;//图片之间的间隔大小
            float picSize = (size.x - screenX * 2 - (picCount - 1) * screenSpace) / picCount;//图片长宽大小
        }
        /// <summary>
        /// 雷达参数
        /// </summary>
        /// <param name="radarData"></param>
        public void SetRadarPageData(RadarRealData radarData)
        {
            // apt must hold at least as many entries as radarItems (12 by default), otherwise the
            // loop throws.
            FlightScopeDataItem[] apt = radarData.getChildList();
            for (int i = 0; i < radarItems.Length; i++)
            {
                radarItems[i].setContent(apt[i], true, true);
            }

        }

        /// <summary>
        /// Reads the whole file synchronously; the FileStream constructor throws if the path does
        /// not exist.
        /// </summary>
        void loadExternalPicture(string path, RawImage rawImage)
        {
            System.IO.FileStream FileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            //Set the seek position to the start of the file
            FileStream.Seek(0, System.IO.SeekOrigin.Begin);
            //Create byte array for m_Bytes reading
            byte[] m_Bytes = new byte[FileStream.Length];
            //Read the content into the byte array
            FileStream.Read(m_Bytes, 0, (int)FileStream.Length);
            //Close the FileStream reader
            FileStream.Close();
            //Dispose the FileStream
            FileStream.Dispose();
            FileStream = null;

            //Width and height
            int width = 256;
            // This is only the starting size: LoadImage resizes the texture to the decoded PNG or
            // JPG dimensions.
            int height = 427;
            Texture2D oldTexture;
            // The previous texture for this RawImage is destroyed before a new one is made, so
            // calling again on the same slot does not pile up textures.
            if (loadedTextures.TryGetValue(rawImage, out oldTexture) && oldTexture != null)
            {
                Destroy(oldTexture);
            }
            Texture2D texture = new Texture2D(width, height);
            texture.LoadImage(m_Bytes);
            rawImage.texture = texture;
            loadedTextures[rawImage] = texture;

        }
        IEnumerator loadExternalPictureIEnumertor(string path, RawImage rawImage)
        {
            // Load a PNG or JPG image from disk and assign it to the raw image
            WWW www = new WWW("file://" + path);
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                Texture result = www.texture;
                rawImage.texture = result;

            }
        }

        /// <summary>
        /// Run from the component's context menu in the editor. It fills pics in child order, so
        /// more than four children overflow the array and throw.
        /// </summary>
        [ContextMenu("getPicturesQuote")]
        void getPicturesQuote()
        {
            int num = 0;
            foreach (Transform t in gameObject.transform)
            {
                pics[num++] = t.gameObject.GetComponent<RawImage>();
            }

        }

        /// <summary>
        /// Same as above for radarItems, walking the children of pageConent; each child is expected
        /// to carry a RadarDetailItem.
        /// </summary>
        [ContextMenu("getRadarItems")]
        void getRadarItems()
        {
            int num = 0;
            foreach (Transform t in pageConent.transform)
            {
                radarItems[num++] = t.gameObject.GetComponent<RadarDetailItem>();
            }
        }
    }

}
