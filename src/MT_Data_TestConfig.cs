/*
 * Loads a table of test configuration rows, each holding an index, a type, an image string, an
 * action list, description and title strings, and a page list, from a binary buffer or from JSON.
 * MT_Table_TestConfig keeps the rows in a dictionary keyed by index. Initialize(0) checks the
 * header code, skips an index block, and then reads each MT_Data_TestConfig through ReadMemory.
 * Both classes move to and from string-keyed dictionaries via Serialize and Deserialize, and the
 * table nests its rows as a list under "m_dataArray". CreateJsonData runs the binary version check
 * and load, then saves the serialized table to a text file.
 */
using zalroVex.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.MiniJson.Extension;
using System.IO;
using Client.TableConversion;
using System.Linq;

public class MT_Data_TestConfig : Json_BasicInfo
{
    /// <summary>
    /// ID and Index both return this, and the table keys its dictionary by it, so duplicates within
    /// a file are rejected.
    /// </summary>
    private int m_nIndex;
	private int m_nType;
	private string m_simage;
	/// <summary>
	/// Integer list filled in order by ReadMemory or replaced by Deserialize; Action returns it.
	/// </summary>
	private List<int> m_arrayAction = new List<int>();
	private string m_sDesc;
	private string m_sTitle;
	/// <summary>
	/// Second integer list, read last in the binary record; Page returns it.
	/// </summary>
	private List<int> m_arrayPage = new List<int>();

	/// <summary>
	/// Defaults to the configured data version until Deserialize replaces it; Serialize writes
	/// whatever it holds.
	/// </summary>
	public string version = Client.Utils.ClientConfig.DataVersion;

    public MT_Data_TestConfig()
    {
    }

    /// <summary>
    /// Called once per element of the table's JSON list.
    /// </summary>
    public MT_Data_TestConfig(Dictionary<string,object> json, int vercode)  :base()
    {
        Deserialize(json, vercode);
    }



    public int ID
	{
		get
		{
			return this.m_nIndex;
		}
	}

	public int Index
	{
		get
		{
			return this.m_nIndex;
		}
	}

	public int Type
	{
		get
		{
			return this.m_nType;
		}
	}

	public string image
	{
		get
		{
			return this.m_simage;
		}
	}

	/// <summary>
	/// Returns the stored list instance, so edits through it change this row.
	/// </summary>
	public List<int> Action
	{
		get
		{
			return this.m_arrayAction;
		}
	}

	public string Desc
	{
		get
		{
			return this.m_sDesc;
		}
	}

	public string Title
	{
		get
		{
			return this.m_sTitle;
		}
	}

	public List<int> Page
	{
		get
		{
			return this.m_arrayPage;
		}
	}


    /// <summary>
    /// Binary record order: index, type, image string, action list, description, title, page list.
    /// Strings and lists are interleaved, so the order must match the file exactly or every later
    /// field is misread.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
		this.m_nIndex = reader.ReadInt32();
		this.m_nType = reader.ReadInt32();
		this.m_simage = ConversionCommon.ReadString(reader);
		// Each list starts with an Int32 count; for example, a count of 3 followed by 1, 4 and 7
		// gives Action [1, 4, 7].
		int m_arrayActionCount = reader.ReadInt32();
		for (int i = 0; i < m_arrayActionCount; i++)
		{
			this.m_arrayAction.Add(reader.ReadInt32());
		}

		this.m_sDesc = ConversionCommon.ReadString(reader);
		this.m_sTitle = ConversionCommon.ReadString(reader);
		// The page list follows the title; a count of 0 ends the record with an empty list.
		int m_arrayPageCount = reader.ReadInt32();
		for (int i = 0; i < m_arrayPageCount; i++)
		{
			this.m_arrayPage.Add(reader.ReadInt32());
		}


    }
    /// <summary>
    /// Keys are the field names, matching what Deserialize reads; both lists are stored as integer
    /// lists.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JsonHelper.SetInteger(dic, "DataVersionCode", vercode);

        JsonHelper.Set(dic, "version", version);

		JsonHelper.SetInteger(dic, "m_nIndex",  this.m_nIndex);
		JsonHelper.SetInteger(dic, "m_nType",  this.m_nType);
		JsonHelper.SetString(dic, "m_simage",  this.m_simage);
		JsonHelper.SetIntegerList(dic, "m_arrayAction",  this.m_arrayAction);
		JsonHelper.SetString(dic, "m_sDesc",  this.m_sDesc);
		JsonHelper.SetString(dic, "m_sTitle",  this.m_sTitle);
		JsonHelper.SetIntegerList(dic, "m_arrayPage",  this.m_arrayPage);

        return dic;
    }

	/// <summary>
	/// Reads the same keys Serialize writes, except DataVersionCode.
	/// </summary>
	public override void Deserialize(Dictionary<string,object> json, int vercode)
    {
        version = JsonHelper.GetString(json, "version");

		this.m_nIndex = JsonHelper.GetInteger(json, "m_nIndex");
		this.m_nType = JsonHelper.GetInteger(json, "m_nType");
		this.m_simage = JsonHelper.GetString(json, "m_simage");
		// Takes the returned list as the new instance rather than appending.
		this.m_arrayAction = JsonHelper.GetIntegerList(json, "m_arrayAction");
		this.m_sDesc = JsonHelper.GetString(json, "m_sDesc");
		this.m_sTitle = JsonHelper.GetString(json, "m_sTitle");
		this.m_arrayPage = JsonHelper.GetIntegerList(json, "m_arrayPage");

    }

}


