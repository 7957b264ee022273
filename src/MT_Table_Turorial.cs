/*
 * Keeps records keyed by ID and converts them between a binary table file, a JSON dictionary and a
 * JSON text file. The constructor's type decides what the parameterless CheckVersion and
 * Initialize do. With 0, the binary header code is checked and every record is decoded with
 * ReadMemory. With 1, the check runs after CommonVariable.ReadJsonData and no records are decoded
 * here. CreateJsonData is the conversion path: binary check, binary load, Serialize, then a write
 * to the JSON data folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using zalroVex.Data;

public class MT_Table_Turorial : Json_BasicInfo
{
    /// <summary>
    /// Both check paths and the binary load compare the file's code string with this value and
    /// throw on any difference.
    /// </summary>
    const string FILE_MD5_CODE = "8291B1006BFE32BAA34804ED6B2FC486";

    string fileName = string.Empty;
    Dictionary<int, MT_Data_Turorial> m_dataArray = new Dictionary<int, MT_Data_Turorial>();
    /// <summary>
    /// Type 0 selects the binary buffer and type 1 the JSON file, and other values make the
    /// parameterless overloads do nothing.
    /// </summary>
    private int datatype = 1;
    public string strMD5Code = string.Empty;

    public MT_Table_Turorial(string fileName,int type)
    {
        this.fileName = fileName;
        this.datatype = type;
    }


    public void CheckVersion()
    {
        CheckVersion(datatype);
    }

    /// <summary>
    /// For type 0 the first two header integers are read and discarded so that the reader lands on
    /// the code string. For type 1, strMD5Code is compared after ReadJsonData, so the check depends
    /// on that call setting the field on this object.
    /// </summary>
    public void CheckVersion(int type)
    {
        //数据检验
        if (type == 0)
        {
            byte[] bytes = Client.TableConversion.ConversionCommon.GetNormalBuffer(fileName);

            MemoryStream stream = new MemoryStream(bytes);
            BinaryReader reader = new BinaryReader(stream);

            reader.ReadInt32();
            reader.ReadInt32();
            strMD5Code = Client.TableConversion.ConversionCommon.ReadString(reader);
            if (strMD5Code != FILE_MD5_CODE)
            {
                throw new System.Exception("文件" + fileName + "版本验证失败");
            }
        }
        else if (type == 1)
        {
            CommonVariable.ReadJsonData(fileName, this);
            if (strMD5Code != FILE_MD5_CODE)
            {
                throw new System.Exception("文件" + fileName + "版本验证失败");
            }
        }
    }

    public void Initialize()
    {
        Initialize(datatype);
    }

    /// <summary>
    /// Reads a record count, a block index size, the code string, the block index pairs and then
    /// the records. Loading happens only for type 0, and the dictionary is cleared first so that
    /// repeated calls do not merge data.
    /// </summary>
    public void Initialize(int type)
    {
        if (type == 0)
        {
            m_dataArray.Clear();

            byte[] bytes = Client.TableConversion.ConversionCommon.GetNormalBuffer(fileName);

            MemoryStream stream = new MemoryStream(bytes);
            BinaryReader reader = new BinaryReader(stream);

            int len = reader.ReadInt32();
            int blockIndexSize = reader.ReadInt32();
            string md5Code = Client.TableConversion.ConversionCommon.ReadString(reader);
            if (md5Code != FILE_MD5_CODE)
            {
                throw new System.Exception("文件" + fileName + "版本验证失败");
            }
            // The position and length pairs are consumed only to advance the reader. With 4
            // blocks, 8 integers (32 bytes) are skipped before the first record.
            int[] postionArray = new int[blockIndexSize];
            int[] lengthArray = new int[blockIndexSize];
            for (int i = 0; i < blockIndexSize; i++)
            {
                postionArray[i] = reader.ReadInt32();
                lengthArray[i] = reader.ReadInt32();
            }

            for (int i = 0; i < len; i++)
            {
                MT_Data_Turorial ga = new MT_Data_Turorial();
                ga.ReadMemory(reader);

                // A second record with the same ID throws and names that ID, and records added
                // earlier remain in the dictionary.
                if (this.Contains(ga.ID))
                {
                    throw new System.Exception("文件" + fileName + "有重复项 ID : " + ga.ID);
                }

                m_dataArray.Add(ga.ID, ga);
            }
        }

    }

    public bool Contains(int ID)
    {
        return m_dataArray.ContainsKey(ID);
    }

    /// <summary>
    /// Returns null when the ID is absent.
    /// </summary>
    public MT_Data_Turorial GetElement(int ID)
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
    /// Hands out the dictionary itself rather than a copy.
    /// </summary>
    public Dictionary<int, MT_Data_Turorial> Datas()
    {
        return m_dataArray;
    }

    /// <summary>
    /// Writes the integer vercode under both DataVersionCode and "version", then stores the
    /// serialized records as a list under "m_dataArray".
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "DataVersionCode", vercode);

        //数据版本号
        Client.MiniJson.Extension.JsonHelper.Set(json, "version", vercode);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "strMD5Code", strMD5Code);

        List<MT_Data_Turorial> dataArray = new List<MT_Data_Turorial>(m_dataArray.Values);
        var arr = dataArray.Select(f => f.Serialize(vercode)).ToList();

        Client.MiniJson.Extension.JsonHelper.Set(json, "m_dataArray", arr);
        return json;
    }


    /// <summary>
    /// Every record is built from its JSON entry before the dictionary is cleared, so a failure
    /// while building leaves the old contents. A repeated ID makes Dictionary.Add throw.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = Client.MiniJson.Extension.JsonHelper.GetString(json, "strMD5Code");

        List<object> data = Client.MiniJson.Extension.JsonHelper.Get<List<object>>(json, "m_dataArray");
        List<MT_Data_Turorial> arr = data.Select(f => {
            return new MT_Data_Turorial(f as Dictionary<string, object>, vercode);
        }).ToList();

        m_dataArray.Clear();

        foreach (MT_Data_Turorial data1 in arr)
        {
            m_dataArray.Add(data1.ID, data1);
        }
    }

    /// <summary>
    /// Both CheckVersion(0) and Initialize(0) fetch the binary buffer before Serialize runs. The
    /// result is written to fileName plus ".txt" under tableJsonDataPath.
    /// </summary>
    public void CreateJsonData()
    {
        CheckVersion(0);
        Initialize(0);

        var dic2 = Serialize(Client.Utils.ClientConfig.DataVersionCode);
        string path2 = Client.TableConversion.ConversionCommon.tableJsonDataPath + "/" + fileName + ".txt";
        Client.Utils.FileHelper.WriteJsonToFile(path2,dic2);
    }

}
