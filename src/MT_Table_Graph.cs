/*
 * Loads three lookup tables (graph settings, graph curves and localized text), each kept as a
 * dictionary of rows keyed by row ID. Each table class reads one of two sources. For type 0 it
 * reads a binary file whose header holds a row count, an index size and a check string that must
 * equal the class's constant. For type 1 it goes through CommonVariable.ReadJsonData, and
 * Deserialize rebuilds rows from string-keyed dictionaries. Row classes read their fields in a
 * fixed binary order in ReadMemory and map them to and from dictionaries with Serialize and
 * Deserialize. CreateJsonData chains CheckVersion(0), Initialize(0) and Serialize to write a
 * binary table out as JSON text.
 */
using Client.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using zalroVex.Data;
using Client.MiniJson.Extension;
using Client.TableConversion;
using System.Linq;

/// <summary>
/// One graph-table row, filled either from a binary record by ReadMemory or from a dictionary by
/// Deserialize; its properties only read the fields back.
/// </summary>
public class MT_Data_Graph: Json_BasicInfo
{
	#region 成员变量
	int m_nIndex;
	int m_nSort;
	string m_sTableName;
	/// <summary>
	/// Starts empty so that ReadMemory can append to it; Deserialize replaces the list instance
	/// instead.
	/// </summary>
	List<int> m_arrayShowMode = new List<int>();
	int m_nType;
	List<int> m_arrayGraphCurve = new List<int>();
	string m_sUnit;
	int m_nUnitType;
	int m_nXtitleCount;
	int m_nYtitleCount;
	int m_nXtitlePosOffset;
	int m_nYtitlePosOffset;
	int m_nMinyValue;
	int m_nMaxyValue;
	int m_nMinyValueThreshold;
	int m_nMaxyValueThresHold;
	/// <summary>
	/// Starts as ClientConfig.DataVersion, is overwritten by Deserialize from the "version" key,
	/// and is written back by Serialize.
	/// </summary>
	public string version = ClientConfig.DataVersion;
	#endregion
	
	#region 构造函数
	public MT_Data_Graph()
	{
	}

	/// <summary>
	/// Builds a row straight from a dictionary, such as the elements the table's Deserialize passes
	/// in.
	/// </summary>
	public MT_Data_Graph(Dictionary<string, object> json, int vercode)
	{
		this.Deserialize(json, vercode);
	}
	#endregion
	
	#region 各字段访问方法
	/// <summary>
	/// ID and Index both return m_nIndex; the owning table uses ID as the dictionary key, so it
	/// must be unique within a file.
	/// </summary>
	public int ID
	{
		get { return m_nIndex; }
	}
	public int Index
	{
		get { return m_nIndex; }
	}
	public int Sort
	{
		get { return m_nSort; }
	}
	public string TableName
	{
		get { return m_sTableName; }
	}
	public List<int> ShowMode
	{
		get { return m_arrayShowMode; }
	}
	public int Type
	{
		get { return m_nType; }
	}
	public List<int> GraphCurve
	{
		get { return m_arrayGraphCurve; }
	}
	public string Unit
	{
		get { return m_sUnit; }
	}
	public int UnitType
	{
		get { return m_nUnitType; }
	}
	public int XtitleCount
	{
		get { return m_nXtitleCount; }
	}
	public int YtitleCount
	{
		get { return m_nYtitleCount; }
	}
	public int XtitlePosOffset
	{
		get { return m_nXtitlePosOffset; }
	}
	public int YtitlePosOffset
	{
		get { return m_nYtitlePosOffset; }
	}
	public int MinyValue
	{
		get { return m_nMinyValue; }
	}
	public int MaxyValue
	{
		get { return m_nMaxyValue; }
	}
	public int MinyValueThreshold
	{
		get { return m_nMinyValueThreshold; }
	}
	public int MaxyValueThresHold
	{
		get { return m_nMaxyValueThresHold; }
	}
	#endregion
	
