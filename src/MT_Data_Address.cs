/*
 * Holds address records and loads them into an ID-keyed table, from either a binary buffer or a
 * JSON text file. MT_Table_Address picks a source from its type code: 0 reads the binary buffer
 * from ConversionCommon.GetNormalBuffer, and 1 goes through CommonVariable.ReadJsonData. Both
 * sources are checked against a fixed header string before they are used. For the binary path,
 * call CheckVersion first and then Initialize. CreateJsonData runs that pair on the binary source
 * and writes the table out as JSON, which turns a binary table into the JSON form the type-1 path
 * reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.TableConversion;
using Client.MiniJson.Extension;

public class MT_Data_Address : Json_BasicInfo
{
	private int m_nIndex;
	private string m_sname;
	private string m_sfull_name;
	private string m_sparent;
	private string m_stree_path;
	private string m_scountry_code;
	private string m_stype;
	private string m_screate_date;
	private string m_supdate_date;
/// <summary>
/// Starts as ClientConfig.DataVersion, is replaced by whatever Deserialize finds under "version",
/// and is written back out by Serialize.
/// </summary>
public string version = ClientConfig.DataVersion;
public MT_Data_Address()
{
}
/// <summary>
/// Builds a record straight from one entry of a table's "m_dataArray" list by handing the
/// dictionary to Deserialize.
/// </summary>
public MT_Data_Address(Dictionary<string, object> json,int vercode)
{
	this.Deserialize(json,vercode);
}
/// <summary>
/// ID and Index both return m_nIndex, and the table uses this value as its dictionary key.
/// </summary>
public int ID { get { return m_nIndex; } }
public int Index { get { return m_nIndex; } }
public string name { get { return m_sname; } }
public string full_name { get { return m_sfull_name; } }
public string parent { get { return m_sparent; } }
public string tree_path { get { return m_stree_path; } }
public string country_code { get { return m_scountry_code; } }
public string type { get { return m_stype; } }
public string create_date { get { return m_screate_date; } }
public string update_date { get { return m_supdate_date; } }
/// <summary>
/// Reads one record in a fixed order: an int32 index followed by eight strings through
/// ConversionCommon.ReadString. The order must match the binary layout exactly, because nothing
/// marks where one field ends and the next begins. On return the reader is positioned at the start
/// of the next record.
/// </summary>
public void ReadMemory(System.IO.BinaryReader reader)
{
	m_nIndex = reader.ReadInt32();
	m_sname = ConversionCommon.ReadString(reader);
	m_sfull_name = ConversionCommon.ReadString(reader);
	m_sparent = ConversionCommon.ReadString(reader);
	m_stree_path = ConversionCommon.ReadString(reader);
	m_scountry_code = ConversionCommon.ReadString(reader);
	m_stype = ConversionCommon.ReadString(reader);
	m_screate_date = ConversionCommon.ReadString(reader);
	m_supdate_date = ConversionCommon.ReadString(reader);
}
/// <summary>
/// Each key is the backing field's name. "DataVersionCode" comes from the vercode argument, while
/// "version" comes from this record's own version field.
/// </summary>
public override Dictionary<string, object> Serialize(int vercode)
{
	Dictionary<string, object> jdata = new Dictionary<string, object>();
	JsonHelper.SetInteger(jdata, "DataVersionCode", vercode);
	jdata.Set("version",version);
	jdata.SetInteger("m_nIndex",m_nIndex);
	jdata.SetString("m_sname",m_sname);
	jdata.SetString("m_sfull_name",m_sfull_name);
	jdata.SetString("m_sparent",m_sparent);
	jdata.SetString("m_stree_path",m_stree_path);
	jdata.SetString("m_scountry_code",m_scountry_code);
	jdata.SetString("m_stype",m_stype);
	jdata.SetString("m_screate_date",m_screate_date);
	jdata.SetString("m_supdate_date",m_supdate_date);
return jdata;
}
/// <summary>
/// Reads back every key that Serialize writes except "DataVersionCode".
/// </summary>
public override void Deserialize(Dictionary<string, object> json,int vercode)
{
	version = json.GetString("version");
	m_nIndex = json.GetInteger("m_nIndex");
	m_sname = json.GetString("m_sname");
	m_sfull_name = json.GetString("m_sfull_name");
	m_sparent = json.GetString("m_sparent");
	m_stree_path = json.GetString("m_stree_path");
	m_scountry_code = json.GetString("m_scountry_code");
	m_stype = json.GetString("m_stype");
	m_screate_date = json.GetString("m_screate_date");
	m_supdate_date = json.GetString("m_supdate_date");
}
}
/// <summary>
/// Keeps MT_Data_Address records in a dictionary keyed by ID, so lookups are by ID rather than by
/// file order.
/// </summary>
public class MT_Table_Address : Json_BasicInfo
{
	private string fileName = string.Empty;
    private Dictionary<int,MT_Data_Address> m_dataArray = new Dictionary<int,MT_Data_Address>();
	/// <summary>
	/// The header string that both CheckVersion and Initialize require; a file carrying any other
	/// value is rejected with an exception.
	/// </summary>
	private const string FILE_MD5_CODE = "1782C3D57048B051826E0D7706317AE9";

	//读取数据来源
	int datatype = 1;//默认从json读
	/// <summary>
	/// Checked by the JSON path of CheckVersion, written by Serialize and restored by Deserialize.
	/// </summary>
	public string strMD5Code = string.Empty;
    /// <summary>
    /// type becomes the default source for the parameterless CheckVersion and Initialize: 0 means
    /// the binary buffer and 1 means JSON.
    /// </summary>
    public MT_Table_Address(string fileName,int type)
    {
		this.fileName = fileName;
        datatype = type;
    }

    public void CheckVersion()
    {
        CheckVersion(datatype);
    }

    /// <summary>
    /// Verifies the source without loading records. A type other than 0 or 1 does nothing and
    /// throws nothing.
    /// </summary>
    public void CheckVersion(int type)
    {
        if (type == 0)
        {
            byte[] buf = ConversionCommon.GetNormalBuffer(fileName);

            MemoryStream ms = new MemoryStream(buf);
            BinaryReader reader = new BinaryReader(ms);


            // The binary header is an int32 record count, an int32 field count and a header
            // string. Here that string is read into a local and compared against the expected
            // value.
            int length = reader.ReadInt32();
            int fieldCount = reader.ReadInt32();
            string md5code = ConversionCommon.ReadString(reader);
            if (md5code != FILE_MD5_CODE)
            {
				throw new System.Exception("文件"+fileName+"版本验证失败");
            }
        }
        else if(type == 1)
        {
        	// The comparison uses strMD5Code as it stands after CommonVariable.ReadJsonData has
        	// been given this table.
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
    /// Only type 0 reads records here. The dictionary is cleared first, so a repeat call replaces
    /// the earlier contents instead of colliding with them.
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
            // The field table is fieldCount pairs of int32 values, read only to move the reader
            // past them to the first record. For example, a fieldCount of 9 consumes 18 ints,
            // which is 72 bytes.
            int[] fieldPos = new int[fieldCount];
            int[] fieldLen = new int[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                fieldPos[i] = reader.ReadInt32();
                fieldLen[i] = reader.ReadInt32();
            }
            // Reads exactly length records back to back. Each MT_Data_Address.ReadMemory call
            // leaves the reader at the start of the following record.
            for (int k = 0; k < length; k++)
            {
                MT_Data_Address element = new MT_Data_Address();
                element.ReadMemory(reader);
                // A repeated ID throws with that ID in the message. Records read before it stay in
                // the already-cleared dictionary.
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
    /// Returns null for an unknown ID instead of throwing.
    /// </summary>
    public MT_Data_Address GetElement(int ID)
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

	/// <summary>
	/// Hands back the live dictionary, so any changes a caller makes show up in this table.
	/// </summary>
	public Dictionary<int,MT_Data_Address> Datas()
	{
		return m_dataArray;
	}
	/// <summary>
	/// At table level, "version" holds the numeric vercode. Records are written in the order the
	/// dictionary enumerates its values.
	/// </summary>
	public override Dictionary<string, object> Serialize(int vercode)
	{
		Dictionary<string, object> jdata = new Dictionary<string, object>();
		JsonHelper.SetInteger(jdata,"DataVersionCode",vercode);
        jdata.Set("version",vercode);
		jdata.SetString("strMD5Code",strMD5Code);
        List<MT_Data_Address> list = new List<MT_Data_Address>(m_dataArray.Values);
        List<Dictionary<string, object>> lsdata = list.Select(f => f.Serialize(vercode)).ToList();
        jdata.Set("m_dataArray",lsdata);
		return jdata;
	}
	/// <summary>
	/// The whole list is built before Clear, so a failure while building records leaves the old
	/// contents in place. A duplicate ID makes Dictionary.Add throw after the Clear, which leaves
	/// the table partly filled.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> json,int vercode)
	{
		strMD5Code = json.GetString("strMD5Code");
        List<object> objects = json.Get<List<object>>("m_dataArray");
        List<MT_Data_Address> list = objects.Select(f => new MT_Data_Address(f as Dictionary<string, object>,vercode)).ToList();
        m_dataArray.Clear();
        foreach(var item in list)
        {
            m_dataArray.Add(item.ID, item);
        }
	}
    /// <summary>
    /// Checks the binary header, loads the records and then serializes them with
    /// ClientConfig.DataVersionCode. For a fileName of "Address" the output goes to
    /// tableJsonDataPath + "/Address.txt".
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
