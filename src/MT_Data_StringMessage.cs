/*
 * Loads a table of string messages, each an ID with Simplified Chinese and English text, from a
 * binary buffer or from JSON, and converts between the two forms. MT_Table_StringMessage owns a
 * dictionary of MT_Data_StringMessage rows keyed by ID. In binary mode Initialize reads a header,
 * checks it against a fixed code, and then has each row read its own fields with ReadMemory. Both
 * classes derive from Json_BasicInfo and convert to and from string-keyed dictionaries through
 * Serialize and Deserialize, with the table nesting a list of row dictionaries under
 * "m_dataArray". CreateJsonData chains the binary check, the binary load and Serialize, then
 * writes the result to a JSON text file.
 */
using zalroVex.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.MiniJson.Extension;
using System.IO;
using Client.TableConversion;
using System.Linq;

public class MT_Data_StringMessage : Json_BasicInfo
{
    /// <summary>
    /// Both ID and StringID return this value, and the table uses it as the dictionary key, so it
    /// must be unique within one file.
    /// </summary>
    private int m_nStringID;
	private string m_sMessage_ChineseSimplified;
	private string m_sMessage_English;

	/// <summary>
	/// Starts as the configured data version; Deserialize overwrites it with the stored "version"
	/// entry, and Serialize writes it back out.
	/// </summary>
	public string version = Client.Utils.ClientConfig.DataVersion;

    public MT_Data_StringMessage()
    {
    }

    /// <summary>
    /// Builds a row directly from one JSON object; the table's Deserialize calls this for each
    /// element of its list.
    /// </summary>
    public MT_Data_StringMessage(Dictionary<string,object> json, int vercode)  :base()
    {
        Deserialize(json, vercode);
    }



    public int ID
	{
		get
		{
			return this.m_nStringID;
		}
	}

	public int StringID
	{
		get
		{
			return this.m_nStringID;
		}
	}

	public string Message_ChineseSimplified
	{
		get
		{
			return this.m_sMessage_ChineseSimplified;
		}
	}

	public string Message_English
	{
		get
		{
			return this.m_sMessage_English;
		}
	}


    /// <summary>
    /// Reads in a fixed order: an Int32 ID, then the Chinese text, then the English text, each
    /// string through ConversionCommon.ReadString. The order must match the binary file, because
    /// any shift misreads every row after it.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
		this.m_nStringID = reader.ReadInt32();
		this.m_sMessage_ChineseSimplified = ConversionCommon.ReadString(reader);
		this.m_sMessage_English = ConversionCommon.ReadString(reader);

    }
    /// <summary>
    /// Writes DataVersionCode and version alongside the three fields, keyed by the field names;
    /// Deserialize reads back the same keys except DataVersionCode.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JsonHelper.SetInteger(dic, "DataVersionCode", vercode);

        JsonHelper.Set(dic, "version", version);

		JsonHelper.SetInteger(dic, "m_nStringID",  this.m_nStringID);
		JsonHelper.SetString(dic, "m_sMessage_ChineseSimplified",  this.m_sMessage_ChineseSimplified);
		JsonHelper.SetString(dic, "m_sMessage_English",  this.m_sMessage_English);

        return dic;
    }

	public override void Deserialize(Dictionary<string,object> json, int vercode)
    {
        version = JsonHelper.GetString(json, "version");

		this.m_nStringID = JsonHelper.GetInteger(json, "m_nStringID");
		this.m_sMessage_ChineseSimplified = JsonHelper.GetString(json, "m_sMessage_ChineseSimplified");
		this.m_sMessage_English = JsonHelper.GetString(json, "m_sMessage_English");

    }

}


public class MT_Table_StringMessage : Json_BasicInfo
{
    /// <summary>
    /// Expected value of the code stored in the file header; CheckVersion and Initialize throw when
    /// the stored code differs.
    /// </summary>
    const string FILE_MD5_CODE = "B18A870E745F87213894752CB1C35A07";
    private string fileName = string.Empty;
	/// <summary>
	/// Rows keyed by their ID; Initialize(0) and Deserialize clear it before refilling.
	/// </summary>
	private Dictionary<int, MT_Data_StringMessage> m_dataArray = new Dictionary<int, MT_Data_StringMessage>();

    /// <summary>
    /// Chooses the source for the parameterless CheckVersion and Initialize: 0 reads the binary
    /// buffer, 1 goes through JSON.
    /// </summary>
    private int datatype = 1;//0=bin,1=json

    /// <summary>
    /// Holds the code read by CheckVersion or Deserialize; Serialize writes it out.
    /// </summary>
    public string strMD5Code = string.Empty;

    public MT_Table_StringMessage(string fileName, int type)
    {
        this.fileName = fileName;
        datatype = type;
    }

    public void CheckVersion()
    {
        CheckVersion(datatype);
    }