	#region 功能函数
	/// <summary>
	/// Reads the fields in exactly the order the binary record stores them, with each integer as a
	/// 4-byte little-endian value; reading one field out of order shifts every later field and the
	/// records after it.
	/// </summary>
	public void ReadMemory(BinaryReader reader)
	{
		m_nIndex = reader.ReadInt32();
		m_nSort = reader.ReadInt32();
		m_sTableName = ConversionCommon.ReadString(reader);
		{
			// A list is stored as an int32 length followed by that many int32 values, so a size of
			// 3 consumes 12 bytes after the length. Values are appended, so this expects a freshly
			// constructed row whose list is still empty.
			int size = reader.ReadInt32(); 
			for(int i = 0; i < size; i++)
			{
				m_arrayShowMode.Add(reader.ReadInt32()); 
			}
		}
		// The type integer sits between the two lists in the record, so it must be read before the
		// curve list.
		m_nType = reader.ReadInt32();
		{
			int size = reader.ReadInt32(); 
			for(int i = 0; i < size; i++)
			{
				m_arrayGraphCurve.Add(reader.ReadInt32()); 
			}
		}
		m_sUnit = ConversionCommon.ReadString(reader);
		m_nUnitType = reader.ReadInt32();
		m_nXtitleCount = reader.ReadInt32();
		m_nYtitleCount = reader.ReadInt32();
		m_nXtitlePosOffset = reader.ReadInt32();
		m_nYtitlePosOffset = reader.ReadInt32();
		m_nMinyValue = reader.ReadInt32();
		m_nMaxyValue = reader.ReadInt32();
		m_nMinyValueThreshold = reader.ReadInt32();
		m_nMaxyValueThresHold = reader.ReadInt32();
	}
	#endregion
	
	#region 序列化方法
	/// <summary>
	/// Writes each field under a key equal to its field name, plus DataVersionCode and version;
	/// Deserialize reads back the same keys apart from DataVersionCode.
	/// </summary>
	public override Dictionary<string, object> Serialize(int vercode)
	{
        Dictionary<string, object> json = new Dictionary<string, object>();
		json.SetInteger("DataVersionCode", vercode);
		json.Set("version", version);
		json.SetInteger("m_nIndex", m_nIndex);
		json.SetInteger("m_nSort", m_nSort);
		json.SetString("m_sTableName", m_sTableName);
		json.SetIntegerList("m_arrayShowMode", m_arrayShowMode);
		json.SetInteger("m_nType", m_nType);
		json.SetIntegerList("m_arrayGraphCurve", m_arrayGraphCurve);
		json.SetString("m_sUnit", m_sUnit);
		json.SetInteger("m_nUnitType", m_nUnitType);
		json.SetInteger("m_nXtitleCount", m_nXtitleCount);
		json.SetInteger("m_nYtitleCount", m_nYtitleCount);
		json.SetInteger("m_nXtitlePosOffset", m_nXtitlePosOffset);
		json.SetInteger("m_nYtitlePosOffset", m_nYtitlePosOffset);
		json.SetInteger("m_nMinyValue", m_nMinyValue);
		json.SetInteger("m_nMaxyValue", m_nMaxyValue);
		json.SetInteger("m_nMinyValueThreshold", m_nMinyValueThreshold);
		json.SetInteger("m_nMaxyValueThresHold", m_nMaxyValueThresHold);
		return json;
	}

