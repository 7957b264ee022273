/*
 * Holds a table of skin colour rows keyed by index, each with a name and two integer values.
 * Loading and validation follow the same pattern as the other tables: CheckVersion compares the
 * stored check string with FILE_MD5_CODE, and Initialize(0) reads the binary header and then one
 * record per row. CreateJsonData runs both binary steps, serializes the result and writes it to a
 * JSON text file that Deserialize can later read back into rows.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.MiniJson.Extension;

/// <summary>
/// One colour row: index, name, and the Normal and Sunshine values.
/// </summary>
public class MT_Data_SkinColor : Json_BasicInfo
{
    int m_nIndex;
    string m_sName;
    int m_nValue_Normal;
    int m_nValue_Sunshine;

    public string version = ClientConfig.DataVersion;

    public MT_Data_SkinColor() { }
    public MT_Data_SkinColor(Dictionary<string, object> json, int vercode)
    {
        Deserialize(json, vercode);
    }

    /// <summary>
    /// ID and Index both return m_nIndex, and the table keys rows by it.
    /// </summary>
    public int ID
    {
        get { return this.m_nIndex; }
    }
    public int Index
    {
        get { return this.m_nIndex; }
    }
    public string Name
    {
        get { return this.m_sName; }
    }

    public int Value_Normal
    {
        get { return this.m_nValue_Normal; }
    }
    public int Value_Sunshine
    {
        get { return this.m_nValue_Sunshine; }
    }

    /// <summary>
    /// Record layout: Int32 index, name string, then the Normal and Sunshine Int32 values, in this
    /// order.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
        this.m_nIndex = reader.ReadInt32();
        this.m_sName = Client.TableConversion.ConversionCommon.ReadString(reader);
        this.m_nValue_Normal = reader.ReadInt32();
        this.m_nValue_Sunshine = reader.ReadInt32();
    }

    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", version);
        json.SetInteger("m_nIndex", m_nIndex);
        json.SetString("m_sName", m_sName);
        json.SetInteger("m_nValue_Normal", m_nValue_Normal);
        json.SetInteger("m_nValue_Sunshine", m_nValue_Sunshine);

        return json;
    }

    /// <summary>
    /// Restores the fields from the same keys Serialize writes.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        version = json.GetString("version");
        m_nIndex = json.GetInteger("m_nIndex");
        m_sName = json.GetString("m_sName");
        m_nValue_Normal = json.GetInteger("m_nValue_Normal");
        m_nValue_Sunshine = json.GetInteger("m_nValue_Sunshine");
    }

}

public class MT_Table_SkinColor : Json_BasicInfo
{
    /// <summary>
    /// Expected check string for this table's data.
    /// </summary>
    private const string FILE_MD5_CODE = "4A84504F80084B48B440B4F41E5D4888";
    private string fileName = string.Empty;
    private Dictionary<int, MT_Data_SkinColor> m_dataArray = new Dictionary<int, MT_Data_SkinColor>();
    private int datatype = 1;
    /// <summary>
    /// Filled by CheckVersion(0) or by Deserialize, and written out by Serialize.
    /// </summary>
    public string strMD5Code = string.Empty;

    public MT_Table_SkinColor(string fileName, int type)
    {
        this.fileName = fileName;
        this.datatype = type;
    }

    public void CheckVersion()
    {
        this.CheckVersion(this.datatype);
    }

    /// <summary>
    /// Binary mode reads only the header up to the check string and stores that string in
    /// strMD5Code.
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
            // The comparison below passes only if this call has set strMD5Code.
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
    /// With type 0, clears the rows and reloads them from the binary buffer.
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
            // The num2 pairs of Int32 values after the header are read only to advance the stream
            // to the first record.
            int[] numArray = new int[num2];
            int[] numArray2 = new int[num2];
            for (int i = 0; i < num2; i++)
            {
                numArray[i] = br.ReadInt32();
                numArray2[i] = br.ReadInt32();
            }

            for (int j = 0; j < num; j++)
            {
                MT_Data_SkinColor item = new MT_Data_SkinColor();
                item.ReadMemory(br);
                // Duplicate indexes throw, and rows read before the duplicate stay loaded.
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
    /// Returns null when the index is absent.
    /// </summary>
    public MT_Data_SkinColor GetElement(int ID)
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
    public Dictionary<int, MT_Data_SkinColor> Datas()
    {
        return this.m_dataArray;
    }
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", this.strMD5Code);
        var vArr = new List<MT_Data_SkinColor>(this.m_dataArray.Values);
        var dicArr = vArr.Select(f => f.Serialize(vercode)).ToList();
        json.Set("m_dataArray", dicArr);
        return json;
    }

    /// <summary>
    /// Rows are built before Clear, so a failed construction keeps the old contents.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {

        this.strMD5Code = json.GetString("strMD5Code");
        var datajson = json.Get<List<object>>("m_dataArray");
        var dataArr = datajson.Select(f => new MT_Data_SkinColor(f as Dictionary<string, object>, vercode)).ToList();
        this.m_dataArray.Clear();

        foreach (var item in dataArr)
        {
            m_dataArray.Add(item.ID, item);
        }
    }

    /// <summary>
    /// CheckVersion(0) sets strMD5Code for Serialize to write. Initialize(0) then loads the rows,
    /// and the JSON is written to tableJsonDataPath/fileName.txt.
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
