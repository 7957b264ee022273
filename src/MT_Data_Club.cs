/*
 * Holds club records (type, number, name, flex, shaft, lengths, loft and lie) and loads them into
 * an ID-keyed table, from either a binary buffer or a JSON text file. MT_Table_Club uses type 0 to
 * read ConversionCommon.GetNormalBuffer and type 1 to go through CommonVariable.ReadJsonData. Both
 * are checked against a fixed header string. For the binary path, call CheckVersion and then
 * Initialize. CreateJsonData runs both on the binary source and writes the result as JSON, and the
 * header string read by CheckVersion(0) is carried into that output through strMD5Code.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.TableConversion;
using Client.MiniJson.Extension;

public class MT_Data_Club : Json_BasicInfo
{
	private int m_nIndex;
	private int m_nClubType;
	private string m_sClubNumber;
	private string m_sClubName;
	private int m_nFlex;
	private int m_nShaft;
	private float m_fClubLength;
	private float m_fGripLength;
	private float m_fLoft;
	private float m_fLie;
/// <summary>
/// Starts as ClientConfig.DataVersion and is then replaced by the "version" value when the record
/// comes from JSON.
/// </summary>
public string version = ClientConfig.DataVersion;
public MT_Data_Club()
{
}
/// <summary>
/// Builds a record from one dictionary in the table's "m_dataArray" list by calling Deserialize.
/// </summary>
public MT_Data_Club(Dictionary<string, object> json,int vercode)
{
	this.Deserialize(json,vercode);
}
/// <summary>
/// ID and Index both return m_nIndex, which MT_Table_Club uses as its dictionary key.
/// </summary>
public int ID { get { return m_nIndex; } }
public int Index { get { return m_nIndex; } }
public int ClubType { get { return m_nClubType; } }
public string ClubNumber { get { return m_sClubNumber; } }
public string ClubName { get { return m_sClubName; } }
public int Flex { get { return m_nFlex; } }
public int Shaft { get { return m_nShaft; } }
public float ClubLength { get { return m_fClubLength; } }
public float GripLength { get { return m_fGripLength; } }
public float Loft { get { return m_fLoft; } }
public float Lie { get { return m_fLie; } }
/// <summary>
/// Record layout: int32 index, int32 club type, two strings, int32 flex, int32 shaft, then four
/// 4-byte floats for club length, grip length, loft and lie. Any change to this order misreads
/// every later field and every later record.
/// </summary>
public void ReadMemory(System.IO.BinaryReader reader)
{
	m_nIndex = reader.ReadInt32();
	m_nClubType = reader.ReadInt32();
	m_sClubNumber = ConversionCommon.ReadString(reader);
	m_sClubName = ConversionCommon.ReadString(reader);
	m_nFlex = reader.ReadInt32();
	m_nShaft = reader.ReadInt32();
	m_fClubLength = reader.ReadSingle();
	m_fGripLength = reader.ReadSingle();
	m_fLoft = reader.ReadSingle();
	m_fLie = reader.ReadSingle();
}
/// <summary>
/// The four float fields go through SetFloat and the ints through SetInteger, under keys named
/// after the backing fields.
/// </summary>
public override Dictionary<string, object> Serialize(int vercode)
{
	Dictionary<string, object> jdata = new Dictionary<string, object>();
	JsonHelper.SetInteger(jdata,"DataVersionCode",vercode);
	jdata.Set("version",version);
	jdata.SetInteger("m_nIndex",m_nIndex);
	jdata.SetInteger("m_nClubType",m_nClubType);
	jdata.SetString("m_sClubNumber",m_sClubNumber);
	jdata.SetString("m_sClubName",m_sClubName);
	jdata.SetInteger("m_nFlex",m_nFlex);
	jdata.SetInteger("m_nShaft",m_nShaft);
	jdata.SetFloat("m_fClubLength",m_fClubLength);
	jdata.SetFloat("m_fGripLength",m_fGripLength);
	jdata.SetFloat("m_fLoft",m_fLoft);
	jdata.SetFloat("m_fLie",m_fLie);
return jdata;
}
/// <summary>
/// Mirrors Serialize key for key, apart from "DataVersionCode", which is not read back.
/// </summary>
public override void Deserialize(Dictionary<string, object> json,int vercode)
{
	version = json.GetString("version");
	m_nIndex = json.GetInteger("m_nIndex");
	m_nClubType = json.GetInteger("m_nClubType");
	m_sClubNumber = json.GetString("m_sClubNumber");
	m_sClubName = json.GetString("m_sClubName");
	m_nFlex = json.GetInteger("m_nFlex");
	m_nShaft = json.GetInteger("m_nShaft");
	m_fClubLength = json.GetFloat("m_fClubLength");
	m_fGripLength = json.GetFloat("m_fGripLength");
	m_fLoft = json.GetFloat("m_fLoft");
	m_fLie = json.GetFloat("m_fLie");
}
}
/// <summary>
/// Keeps MT_Data_Club records in a dictionary keyed by ID.
/// </summary>
public class MT_Table_Club : Json_BasicInfo
{
	private string fileName = string.Empty;
    private Dictionary<int,MT_Data_Club> m_dataArray = new Dictionary<int,MT_Data_Club>();
	/// <summary>
	/// The required header string. Both the binary and the JSON check throw if the source carries a
	/// different value.
	/// </summary>
	private const string FILE_MD5_CODE = "8B1D2163897573DCE276924F69F2E4DB";

	//读取数据来源
	int datatype = 1;//默认从json读
	public string strMD5Code = string.Empty;
    /// <summary>
    /// type becomes the default source for the parameterless overloads: 0 means the binary buffer
    /// and 1 means JSON.
    /// </summary>
    public MT_Table_Club(string fileName,int type)
    {
		this.fileName = fileName;
        datatype = type;
    }

    public void CheckVersion()
    {
        CheckVersion(datatype);
    }

    /// <summary>
    /// Checks only the header and loads no records. Types other than 0 and 1 pass without any
    /// check.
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
            // The binary header string is stored in strMD5Code, so a later Serialize, as in
            // CreateJsonData, writes out the same value that was checked here.
            strMD5Code = ConversionCommon.ReadString(reader);
            if (strMD5Code != FILE_MD5_CODE)
            {
				throw new System.Exception("文件"+fileName+"版本验证失败");
            }
        }
        else if(type == 1)
        {
        	// The test that follows uses strMD5Code as it stands after CommonVariable.ReadJsonData
        	// has been handed this table.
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
    /// Only type 0 loads records. Clearing first lets Initialize be called again without raising
    /// duplicate-ID errors from the earlier load.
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
            // Skips the per-field position and length pairs to reach the records. A fieldCount of
            // 10 consumes 20 int32 values, which is 80 bytes.
            int[] fieldPos = new int[fieldCount];
            int[] fieldLen = new int[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                fieldPos[i] = reader.ReadInt32();
                fieldLen[i] = reader.ReadInt32();
            }
            for (int k = 0; k < length; k++)
            {
                MT_Data_Club element = new MT_Data_Club();
                element.ReadMemory(reader);
                // The first record with a repeated ID stops the load. Records added before it
                // remain in the table.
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
    /// Returns null when the ID is absent.
    /// </summary>
    public MT_Data_Club GetElement(int ID)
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
	/// Returns the table's own dictionary rather than a copy.
	/// </summary>
	public Dictionary<int,MT_Data_Club> Datas()
	{
		return m_dataArray;
	}
	/// <summary>
	/// The table-level "version" is the integer vercode, not a record's version string.
	/// </summary>
	public override Dictionary<string, object> Serialize(int vercode)
	{
		Dictionary<string, object> jdata = new Dictionary<string, object>();
		JsonHelper.SetInteger(jdata,"DataVersionCode",vercode);
        jdata.Set("version",vercode);
		jdata.SetString("strMD5Code",strMD5Code);
        List<MT_Data_Club> list = new List<MT_Data_Club>(m_dataArray.Values);
        List<Dictionary<string, object>> lsdata = list.Select(f => f.Serialize(vercode)).ToList();
        jdata.Set("m_dataArray",lsdata);
		return jdata;
	}
	/// <summary>
	/// The records are built before Clear, so an exception during construction keeps the previous
	/// contents. A duplicate ID throws from Add after the table has been cleared.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> json,int vercode)
	{
		strMD5Code = json.GetString("strMD5Code");
        List<object> objects = json.Get<List<object>>("m_dataArray");
        List<MT_Data_Club> list = objects.Select(f => new MT_Data_Club(f as Dictionary<string, object>,vercode)).ToList();
        m_dataArray.Clear();
        foreach(var item in list)
        {
            m_dataArray.Add(item.ID, item);
        }
	}
    /// <summary>
    /// Loads from binary and saves as JSON under tableJsonDataPath, for example
    /// "&lt;tableJsonDataPath&gt;/Club.txt" when fileName is "Club".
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