	/// <summary>
	/// Restores every field from the key Serialize wrote; the two list fields take whatever list
	/// GetIntegerList returns instead of keeping the existing instances.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> json, int vercode)
	{
		version = json.GetString("version");
		m_nIndex = json.GetInteger("m_nIndex");
		m_nSort = json.GetInteger("m_nSort");
		m_sTableName = json.GetString("m_sTableName");
		m_arrayShowMode = json.GetIntegerList("m_arrayShowMode");
		m_nType = json.GetInteger("m_nType");
		m_arrayGraphCurve = json.GetIntegerList("m_arrayGraphCurve");
		m_sUnit = json.GetString("m_sUnit");
		m_nUnitType = json.GetInteger("m_nUnitType");
		m_nXtitleCount = json.GetInteger("m_nXtitleCount");
		m_nYtitleCount = json.GetInteger("m_nYtitleCount");
		m_nXtitlePosOffset = json.GetInteger("m_nXtitlePosOffset");
		m_nYtitlePosOffset = json.GetInteger("m_nYtitlePosOffset");
		m_nMinyValue = json.GetInteger("m_nMinyValue");
		m_nMaxyValue = json.GetInteger("m_nMaxyValue");
		m_nMinyValueThreshold = json.GetInteger("m_nMinyValueThreshold");
		m_nMaxyValueThresHold = json.GetInteger("m_nMaxyValueThresHold");
	}

	#endregion
}
/// <summary>
/// Holds all graph rows from one file; datatype chooses whether CheckVersion and Initialize read
/// the binary file or the JSON path.
/// </summary>
public class MT_Table_Graph :Json_BasicInfo
{
	/// <summary>
	/// Compared with the check string from the binary header or from JSON; any mismatch makes
	/// CheckVersion or Initialize throw.
	/// </summary>
	const string FILE_MD5_CODE = "D8CB521CF013767127632F3315CB1EF4";
	private string fileName = string.Empty;
	private Dictionary<int, MT_Data_Graph > m_dataArray = new Dictionary<int, MT_Data_Graph>();
	/// <summary>
	/// 0 selects the binary source and 1 the JSON source; the constructor always overwrites this
	/// default.
	/// </summary>
	private int datatype = 1;
	/// <summary>
	/// Set by CheckVersion(0) from the binary header and by Deserialize from JSON, then written out
	/// by Serialize.
	/// </summary>
	public string strMD5Code = string.Empty;

	public MT_Table_Graph(string fileName,int type)
	{
		this.fileName = fileName;
		this.datatype = type;
	}

	/// <summary>
	/// Both parameterless overloads forward the type stored by the constructor.
	/// </summary>
	public void CheckVersion()
	{
		CheckVersion(datatype);
	}

	/// <summary>
	/// Only the header is read for type 0, and values other than 0 and 1 do nothing. A mismatch
	/// throws an Exception whose message contains the file name.
	/// </summary>
	public void CheckVersion(int type)
	{

		if (type == 0)
		{
            byte[] buffer = ConversionCommon.GetNormalBuffer(fileName);
			MemoryStream stream = new MemoryStream(buffer);
			BinaryReader reader = new BinaryReader(stream);
			// The row count and index size come before the check string, so both must be consumed
			// before it can be read.
			reader.ReadInt32();
			reader.ReadInt32();
			strMD5Code = ConversionCommon.ReadString(reader);
			if (strMD5Code != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}
		}
        else if (type == 1)
        {
			// The comparison runs after the call returns, so it checks whatever strMD5Code holds
			// once ReadJsonData has finished with this instance.
			CommonVariable.ReadJsonData(fileName, this);
			if (strMD5Code != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}
        }
	}
	public void Initialize()
	{
		Initialize(datatype);
	}
	/// <summary>
	/// For type 0 the dictionary is cleared and rebuilt from the binary file; type 1 returns at
	/// once and leaves existing rows untouched, and other values do nothing.
	/// </summary>
	public void Initialize(int type)
	{
		if (type == 0)
		{
			m_dataArray.Clear();
			byte[] buffer =  ConversionCommon.GetNormalBuffer(fileName);
			MemoryStream stream = new MemoryStream(buffer);
			BinaryReader reader = new BinaryReader(stream);
			// Header layout: row count, index entry count, then the check string, all before the
			// index table.
			int count = reader.ReadInt32();
			int headSize = reader.ReadInt32();

			string strMD5 = ConversionCommon.ReadString(reader);
			if (strMD5 != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}

			// The index table holds headSize pairs of (ID, offset), 8 bytes each, and is read so
			// the reader lands on the first record; for example, headSize 4 advances 32 bytes.
			int[] id = new int[headSize];
			int[] address = new int[headSize];
			for (int i = 0; i < headSize; i++ )
			{
				id[i] = reader.ReadInt32();
				address[i] = reader.ReadInt32();
			}

			// Records are read one after another, and the number read comes from the header count,
			// not from headSize.
			for (int i = 0; i < count; i++)
			{
				MT_Data_Graph  data = new MT_Data_Graph ();
				data.ReadMemory(reader);
				// A repeated ID throws with that ID. Rows read earlier stay in the dictionary, so
				// IDs 1, 2, 1 fail on the third record and leave rows 1 and 2.
				if (this.Contains (data.ID))
				{
					throw (new Exception("文件" + fileName + "有重复项 ID : " + data.ID));
				}
				this.m_dataArray.Add(data.ID, data);
			}
		}
        else if (type == 1) 
        {
			return;
        }
	}