public class MT_Table_TestConfig : Json_BasicInfo
{
    /// <summary>
    /// Code the file header must carry; CheckVersion and Initialize throw on any other value.
    /// </summary>
    const string FILE_MD5_CODE = "C31C4C3BDC7287988A7E3A97E84F2610";
    private string fileName = string.Empty;
	private Dictionary<int, MT_Data_TestConfig> m_dataArray = new Dictionary<int, MT_Data_TestConfig>();

    /// <summary>
    /// Source for the parameterless CheckVersion and Initialize: 0 means binary, 1 means JSON.
    /// </summary>
    private int datatype = 1;//0=bin,1=json

    public string strMD5Code = string.Empty;

    public MT_Table_TestConfig(string fileName, int type)
    {
        this.fileName = fileName;
        datatype = type;
    }

    public void CheckVersion()
    {
        CheckVersion(datatype);
    }


    /// <summary>
    /// Binary: skips the row and index counts and compares the following code string. JSON: fills
    /// this table through CommonVariable.ReadJsonData, then compares strMD5Code, which Deserialize
    /// here sets from "strMD5Code". No other type value is checked.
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
    /// Reads Int32 row count, Int32 index count and the code string, then index-count Int32 pairs,
    /// then the rows. For example, 5 pairs occupy 40 bytes before the first row.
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

			// The pairs are read so that the stream position reaches the first row.
			for (int i = 0; i < indexCount; i++)
			{
				indexKeys[i] = reader.ReadInt32();
				indexValues[i] = reader.ReadInt32();
			}

            for (int i = 0; i < dataCount; i++)
            {
				MT_Data_TestConfig data = new MT_Data_TestConfig();
                data.ReadMemory(reader);

            	// Throws on a repeated index; rows added before it are kept.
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
	/// Returns null when the ID is absent, so callers must test for it.
	/// </summary>
	public MT_Data_TestConfig GetElement(int ID)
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
	/// Hands out the internal dictionary, not a copy.
	/// </summary>
	public Dictionary<int, MT_Data_TestConfig> Datas()
	{
		return m_dataArray;
	}


    /// <summary>
    /// Rows go into the list in the dictionary's enumeration order.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JsonHelper.SetInteger(dic, "DataVersionCode", vercode);

        JsonHelper.Set(dic, "version", vercode);

        JsonHelper.SetString(dic, "strMD5Code", strMD5Code );

		List<MT_Data_TestConfig> aa = new List<MT_Data_TestConfig>(this.m_dataArray.Values);
        var list = aa.Select(f => f.Serialize(vercode)).ToList();
        JsonHelper.Set(dic, "m_dataArray", list);
        return dic;
    }

    /// <summary>
    /// Rows are all constructed before the clear, so a construction failure keeps the old rows; a
    /// duplicate ID still throws from Add after the clear.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = JsonHelper.GetString(json, "strMD5Code");
        var list = JsonHelper.Get<List<object>>(json, "m_dataArray");
        List<MT_Data_TestConfig> aa = list.Select(f => new MT_Data_TestConfig(f as Dictionary<string, object>, vercode)).ToList();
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
        // CheckVersion(0) records the file's code in strMD5Code for Serialize; Initialize(0)
        // compares the code only through a local.
        CheckVersion(0);
        Initialize(0);

        Dictionary<string, object> json = Serialize(Client.Utils.ClientConfig.DataVersionCode);

        // Output file is tableJsonDataPath, a slash, fileName, and ".txt".
        string file = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";

        Client.Utils.FileHelper.WriteJsonToFile(file, json);
    }
}
