using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Client.Utils;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using PritaTix.client;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;
using Object = UnityEngine.Object;

namespace zalroVex.Tests
{
    // The report jobs: the PDF report and the Excel export of swings from the swing history, the RSA text sent with the
    // activation request, and the licence gate that keeps the client at the activation window.
    public class ReportTests : IDisposable
    {
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CROSSTALES_FB_PATH", null);
            PlayerPrefs.DeleteKey("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER");
            PlayerPrefs.DeleteKey("ZALROVEX_BASEBALL_EXCEL_SAVE_FOLDER");
            PlayerPrefs.DeleteKey("PdfPageCheckState");
            MonoSingleton<FileManager>.Instance.Flush();
            foreach (HitConfigData swing in saved)
            {
                Directory.Delete(swing.GetHitConfigDataDir(), true);
            }
            DataJobsTests.ForgetUsers();
        }

        // The report of a swing from its history row: the report toggle asks for the folder (a cancelled dialog leaves
        // it unset, the folder picked is kept), the snapshots are taken, and the editor writes the checked pages, each
        // under its title, after the title page; the page unchecked in the editor is left out.
        [Fact]
        public void PdfReport_FromTheHistoryRowsReportToggle_ThePagesCheckedInTheEditor()
        {
            HistoryListControllerSwing history = OpenSwingHistory(120);
            UIEvents.Click(history.SwingContent.GetChild(0).Find("reportTog").gameObject);
            PlayerLoop.RunFrames(2);
            ExportReportPathWin folderWindow = Object.FindObjectOfType<ExportReportPathWin>();
            string shown = folderWindow.pathText.text;
            UIEvents.Click(folderWindow.selButton.gameObject);
            Assert.Equal(shown, folderWindow.pathText.text);
            Assert.Equal("", PlayerPrefs.GetString("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER"));
            string folder = PickFolder(folderWindow.selButton, "reports");
            Assert.Equal(folder, folderWindow.pathText.text);
            UIEvents.Click(folderWindow.okButton.gameObject);

            SnapShotPDFController editor = Singleton<ApplicationUI>.Instance.mainUI.anchor_SnanShotMainUI.GetComponent<SnapShotPDFController>();
            GameObject editorContent = editor.transform.Find("editPdfContent").gameObject;
            for (int i = 0; i < 3000 && !editorContent.activeInHierarchy; i++)
            {
                PlayerLoop.RunFrame();
            }
            Assert.True(editorContent.activeInHierarchy);
            Transform pages = editor.transform.Find("editPdfContent/editPdfContent_Left/ScrollView/ScrollViewContent");
            UIEvents.Click(pages.Find((int)CreatePDFPageEnum.Kinematic_Sequence + "_page/checkBox").gameObject);
            UIEvents.Click(editor.transform.Find("editPdfContent/editPdfContent_Center/CreatReportButton").gameObject);
            PlayerLoop.RunFrames(2);

            string file = Assert.Single(Directory.GetFiles(folder));
            Assert.EndsWith("\n" + file, Singleton<ApplicationUI>.Instance.getWindowObject<IP_MessageBox1Button>(WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON).text.text);
            using (PdfDocument document = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                Assert.Equal(new[] { "Swing", "Position at Address", "Position at Top", "Position at Impact", "Lead Wrist Set Angle",
                    "Lead Arm Adduction Angle", "Pelvis Sway, Thrust and Lift", "Downswing Phase" },
                    document.Pages.Cast<PdfPage>().Skip(1).Select(page => ShownText(page)[0]));
            }
        }