	public bool Contains(int ID)
	{
		return this.m_dataArray.ContainsKey(ID);
	}
	/// <summary>
	/// Returns null instead of throwing when the ID is absent, so callers must check the result.
	/// </summary>
	public MT_Data_Graph  GetElement(int ID)
	{
		if (this.m_dataArray.ContainsKey(ID))
		{
			return this.m_dataArray[ID] as MT_Data_Graph ;
		}
		return null;
	}
	public int Count()
	{
		return this.m_dataArray.Count;
	}
	/// <summary>
	/// Returns the table's own dictionary, so anything a caller adds or removes changes the table.
	/// </summary>
	public Dictionary<int, MT_Data_Graph> Datas()
	{
		return this.m_dataArray;
	}
    #region 序列化方法
    /// <summary>
    /// Rows are written as a list of row dictionaries under "m_dataArray", in the dictionary's
    /// enumeration order. Here "version" receives the integer vercode rather than a row's version
    /// string.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", strMD5Code);
        var values = new List<MT_Data_Graph>(m_dataArray.Values);
        var enc = values.Select(f => f.Serialize(vercode)).ToList();
        json.Set("m_dataArray", enc);
        return json;
    }

    /// <summary>
    /// All rows are built before the dictionary is cleared, so a failure while building keeps the
    /// old contents. A duplicate ID makes Dictionary.Add throw after the clear, which leaves a
    /// partly filled table.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = json.GetString("strMD5Code");
        var arr = json.Get<List<Object>>("m_dataArray");
        var list = arr.Select(f => new MT_Data_Graph(f as Dictionary<string, object>, vercode)).ToList();

        m_dataArray.Clear();
        foreach (var item in list)
        {
            m_dataArray.Add(item.ID, item);
        }
    }

    /// <summary>
    /// CheckVersion(0) must run first so that strMD5Code is set before Serialize writes it. The
    /// output goes to tableJsonDataPath plus "/" plus the file name plus ".txt", so a file name of
    /// Graph gives ".../Graph.txt".
    /// </summary>
    public void CreateJsonData()
    {
        CheckVersion(0);
        Initialize(0);
        Dictionary<string, object> json = Serialize(ClientConfig.DataVersionCode);
        string path = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";
        FileHelper.WriteJsonToFile(path, json);
    }

    #endregion
}

	
	
/// <summary>
/// One curve row: an ID, a title and three integers, read from a binary record or restored from a
/// dictionary.
/// </summary>
public class MT_Data_GraphCurve: Json_BasicInfo
{
	#region 成员变量
	int m_nIndex;
	string m_sTitle;
	int m_nType;
	int m_nColor;
	int m_nHitDataCounterType;
	public string version = ClientConfig.DataVersion;
	#endregion
	
