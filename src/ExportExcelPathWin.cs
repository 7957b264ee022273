/*
 * Lets the user pick a folder and export one swing or pitching record to an .xls file in it. Start
 * restores the saved folder, or the desktop if none is saved, shows it, wires the three buttons
 * and picks the logo sprite. Init must hand over the HitConfigData before OK is clicked, because
 * OnClick_OK builds the file name from it and passes both to ExportDataManager. OpenFolder updates
 * exportPath, the label and the saved preference together. The structs and imports at the top
 * describe the native Windows dialog calls for marshalling.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI.Pad;
using Client.Utils;
using Crosstales.FB;
using System.Runtime.InteropServices;

/// <summary>
/// Field order and types must match the native OPENFILENAME layout, since sequential layout
/// marshals fields in declaration order; inserting or reordering a field shifts every later one.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenDialogFile
{
    public int structSize = 0;
    public IntPtr dlgOwner = IntPtr.Zero;
    public IntPtr instance = IntPtr.Zero;
    public String filter = null;
    public String customFilter = null;
    public int maxCustFilter = 0;
    public int filterIndex = 0;
    public String file = null;
    public int maxFile = 0;
    public String fileTitle = null;
    public int maxFileTitle = 0;
    public String initialDir = null;
    public String title = null;
    public int flags = 0;
    public short fileOffset = 0;
    public short fileExtension = 0;
    public String defExt = null;
    public IntPtr custData = IntPtr.Zero;
    public IntPtr hook = IntPtr.Zero;
    public String templateName = null;
    public IntPtr reservedPtr = IntPtr.Zero;
    public int reservedInt = 0;
    public int flagsEx = 0;
}
public class DllOpenFileDialog
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenDialogFile ofn);
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetSaveFileName([In, Out] OpenDialogFile ofn);

    [DllImport("shell32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern IntPtr SHBrowseForFolder([In, Out] OpenDialogDir ofn);
    [DllImport("shell32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool SHGetPathFromIDList([In] IntPtr pidl, [In, Out] char[] fileName);
}
/// <summary>
/// Mirrors the native BROWSEINFO layout for SHBrowseForFolder, so the same ordering rule applies.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenDialogDir
{
    public IntPtr hwndOwner = IntPtr.Zero;
    public IntPtr pidlRoot = IntPtr.Zero;
    public String pszDisplayName = null;
    public String lpszTitle = null;
    public UInt32 ulFlags = 0;
    public IntPtr lpfn = IntPtr.Zero;
    [MarshalAs(UnmanagedType.LPTStr)]
    public String lParam = null;
    public int iImage = 0;
}

public class ExportExcelPathWin : MonoBehaviour {

	public Text pathText;
	public Button okButton;
    public Button selButton;
    public Button closeButton;
    public Image logoImage;
    public Sprite[] logoSprites;
    public Sprite[] logoSprites_Softball;
    HitConfigData hitdataconfig;

	string exportPath;

	// Use this for initialization
	void Start () {
        this.exportPath = PlayerPrefs.GetString("ZALROVEX_BASEBALL_EXCEL_SAVE_FOLDER");//获得当前选择路径

        if (string.IsNullOrEmpty(this.exportPath))
        {
            this.exportPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        }

        this.pathText.text = this.exportPath; //显示当前目录

        this.okButton.onClick.AddListener(OnClick_OK);
        this.selButton.onClick.AddListener(OnClick_Selection);
        this.closeButton.onClick.AddListener(OnClick_Close);
        OnSkinChange();
	}

    void OnSkinChange() {
        // A missing SportMode preference counts as baseball; any other stored value selects the
        // softball sprites.
        bool isbaseball = (PlayerPrefs.GetInt("SportMode", (int)SportMode.Baseball) == (int)SportMode.Baseball) ? true : false;
        if (isbaseball)
        {
            if (this.logoImage != null&&logoSprites.Length>0)
            {
                // skinType is used as a 1-based index: skin 1 takes element 0 and skin 2 takes
                // element 1, so the array needs at least skinType entries. The Length check only
                // rules out an empty array.
                this.logoImage.sprite = logoSprites[(int)ClientConfig.skinType - 1];
            }
        }
        else {

            if (this.logoImage != null && logoSprites_Softball.Length > 0)
            {
                this.logoImage.sprite = logoSprites_Softball[(int)ClientConfig.skinType - 1];
            }
               
        }
        
    }
    /// <summary>
    /// Must run before OK is clicked, because OnClick_OK reads hitdataconfig directly.
    /// </summary>
    public void Init(HitConfigData hitdataconfig) {
		this.hitdataconfig = hitdataconfig;
	}

	void OnClick_OK(){
        Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true, true);
        string username = hitdataconfig.userInfo.userBaseInfo.firstName + " "+ hitdataconfig.userInfo.userBaseInfo.lastName;
        // The sport label comes from the user type, not from SportMode: a Student user gets
        // Baseball and every other user type gets Softball.
        string sportMODEa = Base.It.ConfigData.userType == UserType.Student ? "Baseball" : "Softball";
		string opeType=string.Empty;
		  
		// Any other data type leaves opeType empty, which puts a doubled underscore in the file
		// name.
		if(MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType==OpenDataType.Swing|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
		{
			opeType="Swing";
		}
		else if(MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType==OpenDataType.Pitcher|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
		{
			opeType="Pitching";
		}
          // Example: folder C:/Out, a Student user, Swing data and the name First Last give
          // C:/Out/Baseball_Swing_First Last_<time>.xls. The time uses hyphens because Windows
          // does not allow colons in file names.
          string filename = FileHelper.FormatPath(string.Format("{0}/{1}_{2}_{3}_{4}.xls",exportPath,sportMODEa, opeType, username, hitdataconfig.time.ToString("yyyy-MM-dd HH-mm-ss")));
        
   
	    try
	    {
            // Only exceptions thrown synchronously by Export reach the catch below; other outcomes
            // arrive through the callback as a ResultCode.
            Singleton<ExportDataManager>.Instance.Export(filename, hitdataconfig, (code) =>
            {
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE);
                OnClick_Close();

                if (code == ExportDataManager.ResultCode.Success)
                {
                    Debug.LogError("导出完成");
                    Singleton<PromptManager>.Instance.ShowPrompt(5037);
                    // Runs after ShowPrompt(5037), fetches the one-button message box and appends
                    // the full file path to its text.
                    var messageBox = Singleton<ApplicationUI>.Instance.getWindowObject<IP_MessageBox1Button>(WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON);
                    messageBox.text.text = messageBox.text.text + "\n\n" + filename;
                }
                else if (code == ExportDataManager.ResultCode.Failed)
                {
                    // A Failed result is only logged; the user gets no prompt.
                    Debug.LogError("导出失败");
                }
                else if (code == ExportDataManager.ResultCode.IOSharingViolation)
                {
                    Debug.LogError("文件已打开，资源共享冲突，请关闭正打开的文件");
                    // The target file is locked by another program, so the export could not write
                    // it; prompt 5050 is shown.
                    Singleton<PromptManager>.Instance.ShowPrompt(5050);
                }
            });
        }
        catch (Exception ex)
        {
            // Closes the progress window when Export throws, so it does not stay on screen; the
            // exception is only logged generically.
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE);
            Debug.LogError("异常报错");
            
        }
	}

	void OnClick_Close()
    {
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PC_ExportExcelPathWin);


    }

	void OnClick_Selection()
	{
		OpenFolder ();
	}

    void OpenFolder(){
        // Opens the folder picker at the current folder. An empty or null result, such as a
        // cancelled dialog, leaves everything unchanged.
        var path = FileBrowser.OpenSingleFolder("Select Path", exportPath);
        if (!string.IsNullOrEmpty(path))
        {
            exportPath = path;
            // Saved under the key that Start reads, so the folder is kept across restarts.
            PlayerPrefs.SetString("ZALROVEX_BASEBALL_EXCEL_SAVE_FOLDER", exportPath);
            this.pathText.text = exportPath;
        }
    }

	void ChoosePath(){
		// Uses a different preference key from Start and OpenFolder, so a folder picked here does
		// not change exportPath or what Start shows.
		string lastPath = PlayerPrefs.GetString ("BELVEDOR_SAVE_FOLDER");
		if (lastPath == string.Empty)
			lastPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Desktop);
		
		string path = lastPath;
		
		BELVEDOR.UI.OpenFileName openFileName = new BELVEDOR.UI.OpenFileName ();
        
		openFileName.structSize = Marshal.SizeOf (openFileName);
		openFileName.filter = "文件夹\0..\0\0";
        
		openFileName.file = new string (new char[256]);
		openFileName.maxFile = openFileName.file.Length;
		openFileName.fileTitle = new string (new char[64]);
		openFileName.maxFileTitle = openFileName.fileTitle.Length;
		openFileName.initialDir = lastPath;
        
		openFileName.flags = 0x1000 | 0x00000800 | 0x00080000 | 0x00000008;
        
		openFileName.title = "选择PDF导出路径";
		
		if (BELVEDOR.UI.LocalDialog.GetOpenFileName (openFileName)) {
			string filepath = "file:///" + openFileName.file;

			string[] strs = filepath.Split('\\');
			
			for (int i=0;i<strs.Length-1;i++){
				path +=strs[i];
				path+="\\" ;

			}
			Debug.Log ("path:"+path);
			if (path != string.Empty) {
				PlayerPrefs.SetString ("BELVEDOR_SAVE_FOLDER", path);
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
    
        // FileMode.Open with write access does not create the file, so a missing file is checked
        // first and reported on its own.
        if (!File.Exists(fileFullName))
            return -1;
        try
        {
            // Any exception counts as open, including access denied, not only a lock held by
            // another process. The stream is closed at once, so the probe itself keeps no handle.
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
