/*
 * Holds named colour entries, each an ID, a name and a variable-length list of floats, and loads
 * them into an ID-keyed table. MT_Table_ColorCard reads either the binary buffer (type 0) or JSON
 * through CommonVariable.ReadJsonData (type 1) and checks a fixed header string first. For the
 * binary path, call CheckVersion and then Initialize. CreateJsonData runs both on binary data and
 * writes the table as JSON, including the header string CheckVersion(0) stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.TableConversion;
using Client.MiniJson.Extension;

public class MT_Data_ColorCard : Json_BasicInfo
{
	private int m_nIndex;
	private string m_sName;
	/// <summary>
	/// Starts empty, is filled by ReadMemory, and is replaced as a whole by Deserialize.
	/// </summary>
	private List<float> m_arrayColor = new List<float>();
public string version = ClientConfig.DataVersion;
public MT_Data_ColorCard()
{
}
/// <summary>
/// Builds an entry from one dictionary of the table's "m_dataArray" list.
/// </summary>
public MT_Data_ColorCard(Dictionary<string, object> json,int vercode)
{
	this.Deserialize(json,vercode);
}
public int ID { get { return m_nIndex; } }
public int Index { get { return m_nIndex; } }
public string Name { get { return m_sName; } }
/// <summary>
/// Exposes the list itself, so changes made through Color change the entry.
/// </summary>
public List<float> Color { get { return m_arrayColor; } }
/// <summary>
/// Record layout: int32 index, name string, an int32 count, then that many 4-byte floats. With a
/// count of 4, sixteen bytes of floats follow. Values are appended, so the method expects a fresh
/// instance; calling it twice on one entry would double the list.
/// </summary>
public void ReadMemory(System.IO.BinaryReader reader)
{
	m_nIndex = reader.ReadInt32();
	m_sName = ConversionCommon.ReadString(reader);
	int count = reader.ReadInt32();
	for(int i = 0;i<count;i++){
		m_arrayColor.Add(reader.ReadSingle());
	}
}
/// <summary>
/// The float list is stored under "m_arrayColor" through SetFloatList.
/// </summary>
public override Dictionary<string, object> Serialize(int vercode)
{
	Dictionary<string, object> jdata = new Dictionary<string, object>();
	JsonHelper.SetInteger(jdata,"DataVersionCode",vercode);
	jdata.Set("version",version);
	jdata.SetInteger("m_nIndex",m_nIndex);
	jdata.SetString("m_sName",m_sName);
	jdata.SetFloatList("m_arrayColor",m_arrayColor);
return jdata;
}
/// <summary>
/// The list comes back from GetFloatList as a new value, replacing the one the field started with.
/// </summary>
public override void Deserialize(Dictionary<string, object> json,int vercode)
{
	version = json.GetString("version");
	m_nIndex = json.GetInteger("m_nIndex");
	m_sName = json.GetString("m_sName");
	m_arrayColor = json.GetFloatList("m_arrayColor");
}
}
/// <summary>
/// Keeps MT_Data_ColorCard entries in a dictionary keyed by ID.
/// </summary>
public class MT_Table_ColorCard : Json_BasicInfo
{
	private string fileName = string.Empty;
    private Dictionary<int,MT_Data_ColorCard> m_dataArray = new Dictionary<int,MT_Data_ColorCard>();
	/// <summary>
	/// The expected header string for both sources; a mismatch throws.
	/// </summary>
	private const string FILE_MD5_CODE = "B8FD79836D34A381FFF7D6AD79C54B09";

	//读取数据来源
	int datatype = 1;//默认从json读
	public string strMD5Code = string.Empty;
    public MT_Table_ColorCard(string fileName,int type)
    {
		this.fileName = fileName;
        datatype = type;
    }

    public void CheckVersion()
    {
        CheckVersion(datatype);
    }

    /// <summary>
    /// Type 0 stores the binary header string in strMD5Code before comparing it, so
    /// CreateJsonData's output carries it. Type 1 checks whatever CommonVariable.ReadJsonData left
    /// there.
    /// </summary>
    public void CheckVersion(int type)
    {
        if (type == 0)
        {
            byte[] buf = ConversionCommon.GetNormalBuffer(fileName);

            MemoryStream ms = new MemoryStream(buf);
            BinaryReader reader = new BinaryReader(ms);


            int length = reader.ReadInt32();
            int fieldCount = reader.ReadInt32();
            strMD5Code = ConversionCommon.ReadString(reader);
            if (strMD5Code != FILE_MD5_CODE)
            {
				throw new System.Exception("文件"+fileName+"版本验证失败");
            }
        }
        else if(type == 1)
        {
        	CommonVariable.ReadJsonData(fileName, this);
            if (strMD5Code != FILE_MD5_CODE)
            {
				throw new System.Exception("文件"+fileName+"版本验证失败");
            }
        }
    }

    public void Initialize()
    {
        Initialize(datatype);
    }

    /// <summary>
    /// Only type 0 reads entries. The dictionary is cleared first so that a reload replaces the
    /// earlier contents.
    /// </summary>
    public void Initialize(int type)
    {
        if (type == 0)
        {
            m_dataArray.Clear();
            byte[] buf = ConversionCommon.GetNormalBuffer(fileName);

            MemoryStream ms = new MemoryStream(buf);
            BinaryReader reader = new BinaryReader(ms);


            int length = reader.ReadInt32();
            int fieldCount = reader.ReadInt32();
            string md5code = ConversionCommon.ReadString(reader);
            if (md5code != FILE_MD5_CODE)
            {
				throw new System.Exception("文件"+fileName+"版本验证失败");
            }
            // Skips fieldCount position and length pairs to reach the first entry.
            int[] fieldPos = new int[fieldCount];
            int[] fieldLen = new int[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                fieldPos[i] = reader.ReadInt32();
                fieldLen[i] = reader.ReadInt32();
            }
            // Each entry takes a variable number of bytes because of its colour list, so the
            // entries can only be read in sequence.
            for (int k = 0; k < length; k++)
            {
                MT_Data_ColorCard element = new MT_Data_ColorCard();
                element.ReadMemory(reader);
                // A duplicate ID aborts the load. Entries added before it remain.
                if (this.Contains(element.ID))
                {
					throw new System.Exception("文件"+fileName+"有重复项 ID : "+ element.ID);
                }
                else
                {
                    m_dataArray.Add(element.ID, element);
                }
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
    /// Returns null for an ID that is not present.
    /// </summary>
    public MT_Data_ColorCard GetElement(int ID)
    {
        if (m_dataArray.ContainsKey(ID))
        {
            return m_dataArray[ID];
        }
        return null;
    }

    public int Count()
    {
        return m_dataArray.Count;
    }

	public Dictionary<int,MT_Data_ColorCard> Datas()
	{
		return m_dataArray;
	}
	/// <summary>
	/// "version" here is the integer vercode, and the entries follow the dictionary's enumeration
	/// order.
	/// </summary>
	public override Dictionary<string, object> Serialize(int vercode)
	{
		Dictionary<string, object> jdata = new Dictionary<string, object>();
		JsonHelper.SetInteger(jdata,"DataVersionCode",vercode);
        jdata.Set("version",vercode);
		jdata.SetString("strMD5Code",strMD5Code);
        List<MT_Data_ColorCard> list = new List<MT_Data_ColorCard>(m_dataArray.Values);
        List<Dictionary<string, object>> lsdata = list.Select(f => f.Serialize(vercode)).ToList();
        jdata.Set("m_dataArray",lsdata);
		return jdata;
	}
	/// <summary>
	/// The entries are built before the table is cleared. A duplicate ID throws from Add after the
	/// Clear.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> json,int vercode)
	{
		strMD5Code = json.GetString("strMD5Code");
        List<object> objects = json.Get<List<object>>("m_dataArray");
        List<MT_Data_ColorCard> list = objects.Select(f => new MT_Data_ColorCard(f as Dictionary<string, object>,vercode)).ToList();
        m_dataArray.Clear();
        foreach(var item in list)
        {
            m_dataArray.Add(item.ID, item);
        }
	}
    /// <summary>
    /// Converts the binary table to JSON at tableJsonDataPath + "/" + fileName + ".txt".
    /// </summary>
    public void CreateJsonData()
    {
        CheckVersion(0);
        Initialize(0);
        Dictionary<string, object> data = Serialize(ClientConfig.DataVersionCode);

        string path = ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";
        FileHelper.WriteJsonToFile(path, data);
    }
}
