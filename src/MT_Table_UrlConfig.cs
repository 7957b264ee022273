/*
 * Loads the service URL table from either a binary buffer or JSON, checks that its recorded hash
 * string equals the compiled-in one, and keeps the rows in a dictionary keyed by row index. A
 * caller runs CheckVersion, which only compares the hash, and then Initialize, which reads rows
 * into m_dataArray in the binary form. In the JSON form the rows arrive through Deserialize
 * instead. Each MT_Data_UrlConfig reads its own row from the shared BinaryReader, so the row
 * layout and the table header must stay in step.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.MiniJson.Extension;

/// <summary>
/// One row of the service URL table: a path relative to the base URL and the type code that
/// DataManager.SetUrlConfig maps to a UrlConfig field (row 1 holds the base URL itself).
/// </summary>
public class MT_Data_UrlConfig : Json_BasicInfo
{
    int m_nIndex;
    string m_sUrl;
    int m_nType;

    /// <summary>
    /// Starts as the current ClientConfig.DataVersion and is replaced by whatever Deserialize
    /// reads.
    /// </summary>
    public string version = ClientConfig.DataVersion;

    public MT_Data_UrlConfig() { }
    public MT_Data_UrlConfig(Dictionary<string, object> json, int vercode)
    {
        Deserialize(json, vercode);
    }

    public int ID
    {
        get { return this.m_nIndex; }
    }
    public string Url
    {
        get { return this.m_sUrl; }
    }
    public int Type
    {
        get { return this.m_nType; }
    }

    /// <summary>
    /// Binary row layout: Int32 index, NUL-terminated URL, Int32 type.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
        m_nIndex = reader.ReadInt32();
        m_sUrl = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_nType = reader.ReadInt32();
    }

    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        // DataVersionCode is written, but Deserialize neither reads it nor uses vercode.
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", version);
        json.SetInteger("m_nIndex", m_nIndex);
        json.SetString("m_sUrl", m_sUrl);
        json.SetInteger("m_nType", m_nType);
        return json;
    }

    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        version = json.GetString("version");
        m_nIndex = json.GetInteger("m_nIndex");
        m_sUrl = json.GetString("m_sUrl");
        m_nType = json.GetInteger("m_nType");
    }
}

/// <summary>
/// URL rows keyed by index. Type 0 reads the binary file and type 1 the exported JSON, as the
/// other tables do.
/// </summary>
public class MT_Table_UrlConfig : Json_BasicInfo
{
    private const string FILE_MD5_CODE = "FA0A6B54AE421FCEEEE2357BFFB049A6";
    private string fileName = string.Empty;
    private Dictionary<int, MT_Data_UrlConfig> m_dataArray = new Dictionary<int, MT_Data_UrlConfig>();
    private int datatype = 1;
    public string strMD5Code = string.Empty;

    public MT_Table_UrlConfig(string fileName, int type)
    {
        this.fileName = fileName;
        this.datatype = type;
    }

    public void CheckVersion()
    {
        this.CheckVersion(this.datatype);
    }

    public void CheckVersion(int type)
    {
        if (type == 0)
        {
            // Reads only the header: the row count and column count are skipped so the reader sits
            // on the hash string.
            BinaryReader br = new BinaryReader(new MemoryStream(Client.TableConversion.ConversionCommon.GetNormalBuffer(this.fileName)));
            br.ReadInt32();
            br.ReadInt32();
            this.strMD5Code = Client.TableConversion.ConversionCommon.ReadString(br);
        }
        else if (type == 1)
        {
            CommonVariable.ReadJsonData(fileName, this);
        }
        // A type other than 0 or 1 reads nothing, so the check compares whatever strMD5Code
        // already holds.
        if (this.strMD5Code != FILE_MD5_CODE)
        {
            throw new Exception("文件" + this.fileName + "版本验证失败");
        }
    }

    public void Initialize()
    {
        this.Initialize(this.datatype);
    }

    public void Initialize(int type)
    {
        if (type == 0)
        {
            // The table is cleared before the hash check, so a failed check leaves it empty and a
            // duplicate ID leaves only the rows read so far.
            this.m_dataArray.Clear();
            BinaryReader br = new BinaryReader(new MemoryStream(Client.TableConversion.ConversionCommon.GetNormalBuffer(this.fileName)));
            // The header order is row count, then column count, then hash; for example, num 3 and
            // num2 2 skip four Int32 values and then read three rows.
            int num = br.ReadInt32();
            int num2 = br.ReadInt32();
            if (Client.TableConversion.ConversionCommon.ReadString(br) != FILE_MD5_CODE)
            {
                throw new Exception("文件" + this.fileName + "版本验证失败");
            }
            // Column descriptors (two Int32 each) are skipped.
            for (int i = 0; i < num2; i++)
            {
                br.ReadInt32();
                br.ReadInt32();
            }
            for (int j = 0; j < num; j++)
            {
                MT_Data_UrlConfig item = new MT_Data_UrlConfig();
                item.ReadMemory(br);
                // IDs must be unique; the first repeat stops loading with an exception naming the
                // file and the ID.
                if (this.Contains(item.ID))
                {
                    throw new Exception("文件" + this.fileName + "有重复项 ID : " + item.ID);
                }
                this.m_dataArray.Add(item.ID, item);
            }
        }
    }

    public bool Contains(int ID)
    {
        return this.m_dataArray.ContainsKey(ID);
    }

    public MT_Data_UrlConfig GetElement(int ID)
    {
        MT_Data_UrlConfig item;
        // Returns null for an absent ID.
        return this.m_dataArray.TryGetValue(ID, out item) ? item : null;
    }

    public int Count()
    {
        return this.m_dataArray.Count;
    }

    public Dictionary<int, MT_Data_UrlConfig> Datas()
    {
        // Returns the live dictionary, so changes a caller makes to it change the table.
        return this.m_dataArray;
    }

    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", this.strMD5Code);
        // Rows go out as a list in dictionary order; each row carries its own index.
        json.Set("m_dataArray", this.m_dataArray.Values.Select(f => f.Serialize(vercode)).ToList());
        return json;
    }

    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        this.strMD5Code = json.GetString("strMD5Code");
        // The whole list is built before the table is cleared, so a row that fails to convert
        // leaves the old rows in place; a repeated ID, however, fails in Add after the clear.
        var dataArr = json.Get<List<object>>("m_dataArray").Select(f => new MT_Data_UrlConfig(f as Dictionary<string, object>, vercode)).ToList();
        this.m_dataArray.Clear();
        foreach (var item in dataArr)
        {
            m_dataArray.Add(item.ID, item);
        }
    }
}
