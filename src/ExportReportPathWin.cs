/*
 * Lets the user pick the folder for report export, then hands control back to the caller through
 * two callbacks supplied by Init. Start restores the saved folder, or the desktop if none is
 * saved, and wires the buttons. OpenFolder updates exportPath, the label and the preference
 * together. OK runs the check callback and then closes the window, and closing runs the cancel
 * callback, so one OK press runs both, in that order.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using zalroVex;
using Client.Utils;
using Client.Skin;
using Crosstales.FB;
public class ExportReportPathWin : MonoBehaviour {

	public Text pathText;
	public Button okButton;
    public Button selButton;
    public Button closeButton;
    public Image logoImage;
    public Sprite[] logoSprites;
    public Sprite[] logoSprites_Softball;

    /// <summary>
    /// Both return IEnumerator and are run with StartCoroutine on this component. StartCoroutine
    /// runs a callback up to its first yield straight away, so work done before a yield finishes
    /// before the window closes.
    /// </summary>
    PromptManager.OnMessageBoxButtonClick check;
    PromptManager.OnMessageBoxButtonClick cancel;
    string exportPath;

	// Use this for initialization
	void Start () {
		this.exportPath = PlayerPrefs.GetString ("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER");//获得当前选择路径
		
		if (string.IsNullOrEmpty (this.exportPath)) {
			this.exportPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Desktop);
		}
		
		this.pathText.text = this.exportPath; //显示当前目录
		
		this.okButton.onClick.AddListener (OnClick_OK);
		this.selButton.onClick.AddListener (OnClick_Selection);
		this.closeButton.onClick.AddListener (OnClick_Close);
        OnSkinChange();
	}
    
    void OnSkinChange()
    {
        var isbaseball = (PlayerPrefs.GetInt("SportMode", (int)SportMode.Baseball) == (int)SportMode.Baseball) ? true : false;
        if (isbaseball)
        {
            if (this.logoImage != null && logoSprites.Length > 0)
            {
                // Same 1-based skin index as the Excel window: skinType 1 picks element 0.
                this.logoImage.sprite = logoSprites[(int)ClientConfig.skinType - 1];
            }
        }
        else
        {
            if (this.logoImage != null && logoSprites_Softball.Length > 0)
            {
                this.logoImage.sprite = logoSprites_Softball[(int)ClientConfig.skinType - 1];
            }
        }
    }

    public void Init(PromptManager.OnMessageBoxButtonClick check, PromptManager.OnMessageBoxButtonClick cancel)
    {
        this.check = check;
        this.cancel = cancel;
    }

    void OnClick_OK(){
        if (check != null)
        {
            // check receives null rather than the chosen folder; the folder is only available
            // through the saved preference.
            StartCoroutine(check(null));
        }
        // Closing also runs cancel, so the caller's cancel handler must do no harm after a
        // successful OK.
        OnClick_Close ();
	}
	
	void OnClick_Close(){
        if (cancel != null)
        {
            StartCoroutine(cancel(null));
        }
        // Runs after cancel, whether reached from OK or from the close button.
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PC_ExportReportPathWin);
    }
	
	void OnClick_Selection()
	{
		OpenFolder ();
	}

    void OpenFolder()
    {
        var path = FileBrowser.OpenSingleFolder("Select Path", exportPath);
        if (!string.IsNullOrEmpty(path))
        {
            exportPath = path;
            PlayerPrefs.SetString("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER", exportPath);
            this.pathText.text = exportPath;
        }
    }

	void ChoosePath(){
        // This reads the same key as Start and OpenFolder, so a folder picked here is what Start
        // shows next time.
        string lastPath = PlayerPrefs.GetString ("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER");
		if (lastPath == string.Empty)
			lastPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Desktop);
		
		string path = lastPath;
		
		BELVEDOR.UI.OpenFileName openFileName = new BELVEDOR.UI.OpenFileName ();
        
		openFileName.structSize = Marshal.SizeOf (openFileName);
		openFileName.filter = "Folder\0..\0\0";
        
		openFileName.file = new string (new char[256]);
		openFileName.maxFile = openFileName.file.Length;
		openFileName.fileTitle = new string (new char[64]);
		openFileName.maxFileTitle = openFileName.fileTitle.Length;
		openFileName.initialDir = lastPath;
        
		openFileName.flags = 0x1000 | 0x00000800 | 0x00080000 | 0x00000008;
        
		openFileName.title = "Select the report export path";
		
		if (BELVEDOR.UI.LocalDialog.GetOpenFileName (openFileName)) {
			string filepath = "file:///" + openFileName.file;

			string[] strs = filepath.Split('\\');
			
			for (int i=0;i<strs.Length-1;i++){
				path +=strs[i];
				path+="\\" ;

			}
			Debug.Log ("path:"+path);
			if (path != string.Empty) {
                PlayerPrefs.SetString ("ZALROVEX_BASEBALL_REPORT_SAVE_FOLDER", path);
				this.pathText.text = path;
			}
		}
    }

    /// <summary>
    /// isopen=0文件没打开 =-1文件不存在 =1文件被打开
    /// </summary>
    /// <param name="fileFullName"></param>
    /// <returns></returns>
    static int FileIsOpen(string fileFullName)
	{
    
        if (!File.Exists(fileFullName))
            return -1;
        try
        {
            // Same probe as in the Excel window: any exception when opening for write gives 1.
            FileStream stream = File.Open(fileFullName, FileMode.Open, FileAccess.Write);
			stream.Close();
        }
        catch (Exception ex)
        {
			Debug.LogError (ex.Message);
            return 1;
        }
		return 0;
    }

}
