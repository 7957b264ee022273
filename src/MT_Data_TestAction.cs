/*
 * Loads a table of test action rows, each with an index, graph, type, a list of integer gauges,
 * and title, image and description strings, from a binary buffer or from JSON. MT_Table_TestAction
 * keeps the rows in a dictionary keyed by index. Initialize(0) validates the binary header against
 * a fixed code, skips an index block, and then lets each MT_Data_TestAction consume its own fields
 * with ReadMemory. Serialize and Deserialize on both classes map to and from string-keyed
 * dictionaries, with the table holding the row dictionaries as a list under "m_dataArray".
 * CreateJsonData runs the binary check and load, then saves the serialized table as a JSON text
 * file.
 */
using zalroVex.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.MiniJson.Extension;
using System.IO;
using Client.TableConversion;
using System.Linq;

public class MT_Data_TestAction : Json_BasicInfo
{
    /// <summary>
    /// Returned by both ID and Index, and used as the table's dictionary key, so it must be unique
    /// per file.
    /// </summary>
    private int m_nIndex;
	private int m_nGraph;
	private int m_nType;
	/// <summary>
	/// Filled by ReadMemory, which appends, or replaced wholesale by Deserialize.
	/// </summary>
	private List<int> m_arrayGauges = new List<int>();
	private string m_sTitle;
	private string m_sImage;
	private string m_sDesc;

	/// <summary>
	/// Initialized from the configured data version, replaced by Deserialize, and emitted by
	/// Serialize.
	/// </summary>
	public string version = Client.Utils.ClientConfig.DataVersion;

    public MT_Data_TestAction()
    {
    }

    /// <summary>
    /// Used by the table's Deserialize to turn each list element into a row.
    /// </summary>
    public MT_Data_TestAction(Dictionary<string,object> json, int vercode)  :base()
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

	public int Graph
	{
		get
		{
			return this.m_nGraph;
		}
	}

	public int Type
	{
		get
		{
			return this.m_nType;
		}
	}

	/// <summary>
	/// Returns the stored list itself, so a caller that modifies it changes the row.
	/// </summary>
	public List<int> Gauges
	{
		get
		{
			return this.m_arrayGauges;
		}
	}

	public string Title
	{
		get
		{
			return this.m_sTitle;
		}
	}

	public string Image
	{
		get
		{
			return this.m_sImage;
		}
	}

	public string Desc
	{
		get
		{
			return this.m_sDesc;
		}
	}


    /// <summary>
    /// Field order is index, graph, type, the gauge list, title, image and description; it must
    /// match the binary file exactly, since each read starts where the previous one stopped.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
		this.m_nIndex = reader.ReadInt32();
		this.m_nGraph = reader.ReadInt32();
		this.m_nType = reader.ReadInt32();
		// The list is count-prefixed: a count of 2 followed by 5 and 9 yields Gauges [5, 9]. A
		// count of 0 leaves the list empty, and the next field is read straight after.
		int m_arrayGaugesCount = reader.ReadInt32();
		for (int i = 0; i < m_arrayGaugesCount; i++)
		{
			this.m_arrayGauges.Add(reader.ReadInt32());
		}

		this.m_sTitle = ConversionCommon.ReadString(reader);
		this.m_sImage = ConversionCommon.ReadString(reader);
		this.m_sDesc = ConversionCommon.ReadString(reader);

    }
    /// <summary>
    /// Uses the field names as JSON keys, the same ones Deserialize reads; DataVersionCode is
    /// written but not read back.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JsonHelper.SetInteger(dic, "DataVersionCode", vercode);

        JsonHelper.Set(dic, "version", version);

		JsonHelper.SetInteger(dic, "m_nIndex",  this.m_nIndex);
		JsonHelper.SetInteger(dic, "m_nGraph",  this.m_nGraph);
		JsonHelper.SetInteger(dic, "m_nType",  this.m_nType);
		JsonHelper.SetIntegerList(dic, "m_arrayGauges",  this.m_arrayGauges);
		JsonHelper.SetString(dic, "m_sTitle",  this.m_sTitle);
		JsonHelper.SetString(dic, "m_sImage",  this.m_sImage);
		JsonHelper.SetString(dic, "m_sDesc",  this.m_sDesc);

        return dic;
    }

	public override void Deserialize(Dictionary<string,object> json, int vercode)
    {
        version = JsonHelper.GetString(json, "version");

		this.m_nIndex = JsonHelper.GetInteger(json, "m_nIndex");
		this.m_nGraph = JsonHelper.GetInteger(json, "m_nGraph");
		this.m_nType = JsonHelper.GetInteger(json, "m_nType");
		// Replaces the list instance instead of appending to it.
		this.m_arrayGauges = JsonHelper.GetIntegerList(json, "m_arrayGauges");
		this.m_sTitle = JsonHelper.GetString(json, "m_sTitle");
		this.m_sImage = JsonHelper.GetString(json, "m_sImage");
		this.m_sDesc = JsonHelper.GetString(json, "m_sDesc");

    }

}