        // The Excel export of two swings, each from its history row's export button: the second export finds the folder
        // the first one picked; each workbook holds the swing's header and one row a frame.
        [Fact]
        public void ExcelExport_TwoSwingsFromTheirHistoryRows_OneRowAFrame()
        {
            HistoryListControllerSwing history = OpenSwingHistory(120, 75);
            string folder = null;
            // Newest first: the 75-frame swing, then the 120-frame one.
            foreach (Transform row in history.SwingContent.Cast<Transform>().Where(row => row.gameObject.activeSelf).ToList())
            {
                UIEvents.Click(row.Find("exportButton").gameObject);
                PlayerLoop.RunFrames(2);
                ExportExcelPathWin folderWindow = Object.FindObjectOfType<ExportExcelPathWin>();
                folder = folder ?? PickFolder(folderWindow.selButton, "excel");
                Assert.Equal(folder, folderWindow.pathText.text);
                UIEvents.Click(folderWindow.okButton.gameObject);
                PlayerLoop.RunFrames(2);
            }

            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            Assert.Equal(new[] { 120, 75 }, saved.Select(swing =>
            {
                UserBaseInfo user = swing.userInfo.userBaseInfo;
                string file = "Baseball_Swing_" + user.firstName + " " + user.lastName + "_" + swing.time.ToString("yyyy-MM-dd HH-mm-ss") + ".xls";
                XElement sheet = XDocument.Load(Path.Combine(folder, file)).Root.Element(ss + "Worksheet");
                Assert.Equal("SwingData", (string)sheet.Attribute(ss + "Name"));
                List<XElement> rows = sheet.Element(ss + "Table").Elements(ss + "Row").ToList();
                Assert.Equal(swing.time.ToString("yyyy-MM-dd HH:mm:ss"), rows[1].Elements().Last().Value);
                List<string> header = rows[3].Elements().Select(cell => cell.Value).ToList();
                Assert.Equal(new[] { "Frame", "Time(s)", "head_flexion_extension" }, header.Take(3));
                Assert.All(rows.Skip(4), row => Assert.Equal(header.Count, row.Elements().Count()));
                return rows.Count - 4;
            }));
        }

        // A Chinese report sets its fonts to 等线: the resolver gives the CJK face cut out of the installed font
        // collection (PDFsharp reads no collections), and a page shows Chinese text in it.
        [Fact]
        public void ChineseReportFont_TheCjkFaceFromItsCollectionShowsChinese()
        {
            PDFFontResolver.Install();
            MemoryStream file = new MemoryStream();
            using (PdfDocument document = new PdfDocument())
            {
                XGraphics gfx = XGraphics.FromPdfPage(document.AddPage());
                gfx.DrawString("挥杆报告", new XFont("等线", 14, XFontStyleEx.Bold, new XPdfFontOptions(PdfFontEncoding.Unicode)), XBrushes.Black, 10, 20);
                gfx.Dispose();
                document.Save(file, false);
            }
            using (PdfDocument document = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                Assert.Equal(new[] { "挥杆报告" }, ShownText(document.Pages[0]));
            }
        }

        [Fact]
        public void GetRSACryStrDecryptsWithThePrivateKey()
        {
            TestRun.NewScene();
            using (RSA rsa = RSA.Create(1024))
            {
                BgNetManagerSimple manager = new GameObject("BgNet").AddComponent<BgNetManagerSimple>();
                string text = "coach@example.com Pässwörd";
                string result = manager.getRSACryStr(text, rsa.ToXmlString(false));
                byte[] plain = rsa.Decrypt(Convert.FromBase64String(result), RSAEncryptionPadding.Pkcs1);
                Assert.Equal(text, Encoding.UTF8.GetString(plain));
            }
        }