	#region 构造函数
	public MT_Data_GraphCurve()
	{
	}

	/// <summary>
	/// Fills every field through Deserialize, as the curve table does for each JSON element.
	/// </summary>
	public MT_Data_GraphCurve(Dictionary<string, object> json, int vercode)
	{
		this.Deserialize(json, vercode);
	}
	#endregion
	
	#region 各字段访问方法
	public int ID
	{
		get { return m_nIndex; }
	}
	public int Index
	{
		get { return m_nIndex; }
	}
	public string Title
	{
		get { return m_sTitle; }
	}
	public int Type
	{
		get { return m_nType; }
	}
	public int Color
	{
		get { return m_nColor; }
	}
	public int HitDataCounterType
	{
		get { return m_nHitDataCounterType; }
	}
	#endregion
	
	#region 功能函数
	/// <summary>
	/// The record layout is int32 ID, string title, then type, colour and counter-type as int32
	/// values; the reads must follow this order.
	/// </summary>
	public void ReadMemory(BinaryReader reader)
	{
		m_nIndex = reader.ReadInt32();
		m_sTitle = ConversionCommon.ReadString(reader);
		m_nType = reader.ReadInt32();
		m_nColor = reader.ReadInt32();
		m_nHitDataCounterType = reader.ReadInt32();
	}
	#endregion
	
	#region 序列化方法
	/// <summary>
	/// Uses the field names as keys, matching what Deserialize below reads back.
	/// </summary>
	public override Dictionary<string, object> Serialize(int vercode)
	{
        Dictionary<string, object> json = new Dictionary<string, object>();
		json.SetInteger("DataVersionCode", vercode);
		json.Set("version", version);
		json.SetInteger("m_nIndex", m_nIndex);
		json.SetString("m_sTitle", m_sTitle);
		json.SetInteger("m_nType", m_nType);
		json.SetInteger("m_nColor", m_nColor);
		json.SetInteger("m_nHitDataCounterType", m_nHitDataCounterType);
		return json;
	}

	public override void Deserialize(Dictionary<string, object> json, int vercode)
	{
		version = json.GetString("version");
		m_nIndex = json.GetInteger("m_nIndex");
		m_sTitle = json.GetString("m_sTitle");
		m_nType = json.GetInteger("m_nType");
		m_nColor = json.GetInteger("m_nColor");
		m_nHitDataCounterType = json.GetInteger("m_nHitDataCounterType");
	}

	#endregion
}
/// <summary>
/// Holds the curve rows of one file and follows the same load, check and convert steps as the graph
/// table, with its own check constant.
/// </summary>
public class MT_Table_GraphCurve :Json_BasicInfo
{
	/// <summary>
	/// A header or JSON check string that differs from this value makes loading throw.
	/// </summary>
	const string FILE_MD5_CODE = "D3A867C8429A1E5009A0D55ED98E7DA8";
	private string fileName = string.Empty;
	private Dictionary<int, MT_Data_GraphCurve > m_dataArray = new Dictionary<int, MT_Data_GraphCurve>();
	private int datatype = 1;
	public string strMD5Code = string.Empty;

	public MT_Table_GraphCurve(string fileName,int type)
	{
		this.fileName = fileName;
		this.datatype = type;
	}

	public void CheckVersion()
	{
		CheckVersion(datatype);
	}

