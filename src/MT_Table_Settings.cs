/*
 * Holds a table of settings rows keyed by index, loaded either from a binary buffer or from JSON.
 * CheckVersion validates the check string embedded in the binary header or in the JSON data
 * against FILE_MD5_CODE. Initialize(0) reads the header again, skips the pair block, then reads
 * each MT_Data_Settings record, where every record holds scalar fields followed by four
 * count-prefixed lists. CreateJsonData chains the binary check, the load and Serialize, and writes
 * a JSON text file that Deserialize can later turn back into rows.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.MiniJson.Extension;

/// <summary>
/// One settings row. Its four lists start empty and not null, so ReadMemory can append to them
/// directly.
/// </summary>
public class MT_Data_Settings : Json_BasicInfo
{
    int m_nIndex;
    string m_stitle;
    int m_nIsShow;
    int m_nUIType;
    List<int> m_arraySettingNumId = new List<int>();
    List<string> m_arrayConent = new List<string>();
    List<string> m_arrayConent_CH = new List<string>();
    List<string> m_arrayConent_JP = new List<string>();

    public string version = ClientConfig.DataVersion;

    public MT_Data_Settings() { }
    public MT_Data_Settings(Dictionary<string, object> json, int vercode)
    {
        Deserialize(json, vercode);
    }

    /// <summary>
    /// ID and Index both return m_nIndex; ID is the key used by the table.
    /// </summary>
    public int ID
    {
        get { return this.m_nIndex; }
    }
    public int Index
    {
        get { return this.m_nIndex; }
    }
    public string title
    {
        get { return this.m_stitle; }
    }

    public int IsShow
    {
        get { return this.m_nIsShow; }
    }
    public int UIType
    {
        get { return this.m_nUIType; }
    }
    public List<int> SettingNumId
    {
        get { return this.m_arraySettingNumId; }
    }
    public List<string> Conent
    {
        get { return this.m_arrayConent; }
    }
    public List<string> Conent_CH
    {
        get { return this.m_arrayConent_CH; }
    }
    public List<string> Conent_JP
    {
        get { return this.m_arrayConent_JP; }
    }

    

    /// <summary>
    /// Record layout: Int32 index, title string, two Int32 values, then four lists, each as an
    /// Int32 count followed by that many items. For example, a count of 2 for SettingNumId reads
    /// two Int32 values, and a count of 0 reads nothing and leaves the list empty.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
        this.m_nIndex = reader.ReadInt32();
        this.m_stitle = Client.TableConversion.ConversionCommon.ReadString(reader);
        this.m_nIsShow = reader.ReadInt32();
        this.m_nUIType = reader.ReadInt32();
        // num is reused for each list count in turn, and each count is read only after the
        // previous list is fully consumed.
        int num = reader.ReadInt32();
        for (int i = 0; i < num; i++)
        {
            // Adds to the existing list, so calling ReadMemory twice on one instance would double
            // its entries; Initialize always passes a fresh instance.
            this.m_arraySettingNumId.Add(reader.ReadInt32());
        }
        num = reader.ReadInt32();
        for (int j = 0; j < num; j++)
        {
            this.m_arrayConent.Add(Client.TableConversion.ConversionCommon.ReadString(reader));
        }
        num = reader.ReadInt32();
        for (int k = 0; k < num; k++)
        {
            this.m_arrayConent_CH.Add(Client.TableConversion.ConversionCommon.ReadString(reader));
        }
        num = reader.ReadInt32();
        for (int l = 0; l < num; l++)
        {
            this.m_arrayConent_JP.Add(Client.TableConversion.ConversionCommon.ReadString(reader));
        }
    }

    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", version);
        json.SetInteger("m_nIndex", m_nIndex);
        json.SetString("m_stitle", m_stitle);
        json.SetInteger("m_nIsShow", m_nIsShow);
        json.SetInteger("m_nUIType", m_nUIType);
        json.SetIntegerList("m_arraySettingNumId", m_arraySettingNumId);
        json.SetStringList("m_arrayConent", m_arrayConent);
        json.SetStringList("m_arrayConent_CH", m_arrayConent_CH);
        json.SetStringList("m_arrayConent_JP", m_arrayConent_JP);

        return json;
    }

    /// <summary>
    /// Replaces each list with the one read from JSON instead of appending to it, unlike
    /// ReadMemory.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        version = json.GetString("version");
        m_nIndex = json.GetInteger("m_nIndex");
        m_stitle = json.GetString("m_stitle");
        m_nIsShow = json.GetInteger("m_nIsShow");
        m_nUIType = json.GetInteger("m_nUIType");
        m_arraySettingNumId = json.GetIntegerList("m_arraySettingNumId");
        m_arrayConent = json.GetStringList("m_arrayConent");
        m_arrayConent_CH = json.GetStringList("m_arrayConent_CH");
        m_arrayConent_JP = json.GetStringList("m_arrayConent_JP");
    }
}

public class MT_Table_Settings : Json_BasicInfo
{
    /// <summary>
    /// Expected check string, compared against the value in the binary header or in the JSON data.
    /// </summary>
    private const string FILE_MD5_CODE = "1C1928D16653BD98783CFF3ABD6F7CB7";
    private string fileName = string.Empty;
    private Dictionary<int, MT_Data_Settings> m_dataArray = new Dictionary<int, MT_Data_Settings>();
    /// <summary>
    /// 0 means the binary path and 1 the JSON path; the constructor always sets this.
    /// </summary>
    private int datatype = 1;
    public string strMD5Code = string.Empty;

    public MT_Table_Settings(string fileName, int type)
    {
        this.fileName = fileName;
        this.datatype = type;
    }

    public void CheckVersion()
    {
        this.CheckVersion(this.datatype);
    }

    /// <summary>
    /// In binary mode only the header is read: record count, pair count and the check string, which
    /// is stored in strMD5Code.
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
            // Passes this table to CommonVariable.ReadJsonData; the check that follows depends on
            // strMD5Code having been set through this class's Deserialize.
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
    /// With type 0, rebuilds the dictionary from the binary buffer, repeating the header check done
    /// in CheckVersion.
    /// </summary>
    public void Initialize(int type)
    {
        if (type == 0)
        {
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
            // Skips num2 pairs of Int32 values between the header and the records; for example,
            // num2 = 3 consumes six Int32 values.
            int[] numArray = new int[num2];
            int[] numArray2 = new int[num2];
            for (int i = 0; i < num2; i++)
            {
                numArray[i] = br.ReadInt32();
                numArray2[i] = br.ReadInt32();
            }

            for (int j = 0; j < num; j++)
            {
                MT_Data_Settings item = new MT_Data_Settings();
                item.ReadMemory(br);
                // Duplicate indexes abort the load with an exception that names the file and the
                // ID.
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

    public MT_Data_Settings GetElement(int ID)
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
    /// Hands out the live dictionary, not a copy.
    /// </summary>
    public Dictionary<int, MT_Data_Settings> Datas()
    {
        return this.m_dataArray;
    }
    /// <summary>
    /// Writes each row through its own Serialize under m_dataArray, together with strMD5Code and
    /// the version code.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", this.strMD5Code);
        var vArr = new List<MT_Data_Settings>(this.m_dataArray.Values);
        var dicArr = vArr.Select(f => f.Serialize(vercode)).ToList();
        json.Set("m_dataArray", dicArr);
        return json;
    }

    /// <summary>
    /// Builds every row before clearing, so a construction failure keeps the previous rows. A
    /// repeated ID then throws from Dictionary.Add.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {

        this.strMD5Code = json.GetString("strMD5Code");
        var datajson = json.Get<List<object>>("m_dataArray");
        var dataArr = datajson.Select(f => new MT_Data_Settings(f as Dictionary<string, object>, vercode)).ToList();
        this.m_dataArray.Clear();

        foreach (var item in dataArr)
        {
            m_dataArray.Add(item.ID, item);
        }
    }

    /// <summary>
    /// The order matters: CheckVersion(0) stores strMD5Code so that Serialize writes it, and
    /// Initialize(0) fills the rows.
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