public class MT_Table_TestAction : Json_BasicInfo
{
    /// <summary>
    /// Code that the file header must match; a mismatch makes CheckVersion and Initialize throw.
    /// </summary>
    const string FILE_MD5_CODE = "F93BFF9DAE958ADD6784A54846D8CBC1";
    private string fileName = string.Empty;
	private Dictionary<int, MT_Data_TestAction> m_dataArray = new Dictionary<int, MT_Data_TestAction>();

    /// <summary>
    /// Source used by the parameterless overloads: 0 is binary, 1 is JSON.
    /// </summary>
    private int datatype = 1;//0=bin,1=json

    public string strMD5Code = string.Empty;

    public MT_Table_TestAction(string fileName, int type)
    {
        this.fileName = fileName;
        datatype = type;
    }

    public void CheckVersion()
    {
        CheckVersion(datatype);
    }


    /// <summary>
    /// For binary data, discards the two header counts and compares the code string that follows.
    /// For JSON, loads this table through CommonVariable.ReadJsonData and compares strMD5Code,
    /// which this class's Deserialize fills from "strMD5Code". Other type values skip the check.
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
    /// Header: Int32 row count, Int32 index count, then the code string. With 4 rows and 2 index
    /// pairs, 16 bytes of pairs are read before the first row.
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

			// Reading these pairs advances the stream to the first row record.
			for (int i = 0; i < indexCount; i++)
			{
				indexKeys[i] = reader.ReadInt32();
				indexValues[i] = reader.ReadInt32();
			}

            for (int i = 0; i < dataCount; i++)
            {
				MT_Data_TestAction data = new MT_Data_TestAction();
                data.ReadMemory(reader);

            	// A duplicate index stops the load by throwing; rows already added stay in the
            	// dictionary.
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
	/// An absent ID yields null, not an exception.
	/// </summary>
	public MT_Data_TestAction GetElement(int ID)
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
	/// Exposes the internal dictionary directly, not a copy.
	/// </summary>
	public Dictionary<int, MT_Data_TestAction> Datas()
	{
		return m_dataArray;
	}


    /// <summary>
    /// The nested list follows the dictionary's enumeration order.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JsonHelper.SetInteger(dic, "DataVersionCode", vercode);

        JsonHelper.Set(dic, "version", vercode);

        JsonHelper.SetString(dic, "strMD5Code", strMD5Code );

		List<MT_Data_TestAction> aa = new List<MT_Data_TestAction>(this.m_dataArray.Values);
        var list = aa.Select(f => f.Serialize(vercode)).ToList();
        JsonHelper.Set(dic, "m_dataArray", list);
        return dic;
    }

    /// <summary>
    /// All rows are built before the dictionary is cleared, so a failure while building leaves the
    /// previous rows intact; a repeated ID throws from Add after clearing.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = JsonHelper.GetString(json, "strMD5Code");
        var list = JsonHelper.Get<List<object>>(json, "m_dataArray");
        List<MT_Data_TestAction> aa = list.Select(f => new MT_Data_TestAction(f as Dictionary<string, object>, vercode)).ToList();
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
        // CheckVersion(0) is what sets strMD5Code for Serialize; Initialize(0) keeps the code only
        // in a local.
        CheckVersion(0);
        Initialize(0);

        Dictionary<string, object> json = Serialize(Client.Utils.ClientConfig.DataVersionCode);

        // Written under tableJsonDataPath as the file name plus ".txt".
        string file = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";

        Client.Utils.FileHelper.WriteJsonToFile(file, json);
    }
}