        [Fact]
        public void WithoutAKeyFileTheClientStaysAtTheActivationWindow()
        {
            TestRun.NewScene();
            Assert.False(File.Exists(CommonVariable.SecurityKeyPath));
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(5);

            Assert.Equal(string.Empty, BgNetManagerSimple.Instances.security_key);
            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            GameObject window = ui.getWindowObject(WINDOWOBJECT_TYPE.IP_ACTIVEWND);
            Assert.NotNull(window);
            Assert.True(window.activeInHierarchy);

            // The backdrop does not close the activation window; it closes a window opened as closable.
            GameObject shadow = ui.getWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW);
            UIEvents.Click(shadow);
            PlayerLoop.RunFrames(30);
            Assert.True(window.activeInHierarchy);
            Assert.Equal(UI_STATE.SHOW, ui.getWindowObjectByType(WINDOWOBJECT_TYPE.IP_ACTIVEWND).state);
            // A failed login opens the progress window with a backdrop of its own and closes it: the activation
            // window's backdrop stays.
            Transform login = window.transform.Find("MainPain/ActivationLogin");
            login.Find("UserNameIpt").GetComponent<InputField>().text = "nobody";
            UIEvents.Click(login.Find("LoginButton").gameObject);
            Assert.NotNull(ui.getWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW));
            SensorHubTests.RunRealTime(() => ui.getWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW) == null, 20);
            PlayerLoop.RunFrames(5);
            Assert.Null(ui.getWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW));
            Assert.True(shadow != null && shadow.activeInHierarchy);
            ui.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
            PlayerLoop.RunFrames(30);
            Assert.Equal(UI_STATE.SHOW, ui.getWindowObjectByType(WINDOWOBJECT_TYPE.IP_SELECTUSER).state);
            UIEvents.Click(shadow);
            PlayerLoop.RunFrames(30);
            Assert.Null(ui.getWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER));
            Assert.True(window.activeInHierarchy);
        }

        readonly List<HitConfigData> saved = new List<HitConfigData>();

        // The start scene with swings of these lengths saved as a recording is (a second apart, as the exports name
        // their files by the second), then the swing history as the Review page's play button opens it with nothing
        // loaded.
        HistoryListControllerSwing OpenSwingHistory(params int[] frameCounts)
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            DataManager dm = Singleton<DataManager>.Instance;
            foreach (int frames in frameCounts)
            {
                if (saved.Count > 0)
                {
                    Thread.Sleep(1000);
                }
                List<HitData> recorded = Enumerable.Range(0, frames).Select(i => new HitData { time = i / 90f }).ToList();
                saved.Add(dm.AsyncSaveSwingClubData(OpenDataType.Swing, recorded, new Dictionary<HitState, int>(), dm.CurrentApplyUser, "Swing", "", "", "", "", null));
            }
            MonoSingleton<FileManager>.Instance.Flush();
            MainUI main = Singleton<ApplicationUI>.Instance.mainUI;
            UIEvents.Click(main.topMenuUI.transform.Find("ReviewButton").gameObject);
            PlayerLoop.RunFrames(5);
            UIEvents.Click(main.playerUI.transform.Find("playerUI/PlayButton").gameObject);
            PlayerLoop.RunFrames(30);
            return Object.FindObjectOfType<HistoryListControllerSwing>();
        }

        // The folder dialog answering with a folder of the run (made, as a dialog only answers with a folder that is there).
        static string PickFolder(Button selection, string name)
        {
            string folder = Path.Combine(TestRun.RunDir, name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("CROSSTALES_FB_PATH", folder);
            UIEvents.Click(selection.gameObject);
            return folder;
        }

        // The strings a page shows, in order, read back through each font's ToUnicode map (PDFsharp writes two-byte glyph
        // ids).
        static List<string> ShownText(PdfPage page)
        {
            List<string> shown = new List<string>();
            PdfDictionary fonts = page.Resources.Elements.GetDictionary("/Font");
            Dictionary<char, char> map = null;
            foreach (COperator op in ContentReader.ReadContent(page).OfType<COperator>())
            {
                if (op.OpCode.Name == "Tf")
                {
                    map = new Dictionary<char, char>();
                    string cmap = Encoding.ASCII.GetString(fonts.Elements.GetDictionary(((CName)op.Operands[0]).Name).Elements.GetDictionary("/ToUnicode").Stream.UnfilteredValue);
                    foreach (Match range in Regex.Matches(cmap, "<(\\w{4})><(\\w{4})><(\\w{4})>"))
                    {
                        int first = Convert.ToInt32(range.Groups[1].Value, 16), last = Convert.ToInt32(range.Groups[2].Value, 16);
                        for (int glyph = first; glyph <= last; glyph++)
                        {
                            map[(char)glyph] = (char)(Convert.ToInt32(range.Groups[3].Value, 16) + glyph - first);
                        }
                    }
                }
                else if (op.OpCode.Name == "Tj")
                {
                    string glyphs = ((CString)op.Operands[0]).Value;
                    shown.Add(new string(Enumerable.Range(0, glyphs.Length / 2).Select(i => map[(char)(glyphs[2 * i] << 8 | glyphs[2 * i + 1])]).ToArray()));
                }
            }
            return shown;
        }
    }
}