    /// <summary>
    /// Binary path: skips the two leading Int32 counts and reads only the code string after them.
    /// JSON path: passes this table to CommonVariable.ReadJsonData and then compares strMD5Code,
    /// which this class's Deserialize sets from the "strMD5Code" key. Any other type returns
    /// without checking.
    /// </summary>
    public void CheckVersion(int type)
    {
        if (type == 0)
        {
            byte[] buffer = ConversionCommon.GetNormalBuffer(fileName);
            MemoryStream ms = new MemoryStream(buffer);
            BinaryReader reader = new BinaryReader(ms);

            reader.ReadInt32();

            reader.ReadInt32();

            strMD5Code = ConversionCommon.ReadString(reader);
            if (strMD5Code != FILE_MD5_CODE)
            {
                throw new Exception("文件" + fileName + "版本验证失败");
            }
        }
        else if (type == 1)
        {
            CommonVariable.ReadJsonData(fileName, this);
            if (strMD5Code != FILE_MD5_CODE)
            {
                throw new Exception("文件" + fileName + "版本验证失败");
            }
        }
    }


    public void Initialize()
    {
        Initialize(datatype);
    }

    /// <summary>
    /// Binary layout: Int32 row count, Int32 index count, the code string, index-count pairs of
    /// Int32, then row-count rows. For example, with 2 rows and 3 pairs the reader consumes 8 bytes
    /// of counts, the code string, 24 bytes of pairs, and then two rows.
    /// </summary>
    public void Initialize(int type)
    {
        if (type == 0)
        {
            m_dataArray.Clear();
            byte[] buffer = ConversionCommon.GetNormalBuffer(fileName);
            MemoryStream ms = new MemoryStream(buffer);
            BinaryReader reader = new BinaryReader(ms);

            int dataCount = reader.ReadInt32();
            int indexCount = reader.ReadInt32();

            string strMd5Code = ConversionCommon.ReadString(reader);

            if (strMd5Code != FILE_MD5_CODE)
            {
                throw new Exception("文件" + fileName + "版本验证失败");
            }

            int[] indexKeys = new int[indexCount];
            int[] indexValues = new int[indexCount];

			// The pairs must be consumed so that the reader lands on the first row.
			for (int i = 0; i < indexCount; i++)
			{
				indexKeys[i] = reader.ReadInt32();
				indexValues[i] = reader.ReadInt32();
			}

            for (int i = 0; i < dataCount; i++)
            {
				MT_Data_StringMessage data = new MT_Data_StringMessage();
                data.ReadMemory(reader);

            	// A repeated ID aborts the load with an exception; rows read before it remain in
            	// the dictionary.
            	if (Contains(data.ID))
            	{
					throw new Exception("文件" + fileName +"有重复项 ID : " + data.ID);
            	}

                m_dataArray.Add(data.ID, data);
            }

        }
        else if (type == 1)
        {

        }

    }

	public bool Contains(int ID)
	{
		return m_dataArray.ContainsKey(ID);
	}

	/// <summary>
	/// Returns null for an unknown ID instead of throwing, so callers must check the result.
	/// </summary>
	public MT_Data_StringMessage GetElement(int ID)
	{
		if ( m_dataArray.ContainsKey (ID) )
		{
			return m_dataArray[ID];
		}

		return null;
	}

	public int Count()
	{
		return m_dataArray.Count;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy; changes made through it alter the table.
	/// </summary>
	public Dictionary<int, MT_Data_StringMessage> Datas()
	{
		return m_dataArray;
	}


    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JsonHelper.SetInteger(dic, "DataVersionCode", vercode);

        JsonHelper.Set(dic, "version", vercode);

        JsonHelper.SetString(dic, "strMD5Code", strMD5Code );

		// Rows are written in the dictionary's enumeration order.
		List<MT_Data_StringMessage> aa = new List<MT_Data_StringMessage>(this.m_dataArray.Values);
        var list = aa.Select(f => f.Serialize(vercode)).ToList();
        JsonHelper.Set(dic, "m_dataArray", list);
        return dic;
    }

    /// <summary>
    /// Builds every row first (ToList forces it) and only then clears and refills, so a row that
    /// fails to build leaves the old contents in place. A duplicate ID makes Dictionary.Add throw
    /// partway through the refill.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = JsonHelper.GetString(json, "strMD5Code");
        var list = JsonHelper.Get<List<object>>(json, "m_dataArray");
        List<MT_Data_StringMessage> aa = list.Select(f => new MT_Data_StringMessage(f as Dictionary<string, object>, vercode)).ToList();
        m_dataArray.Clear();
        foreach (var a in aa)
        {
            m_dataArray.Add(a.ID, a);
        }
    }

    /// <summary>
    ///  方法是先以bin格式加载文件，然后在转化为Json后保存到文件。
    /// </summary>
    public void CreateJsonData()
    {
        // CheckVersion(0) stores the file's code in strMD5Code, which Serialize writes out;
        // Initialize(0) on its own keeps the code only in a local.
        CheckVersion(0);
        Initialize(0);

        Dictionary<string, object> json = Serialize(Client.Utils.ClientConfig.DataVersionCode);

        // The output path is tableJsonDataPath, a slash, the table's file name, and ".txt".
        string file = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";

        Client.Utils.FileHelper.WriteJsonToFile(file, json);
    }
}