	/// <summary>
	/// Type 0 skips the two leading header integers and reads the check string; type 1 loads
	/// through CommonVariable.ReadJsonData and then compares.
	/// </summary>
	public void CheckVersion(int type)
	{

		if (type == 0)
		{
            byte[] buffer = ConversionCommon.GetNormalBuffer(fileName);
			MemoryStream stream = new MemoryStream(buffer);
			BinaryReader reader = new BinaryReader(stream);
			reader.ReadInt32();
			reader.ReadInt32();
			strMD5Code = ConversionCommon.ReadString(reader);
			if (strMD5Code != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}
		}
        else if (type == 1)
        {
			CommonVariable.ReadJsonData(fileName, this);
			if (strMD5Code != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}
        }
	}
	public void Initialize()
	{
		Initialize(datatype);
	}
	/// <summary>
	/// Type 0 clears and refills the dictionary from the binary file; type 1 leaves the dictionary
	/// as it is.
	/// </summary>
	public void Initialize(int type)
	{
		if (type == 0)
		{
			m_dataArray.Clear();
			byte[] buffer =  ConversionCommon.GetNormalBuffer(fileName);
			MemoryStream stream = new MemoryStream(buffer);
			BinaryReader reader = new BinaryReader(stream);
			// The count gives the number of records, and headSize gives the number of (ID, offset)
			// pairs that precede them.
			int count = reader.ReadInt32();
			int headSize = reader.ReadInt32();

			string strMD5 = ConversionCommon.ReadString(reader);
			if (strMD5 != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}

			// Reading every pair moves the reader past the index to the first record.
			int[] id = new int[headSize];
			int[] address = new int[headSize];
			for (int i = 0; i < headSize; i++ )
			{
				id[i] = reader.ReadInt32();
				address[i] = reader.ReadInt32();
			}

			for (int i = 0; i < count; i++)
			{
				MT_Data_GraphCurve  data = new MT_Data_GraphCurve ();
				data.ReadMemory(reader);
				// A duplicate ID throws, and rows added before it remain in the table.
				if (this.Contains (data.ID))
				{
					throw (new Exception("文件" + fileName + "有重复项 ID : " + data.ID));
				}
				this.m_dataArray.Add(data.ID, data);
			}
		}
        else if (type == 1) 
        {
			return;
        }
	}

	public bool Contains(int ID)
	{
		return this.m_dataArray.ContainsKey(ID);
	}
	/// <summary>
	/// An unknown ID yields null.
	/// </summary>
	public MT_Data_GraphCurve  GetElement(int ID)
	{
		if (this.m_dataArray.ContainsKey(ID))
		{
			return this.m_dataArray[ID] as MT_Data_GraphCurve ;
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
	public Dictionary<int, MT_Data_GraphCurve> Datas()
	{
		return this.m_dataArray;
	}
    #region 序列化方法
    /// <summary>
    /// Each row becomes one dictionary in the "m_dataArray" list, next to the check string and
    /// version code.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", strMD5Code);
        var values = new List<MT_Data_GraphCurve>(m_dataArray.Values);
        var enc = values.Select(f => f.Serialize(vercode)).ToList();
        json.Set("m_dataArray", enc);
        return json;
    }

    /// <summary>
    /// The new rows are built first and then replace the old ones; a repeated ID throws from Add
    /// after the dictionary has been cleared.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = json.GetString("strMD5Code");
        var arr = json.Get<List<Object>>("m_dataArray");
        var list = arr.Select(f => new MT_Data_GraphCurve(f as Dictionary<string, object>, vercode)).ToList();

        m_dataArray.Clear();
        foreach (var item in list)
        {
            m_dataArray.Add(item.ID, item);
        }
    }

    /// <summary>
    /// Checks the binary header, loads every row, then writes JSON text named after the file into
    /// tableJsonDataPath.
    /// </summary>
    public void CreateJsonData()
    {
        CheckVersion(0);
        Initialize(0);
        Dictionary<string, object> json = Serialize(ClientConfig.DataVersionCode);
        string path = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";
        FileHelper.WriteJsonToFile(path, json);
    }

    #endregion
}

	
	
/// <summary>
/// One text entry: an ID, a name and three localized strings, stored as one int32 followed by four
/// strings in the binary record.
/// </summary>
public class MT_Data_Language: Json_BasicInfo
{
	#region 成员变量
	int m_nIndex;
	string m_sName;
	string m_sValue_ChineseSimplified;
	string m_sValue_English;
	string m_sValue_Japanese;
	public string version = ClientConfig.DataVersion;
	#endregion
	
