using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Client.Utils;
using PdfSharp.Pdf.IO;
using PritaTix.client;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;

namespace zalroVex.Tests
{
    // The report jobs: the PDF of a swing with its snapshot pictures, the RSA text sent with the activation request,
    // and the licence gate that keeps the client at the activation window.
    public class ReportTests
    {
        [Theory]
        [InlineData(EnumLanguage.English)]
        [InlineData(EnumLanguage.Chinese)]
        public void StartGeneratePDFWritesTheReportOfASwing(EnumLanguage language)
        {
            TestRun.NewScene();
            EnumLanguage before = ClientConfig.language;
            ClientConfig.language = language;
            try
            {
                string file = WriteReport(type => true);
                byte[] head = new byte[5];
                using (FileStream stream = File.OpenRead(file))
                {
                    stream.Read(head, 0, 5);
                }
                Assert.Equal("%PDF-", Encoding.ASCII.GetString(head));
                // Title page + the nine checked pages; the radar page is skipped for a swing without radar data.
                Assert.Equal(10, PageCount(file));
            }
            finally
            {
                ClientConfig.language = before;
            }
        }

        [Fact]
        public void UncheckedPagesAreLeftOutOfTheReport()
        {
            TestRun.NewScene();
            string file = WriteReport(type => type == CreatePDFPageEnum.Swing || type == CreatePDFPageEnum.Kinematic_Sequence);
            Assert.Equal(3, PageCount(file));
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
            ui.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
            PlayerLoop.RunFrames(30);
            Assert.Equal(UI_STATE.SHOW, ui.getWindowObjectByType(WINDOWOBJECT_TYPE.IP_SELECTUSER).state);
            UIEvents.Click(shadow);
            PlayerLoop.RunFrames(30);
            Assert.Null(ui.getWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER));
            Assert.True(window.activeInHierarchy);
        }

        // A made-up swing: the 32 snapshot pictures, the report's own images and the values the pages read.
        static string WriteReport(Func<CreatePDFPageEnum, bool> isChecked)
        {
            string dir = Path.Combine(TestRun.RunDir, "report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "PDFImage"));
            for (int i = 0; i < SnapShotPDFController.picPath.Length; i++)
            {
                SnapShotPDFController.picPath[i] = WritePng(Path.Combine(dir, "SnapShotPDF", (i + 1) + ".png"), 60, 80, i);
            }
            foreach (string name in new[] { "title", "PelvisBg", "blackBg" })
            {
                WritePng(Path.Combine(dir, "PDFImage", name + ".png"), 40, 20, 7);
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            for (int group = 5; group <= 23; group++)
            {
                for (int part = 1; part <= 3; part++)
                {
                    string key = group + "-" + part;
                    values[key] = (part * 7 - group).ToString();
                    values[key + "_Min"] = "-10";
                    values[key + "_Max"] = "10";
                }
            }
            values["transitionPhase"] = "Pelvis-Ribcage=Lead Arm-Club";

            Dictionary<CreatePDFPageEnum, LeftPageItem> pages = new Dictionary<CreatePDFPageEnum, LeftPageItem>();
            foreach (CreatePDFPageEnum type in Enum.GetValues(typeof(CreatePDFPageEnum)))
            {
                LeftPageItem item = new LeftPageItem(type);
                item.comment = "Comment of " + type + "\n" + new string('x', 230);
                item.togCheck = new GameObject("Check").AddComponent<ALROVO.EToggleB>();
                item.togCheck.IsCheck = isChecked(type);
                pages.Add(type, item);
            }

            HitConfigData config = new HitConfigData();
            config.time = new DateTime(2024, 5, 17, 10, 30, 0);
            config.userInfo = new UserInfo();
            config.userInfo.userBaseInfo.firstName = "Mia";
            config.userInfo.userBaseInfo.lastName = "Kern";

            string file = Path.Combine(dir, "Mia_Driver.pdf");
            bool? saved = null;
            string savedFile = null;
            new GameObject("PDF").AddComponent<PDFGenerate>().StartGeneratePDF((ok, path) =>
            {
                saved = ok;
                savedFile = path;
                return true;
            }, config, dir, values, pages, file);
            Assert.True(saved);
            Assert.Equal(file, savedFile);
            Assert.True(File.Exists(file));
            return file;
        }

        static int PageCount(string file)
        {
            using (var document = PdfReader.Open(file, PdfDocumentOpenMode.InformationOnly))
            {
                return document.PageCount;
            }
        }

        static string WritePng(string path, int width, int height, int shade)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Texture2D texture = new Texture2D(width, height);
            Color[] colors = new Color[width * height];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color((shade * 8 % 256) / 255f, (i % width) / (float)width, 0.5f, 1f);
            }
            texture.SetPixels(colors);
            texture.Apply();
            File.WriteAllBytes(path, texture.EncodeToPNG());
            return path;
        }
    }
}
