/*
 * Holds a table of prompt rows keyed by message ID, filled either from a binary buffer or from a
 * JSON dictionary. In the binary path, CheckVersion reads the header and compares its embedded
 * check string with FILE_MD5_CODE. Initialize then rereads that header, skips the pair block and
 * reads each MT_Data_Prompt record in turn with ReadMemory. CreateJsonData runs both binary steps
 * and writes the table out through Serialize, which nests each row's own Serialize output, and
 * Deserialize rebuilds the rows from that same shape.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.MiniJson.Extension;

/// <summary>
/// One prompt row; the order of reads in ReadMemory must match the binary record layout exactly.
/// </summary>
public class MT_Data_Prompt : Json_BasicInfo
{
    int m_nMessageID;
    int m_nMessageInfo;
    bool m_bPrompt;
    bool m_bNotice;

    bool m_bNetPrompt;
    int m_nMessageBox;
    int m_nShowTime;
    int m_nButton1Text;
    int m_nButton2Text;
    int m_nButtonCheckText;

    public string version = ClientConfig.DataVersion;

    public MT_Data_Prompt() { }
    public MT_Data_Prompt(Dictionary<string, object> json, int vercode)
    {
        Deserialize(json, vercode);
    }

    /// <summary>
    /// ID and MessageID both return m_nMessageID; ID is the key the table uses for its dictionary
    /// and its duplicate check.
    /// </summary>
    public int ID
    {
        get { return this.m_nMessageID; }
    }
    public int MessageID
    {
        get { return this.m_nMessageID; }
    }
    public int MessageInfo {
        get { return this.m_nMessageInfo; }
    }
    public bool Prompt
    {
        get { return this.m_bPrompt; }
    }
    public bool Notice
    {
        get { return this.m_bNotice; }
    }
    public bool NetPrompt
    {
        get { return this.m_bNetPrompt; }
    }
    public int MessageBox
    {
        get { return this.m_nMessageBox; }
    }
    public int ShowTime
    {
        get { return this.m_nShowTime; }
    }
    public int Button1Text
    {
        get { return this.m_nButton1Text; }
    }
    public int Button2Text
    {
        get { return this.m_nButton2Text; }
    }
    public int ButtonCheckText
    {
        get { return this.m_nButtonCheckText; }
    }
    /// <summary>
    /// Reads one fixed-size record of seven Int32 values and three one-byte booleans, 31 bytes in
    /// all. Changing the order of these reads misaligns every later record in the stream.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
        m_nMessageID = reader.ReadInt32();
        m_nMessageInfo = reader.ReadInt32();
        m_bPrompt = reader.ReadBoolean();
        m_bNotice = reader.ReadBoolean();
        m_bNetPrompt = reader.ReadBoolean();
        m_nMessageBox = reader.ReadInt32();
        m_nShowTime = reader.ReadInt32();
        m_nButton1Text = reader.ReadInt32();
        m_nButton2Text = reader.ReadInt32();
        m_nButtonCheckText = reader.ReadInt32();
    }

    /// <summary>
    /// Writes each field under a key equal to its field name, plus the passed version code and this
    /// row's version string; Deserialize reads the same field keys back.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", version);
        json.SetInteger("m_nMessageID", m_nMessageID);
        json.SetInteger("m_nMessageInfo", m_nMessageInfo);
        json.SetBoolean("m_bPrompt", m_bPrompt);
        json.SetBoolean("m_bNotice", m_bNotice);
        json.SetBoolean("m_bNetPrompt", m_bNetPrompt);
        json.SetInteger("m_nMessageBox", m_nMessageBox);
        json.SetInteger("m_nShowTime", m_nShowTime);
        json.SetInteger("m_nButton1Text", m_nButton1Text);
        json.SetInteger("m_nButton2Text", m_nButton2Text);
        json.SetInteger("m_nButtonCheckText", m_nButtonCheckText);
        return json;
    }

    /// <summary>
    /// Restores the fields from the keys Serialize writes; DataVersionCode is not read here.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        version = json.GetString("version");
        m_nMessageID = json.GetInteger("m_nMessageID");
        m_nMessageInfo = json.GetInteger("m_nMessageInfo");
        m_bPrompt = json.GetBoolean("m_bPrompt");
        m_bNotice = json.GetBoolean("m_bNotice");
        m_bNetPrompt = json.GetBoolean("m_bNetPrompt");
        m_nMessageBox = json.GetInteger("m_nMessageBox");
        m_nShowTime = json.GetInteger("m_nShowTime");
        m_nButton1Text = json.GetInteger("m_nButton1Text");
        m_nButton2Text = json.GetInteger("m_nButton2Text");
        m_nButtonCheckText = json.GetInteger("m_nButtonCheckText");

    }

}

public class MT_Table_Prompt : Json_BasicInfo
{
    /// <summary>
    /// Expected check string. CheckVersion and Initialize throw if the value read from the data
    /// differs from it.
    /// </summary>
    private const string FILE_MD5_CODE = "257CDECDD5C801AE1169977DA66E7477";
    private string fileName = string.Empty;
    private Dictionary<int, MT_Data_Prompt> m_dataArray = new Dictionary<int, MT_Data_Prompt>();
    /// <summary>
    /// 0 selects the binary buffer path and 1 the JSON path; the constructor always overwrites this
    /// default.
    /// </summary>
    private int datatype = 1;
    /// <summary>
    /// Set by CheckVersion(0) from the binary header or by Deserialize from JSON, and written out
    /// again by Serialize.
    /// </summary>
    public string strMD5Code = string.Empty;

    public MT_Table_Prompt(string fileName, int type)
    {
        this.fileName = fileName;
        this.datatype = type;
    }

    public void CheckVersion()
    {
        this.CheckVersion(this.datatype);
    }

    /// <summary>
    /// The binary header is a record count, a pair count and then the check string. Only the check
    /// string is used here, and it is kept in strMD5Code.
    /// </summary>
    public void CheckVersion(int type)
    {
        if (type == 0)
        {
            byte[] buffer = Client.TableConversion.ConversionCommon.GetNormalBuffer(this.fileName);
            MemoryStream ms = new MemoryStream(buffer);
            BinaryReader br = new BinaryReader(ms);
            int num = br.ReadInt32();
            int num2 = br.ReadInt32();
            this.strMD5Code = Client.TableConversion.ConversionCommon.ReadString(br);

            if (this.strMD5Code != FILE_MD5_CODE)
            {
                throw new Exception("文件" + this.fileName + "版本验证失败");
            }
        }
        else if (type == 1)
        {
            // The comparison below can pass only if this call has set strMD5Code, which this
            // class's Deserialize does from the "strMD5Code" key.
            CommonVariable.ReadJsonData(fileName, this);

            if (this.strMD5Code != FILE_MD5_CODE)
            {
                throw new Exception("文件" + this.fileName + "版本验证失败");
            }
        }
    }
    public void Initialize()
    {
        this.Initialize(this.datatype);
    }

    /// <summary>
    /// With type 0, clears the dictionary and refills it from the binary buffer after checking the
    /// header again.
    /// </summary>
    public void Initialize(int type)
    {
        if (type == 0)
        {
            // Cleared first so that a repeated load does not trip the duplicate check on IDs left
            // from the earlier load.
            this.m_dataArray.Clear();
            byte[] buffer = Client.TableConversion.ConversionCommon.GetNormalBuffer(this.fileName);
            MemoryStream ms = new MemoryStream(buffer);
            BinaryReader br = new BinaryReader(ms);
            int num = br.ReadInt32();
            int num2 = br.ReadInt32();
            string str = Client.TableConversion.ConversionCommon.ReadString(br);
            if (str != FILE_MD5_CODE)
            {
                throw new Exception("文件" + this.fileName + "版本验证失败");
            }
            // The header is followed by num2 pairs of Int32 values; reading them moves the stream
            // to the first record. For example, num2 = 2 consumes four Int32 values, which is 16
            // bytes.
            int[] numArray = new int[num2];
            int[] numArray2 = new int[num2];
            for (int i = 0; i < num2; i++)
            {
                numArray[i] = br.ReadInt32();
                numArray2[i] = br.ReadInt32();
            }

            for (int j = 0; j < num; j++)
            {
                MT_Data_Prompt item = new MT_Data_Prompt();
                item.ReadMemory(br);
                // A repeated ID aborts the load with an exception naming the file and the ID; rows
                // added before it stay in the dictionary.
                if (this.Contains(item.ID))
                {
                    throw new Exception("文件" + this.fileName + "有重复项 ID : " + item.ID);
                }
                this.m_dataArray.Add(item.ID, item);
            }
        }
        else if (type == 1)
        {
        }
    }

    public bool Contains(int ID)
    {
        return this.m_dataArray.ContainsKey(ID);
    }

    /// <summary>
    /// Returns null for an unknown ID rather than throwing.
    /// </summary>
    public MT_Data_Prompt GetElement(int ID)
    {
        if (this.m_dataArray.ContainsKey(ID))
        {
            return this.m_dataArray[ID];
        }
        return null;
    }
    public int Count()
    {
        return this.m_dataArray.Count;
    }
    /// <summary>
    /// Returns the dictionary itself, so changes made by the caller change the table.
    /// </summary>
    public Dictionary<int, MT_Data_Prompt> Datas()
    {
        return this.m_dataArray;
    }
    /// <summary>
    /// The output holds DataVersionCode and version, both set from vercode, then strMD5Code, then
    /// m_dataArray as a list of per-row dictionaries in the dictionary's enumeration order.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", this.strMD5Code);
        var vArr = new List<MT_Data_Prompt>(this.m_dataArray.Values);
        var dicArr = vArr.Select(f => f.Serialize(vercode)).ToList();
        json.Set("m_dataArray", dicArr);
        return json;
    }

    /// <summary>
    /// All rows are built with ToList before Clear, so a row that fails to construct leaves the old
    /// rows in place. Dictionary.Add then throws ArgumentException on a repeated ID.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {

        this.strMD5Code = json.GetString("strMD5Code");
        var datajson = json.Get<List<object>>("m_dataArray");
        var dataArr = datajson.Select(f => new MT_Data_Prompt(f as Dictionary<string, object>, vercode)).ToList();
        this.m_dataArray.Clear();

        foreach (var item in dataArr)
        {
            m_dataArray.Add(item.ID, item);
        }
    }

    /// <summary>
    /// CheckVersion(0) has to run first because Initialize(0) checks the header into a local and
    /// never sets strMD5Code, which Serialize writes out. The result goes to
    /// tableJsonDataPath/fileName.txt.
    /// </summary>
    public void CreateJsonData()
    {
        this.CheckVersion(0);
        this.Initialize(0);
        Dictionary<string, object> data = this.Serialize(ClientConfig.DataVersionCode);
        string filePath = Client.TableConversion.ConversionCommon.tableJsonDataPath + "/" + this.fileName + ".txt";
        FileHelper.WriteJsonToFile(filePath, data);
    }

}