	#region 构造函数
	public MT_Data_Language()
	{
	}

	public MT_Data_Language(Dictionary<string, object> json, int vercode)
	{
		this.Deserialize(json, vercode);
	}
	#endregion
	
	#region 各字段访问方法
	public int ID
	{
		get { return m_nIndex; }
	}
	public int Index
	{
		get { return m_nIndex; }
	}
	public string Name
	{
		get { return m_sName; }
	}
	public string Value_ChineseSimplified
	{
		get { return m_sValue_ChineseSimplified; }
	}
	public string Value_English
	{
		get { return m_sValue_English; }
	}
	public string Value_Japanese
	{
		get { return m_sValue_Japanese; }
	}
	#endregion
	
	#region 功能函数
	/// <summary>
	/// The four strings are read in the order name, Simplified Chinese, English, Japanese; changing
	/// this order would swap the texts.
	/// </summary>
	public void ReadMemory(BinaryReader reader)
	{
		m_nIndex = reader.ReadInt32();
		m_sName = ConversionCommon.ReadString(reader);
		m_sValue_ChineseSimplified = ConversionCommon.ReadString(reader);
		m_sValue_English = ConversionCommon.ReadString(reader);
		m_sValue_Japanese = ConversionCommon.ReadString(reader);
	}
	#endregion
	
	#region 序列化方法
	/// <summary>
	/// Writes the ID and all four strings under their field names for Deserialize to read back.
	/// </summary>
	public override Dictionary<string, object> Serialize(int vercode)
	{
        Dictionary<string, object> json = new Dictionary<string, object>();
		json.SetInteger("DataVersionCode", vercode);
		json.Set("version", version);
		json.SetInteger("m_nIndex", m_nIndex);
		json.SetString("m_sName", m_sName);
		json.SetString("m_sValue_ChineseSimplified", m_sValue_ChineseSimplified);
		json.SetString("m_sValue_English", m_sValue_English);
		json.SetString("m_sValue_Japanese", m_sValue_Japanese);
		return json;
	}

	public override void Deserialize(Dictionary<string, object> json, int vercode)
	{
		version = json.GetString("version");
		m_nIndex = json.GetInteger("m_nIndex");
		m_sName = json.GetString("m_sName");
		m_sValue_ChineseSimplified = json.GetString("m_sValue_ChineseSimplified");
		m_sValue_English = json.GetString("m_sValue_English");
		m_sValue_Japanese = json.GetString("m_sValue_Japanese");
	}

	#endregion
}
/// <summary>
/// Holds the text entries of one file keyed by ID, loaded and converted in the same way as the
/// graph tables.
/// </summary>
public class MT_Table_Language :Json_BasicInfo
{
	/// <summary>
	/// Must equal the check string from the binary header or from JSON, or loading throws.
	/// </summary>
	const string FILE_MD5_CODE = "28A1434EAEA326D4F3FE2415C22978A3";
	private string fileName = string.Empty;
	private Dictionary<int, MT_Data_Language > m_dataArray = new Dictionary<int, MT_Data_Language>();
	private int datatype = 1;
	public string strMD5Code = string.Empty;

	public MT_Table_Language(string fileName,int type)
	{
		this.fileName = fileName;
		this.datatype = type;
	}

	public void CheckVersion()
	{
		CheckVersion(datatype);
	}

