/*
 * Drives a software-update panel through three phases: none, downloading and finished. A button
 * press in the none phase sets the panel to downloading and calls
 * BgNetManagerSimple.CheckVersion_DirectLoad. The three-argument overload does the actual work. It
 * either downloads the executable with a WWW coroutine, or, when the file already exists on disk,
 * plays a timed progress count. While a network download runs, Update copies the WWW progress into
 * the tip text every frame. In the finished phase, the next button press deletes the PlayerPrefs
 * update flag, starts the stored executable and quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;
using Client.Utils;
using Debug = UnityEngine.Debug;
namespace PritaTix.client
{
    public class SoftWareUpdateComment : MonoBehaviour
    {
        /// <summary>
        /// Cached scene lookup: while it is null, each access of Instances searches the scene
        /// again, so it stays null until a component exists there.
        /// </summary>
        private static SoftWareUpdateComment _instances;
        /// <summary>
        /// Full path of the executable. It is built by the three-argument overload and launched in
        /// the finished phase, and it stays empty until that overload has run.
        /// </summary>
        string SoftfullName = string.Empty;
        public static SoftWareUpdateComment Instances
        {
            get
            {
                if (_instances == null)
                {
                    _instances = FindObjectOfType(typeof(SoftWareUpdateComment)) as SoftWareUpdateComment;
                }
                return _instances;
            }
        }

        public enum UpadatePhase
        {
            None, DownLoading, DownLoadFinesh
        }

        public Text tip;
        public Button OperationBtn;
        public Text ratio;

        /// <summary>
        /// True only while a network download or the local progress count is running; Update needs
        /// both this and a non-null wload before it writes progress.
        /// </summary>
        public bool isLoading = false;

        public UpadatePhase updatePhase = UpadatePhase.None;

        /// <summary>
        /// Only the network path assigns wload, so during the local count this writes nothing and
        /// the coroutine sets the text itself. For example, a progress of 0.456 shows
        /// "DownLoading... 46%".
        /// </summary>
        void Update()
        {
            if (isLoading&&null!=wload)
            {
                tip.text = "DownLoading... " + Mathf.RoundToInt(wload.progress * 100) + "%";
            }
        }
        float tempRation = 0;
        WWW wload = null;

        /// <summary>
        /// Button handler. Presses during the downloading phase fall through and do nothing.
        /// </summary>
        public void LoadUpadateSoftWareProscenium()
        {
            if (updatePhase == UpadatePhase.None)
            {
                updatePhase = UpadatePhase.DownLoading;
                OperationBtn.transform.Find("Text").GetComponent<Text>().text = "Downloading";
                // The button is disabled before the version check, so a second press cannot start
                // another check while the first is pending.
                OperationBtn.interactable = false;
                BgNetManagerSimple.Instances.CheckVersion_DirectLoad();
            }
            else if (updatePhase == UpadatePhase.DownLoading)
            {
               
            }
            else if (updatePhase == UpadatePhase.DownLoadFinesh)
            {
                // The flag is deleted before the launch and quit, so the next start of the
                // application does not see the update as still pending.
                PlayerPrefs.DeleteKey("isNeedUpdateSoft");
                Process.Start(SoftfullName);
                Application.Quit();
            }
        }



        /// <summary>
        /// Sets the phase and disables the button itself, so it behaves the same whether or not the
        /// button path ran first. For example, storePath "Updates" and fileName "App" give
        /// "Updates/App.exe". The else branch is reached only when both the directory and the file
        /// exist, so an existing file is reused instead of downloaded again.
        /// </summary>
        public void LoadUpadateSoftWareProscenium(string url, string storePath, string fileName)
        {
            SoftfullName= storePath + "/" + fileName + ".exe";
            isLoading = true;
            OperationBtn.transform.Find("Text").GetComponent<Text>().text = "Downloading";
            updatePhase = UpadatePhase.DownLoading;
            OperationBtn.interactable = false;
           
            if (!Directory.Exists(storePath) || !File.Exists(SoftfullName))
            {
                if (!Directory.Exists(storePath))
                {
                    Directory.CreateDirectory(storePath);
                }
                StartCoroutine(loadSoftware(SoftfullName, url));//从网络加载最新的程序到指定目录下
                Debug.Log("软件更新阶段,软件正在下载...."+ Time.time);
            }
            else if (Directory.Exists(storePath))
            {
                StartCoroutine(loadSoftwareFromLcal());
                Debug.Log("软件更新阶段,软件从本地读取,假下载已经启动...."+ Time.time);
            }
        }

        /// <summary>
        /// Yields until the request completes. On success it writes all bytes to path and moves to
        /// finished with the button labelled Update. On error it shows a prompt and returns to the
        /// none phase with the button labelled DownLoad, so the user can retry.
        /// </summary>
        IEnumerator loadSoftware(string path, string url)
        {
            wload = new WWW(url);
            yield return wload;
            if (wload.isDone)
            {
                if (string.IsNullOrEmpty(wload.error))
                {
                    File.WriteAllBytes(path, wload.bytes);
                    Debug.Log("从网络下载最新成功 "+Time.time);
                    tip.text = "Download is finished.";
                    OperationBtn.transform.Find("Text").GetComponent<Text>().text ="Update";
                    updatePhase = UpadatePhase.DownLoadFinesh;
                    OperationBtn.interactable = true;
                }
                else
                {
                    Debug.Log("从网络下载最新文件失败" + wload.error+ Time.time);
                    //显示下载有问题
                    Singleton<PromptManager>.Instance.ShowPrompt(5040);
                    tip.text = "New Software Available.";
                    OperationBtn.transform.Find("Text").GetComponent<Text>().text ="DownLoad";
                    updatePhase = UpadatePhase.None;
                    OperationBtn.interactable = true;
                }
                // Cleared in both outcomes so that Update stops overwriting the tip text set
                // above.
                isLoading = false;
            }
        }
        /// <summary>
        /// Counts from 1 to 100 percent with a 0.02 second wait per step, about two seconds in all,
        /// and then leaves the panel in the same finished state as a successful download.
        /// </summary>
        IEnumerator loadSoftwareFromLcal()
        {
            for (int i = 1; i < 101; i++)
            {
                tempRation = (float)i / 100;
                tip.text = "DownLoading... " + i + "%";
                yield return new WaitForSeconds(0.02f);
            }
            tip.text = "Download is finished.";
            OperationBtn.transform.Find("Text").GetComponent<Text>().text = "Update";
            updatePhase = UpadatePhase.DownLoadFinesh;
            OperationBtn.interactable = true;
            isLoading = false;
        }
    }
}