	/// <summary>
	/// Type 0 reads only the header; type 1 loads JSON into this instance before checking
	/// strMD5Code.
	/// </summary>
	public void CheckVersion(int type)
	{

		if (type == 0)
		{
            byte[] buffer = ConversionCommon.GetNormalBuffer(fileName);
			MemoryStream stream = new MemoryStream(buffer);
			BinaryReader reader = new BinaryReader(stream);
			reader.ReadInt32();
			reader.ReadInt32();
			strMD5Code = ConversionCommon.ReadString(reader);
			if (strMD5Code != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}
		}
        else if (type == 1)
        {
			// The check relies on strMD5Code as it stands after ReadJsonData returns.
			CommonVariable.ReadJsonData(fileName, this);
			if (strMD5Code != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}
        }
	}
	public void Initialize()
	{
		Initialize(datatype);
	}
	/// <summary>
	/// Type 0 rebuilds the dictionary from the binary records; type 1 returns without changes.
	/// </summary>
	public void Initialize(int type)
	{
		if (type == 0)
		{
			m_dataArray.Clear();
			byte[] buffer =  ConversionCommon.GetNormalBuffer(fileName);
			MemoryStream stream = new MemoryStream(buffer);
			BinaryReader reader = new BinaryReader(stream);
			int count = reader.ReadInt32();
			int headSize = reader.ReadInt32();

			string strMD5 = ConversionCommon.ReadString(reader);
			if (strMD5 != FILE_MD5_CODE)
			{
				throw (new Exception("文件" + fileName + "版本验证失败"));
			}

			// Skips the headSize index pairs at 8 bytes each so that reading starts at the first
			// entry.
			int[] id = new int[headSize];
			int[] address = new int[headSize];
			for (int i = 0; i < headSize; i++ )
			{
				id[i] = reader.ReadInt32();
				address[i] = reader.ReadInt32();
			}

			for (int i = 0; i < count; i++)
			{
				MT_Data_Language  data = new MT_Data_Language ();
				data.ReadMemory(reader);
				// Two entries with the same ID stop the load with an exception that names the ID.
				if (this.Contains (data.ID))
				{
					throw (new Exception("文件" + fileName + "有重复项 ID : " + data.ID));
				}
				this.m_dataArray.Add(data.ID, data);
			}
		}
        else if (type == 1) 
        {
			return;
        }
	}

	public bool Contains(int ID)
	{
		return this.m_dataArray.ContainsKey(ID);
	}
	/// <summary>
	/// Returns null for an ID not in the table.
	/// </summary>
	public MT_Data_Language  GetElement(int ID)
	{
		if (this.m_dataArray.ContainsKey(ID))
		{
			return this.m_dataArray[ID] as MT_Data_Language ;
		}
		return null;
	}
	public int Count()
	{
		return this.m_dataArray.Count;
	}
	/// <summary>
	/// Callers receive the table's own dictionary.
	/// </summary>
	public Dictionary<int, MT_Data_Language> Datas()
	{
		return this.m_dataArray;
	}
    #region 序列化方法
    /// <summary>
    /// Stores the check string and one dictionary per entry, so Deserialize can rebuild the table.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.SetInteger("DataVersionCode", vercode);
        json.Set("version", vercode);
        json.SetString("strMD5Code", strMD5Code);
        var values = new List<MT_Data_Language>(m_dataArray.Values);
        var enc = values.Select(f => f.Serialize(vercode)).ToList();
        json.Set("m_dataArray", enc);
        return json;
    }

    /// <summary>
    /// Builds every entry from its dictionary and only then replaces the current contents.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = json.GetString("strMD5Code");
        var arr = json.Get<List<Object>>("m_dataArray");
        var list = arr.Select(f => new MT_Data_Language(f as Dictionary<string, object>, vercode)).ToList();

        m_dataArray.Clear();
        foreach (var item in list)
        {
            m_dataArray.Add(item.ID, item);
        }
    }

    /// <summary>
    /// The order matters: CheckVersion(0) sets strMD5Code, Initialize(0) fills the rows, and only
    /// then is the JSON serialized and written.
    /// </summary>
    public void CreateJsonData()
    {
        CheckVersion(0);
        Initialize(0);
        Dictionary<string, object> json = Serialize(ClientConfig.DataVersionCode);
        string path = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";
        FileHelper.WriteJsonToFile(path, json);
    }

    #endregion
}
