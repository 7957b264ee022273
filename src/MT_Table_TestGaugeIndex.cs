/*
 * Loads gauge index records into a dictionary keyed by record ID and converts them from a binary
 * table file into a JSON text file. The datatype given to the constructor picks the path for the
 * parameterless CheckVersion and Initialize. Type 0 reads the binary buffer, checks its embedded
 * code against FILE_MD5_CODE and decodes each record. Type 1 leaves the filling to
 * CommonVariable.ReadJsonData, and Initialize does nothing for it. CreateJsonData runs the binary
 * check, the binary load and Serialize, then writes the result under the JSON data folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using zalroVex.Data;

public class MT_Table_TestGaugeIndex : Json_BasicInfo
{
    /// <summary>
    /// This is the expected code stored in the table file's header, and both the binary and the
    /// JSON checks throw when the file's code differs from it.
    /// </summary>
    const string FILE_MD5_CODE = "D12676F7ECC561A1C68DC056AA12B741";

    string fileName = string.Empty;
    Dictionary<int, MT_Data_TestGaugeIndex> m_dataArray = new Dictionary<int, MT_Data_TestGaugeIndex>();
    /// <summary>
    /// Chooses the source format for the parameterless overloads: 0 means the binary buffer and 1
    /// means the JSON file. Any other value makes both overloads return without doing anything.
    /// </summary>
    private int datatype = 1;
    public string strMD5Code = string.Empty;

    public MT_Table_TestGaugeIndex(string fileName,int type)
    {
        this.fileName = fileName;
        this.datatype = type;
    }


    public void CheckVersion()
    {
        CheckVersion(datatype);
    }

    /// <summary>
    /// With type 0 only the header is read: the first two integers are skipped to reach the code
    /// string. With type 1 the comparison runs after ReadJsonData, so it passes only if that call
    /// sets strMD5Code on this object.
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
    /// The binary layout is: record count, block index size, code string, one position and one
    /// length integer per block, then the records back to back. Only type 0 loads, and the
    /// dictionary is cleared first, so a second call replaces the contents rather than merging.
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
            // The block index pairs are read only to move the reader past them. For example, a
            // block index size of 3 consumes 6 integers (24 bytes), so the first record starts
            // right after them.
            int[] postionArray = new int[blockIndexSize];
            int[] lengthArray = new int[blockIndexSize];
            for (int i = 0; i < blockIndexSize; i++)
            {
                postionArray[i] = reader.ReadInt32();
                lengthArray[i] = reader.ReadInt32();
            }

            for (int i = 0; i < len; i++)
            {
                MT_Data_TestGaugeIndex ga = new MT_Data_TestGaugeIndex();
                ga.ReadMemory(reader);

                // A repeated ID stops the load with an exception naming that ID, and records added
                // before it stay in the dictionary.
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
    /// Returns null for an unknown ID instead of throwing.
    /// </summary>
    public MT_Data_TestGaugeIndex GetElement(int ID)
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
    /// Returns the live dictionary, so changes a caller makes to it change this table.
    /// </summary>
    public Dictionary<int, MT_Data_TestGaugeIndex> Datas()
    {
        return m_dataArray;
    }

    /// <summary>
    /// Here "version" receives the integer vercode rather than a string field. Each record is
    /// serialized with the same vercode into the "m_dataArray" list.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "DataVersionCode", vercode);

        //数据版本号
        Client.MiniJson.Extension.JsonHelper.Set(json, "version", vercode);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "strMD5Code", strMD5Code);

        List<MT_Data_TestGaugeIndex> dataArray = new List<MT_Data_TestGaugeIndex>(m_dataArray.Values);
        var arr = dataArray.Select(f => f.Serialize(vercode)).ToList();

        Client.MiniJson.Extension.JsonHelper.Set(json, "m_dataArray", arr);
        return json;
    }


    /// <summary>
    /// Each entry of "m_dataArray" is rebuilt through the record's dictionary constructor before
    /// the old contents are cleared. A failure while building therefore leaves the dictionary as it
    /// was, and a duplicate ID makes Dictionary.Add throw.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        strMD5Code = Client.MiniJson.Extension.JsonHelper.GetString(json, "strMD5Code");

        List<object> data = Client.MiniJson.Extension.JsonHelper.Get<List<object>>(json, "m_dataArray");
        List<MT_Data_TestGaugeIndex> arr = data.Select(f => {
            return new MT_Data_TestGaugeIndex(f as Dictionary<string, object>, vercode);
        }).ToList();

        m_dataArray.Clear();

        foreach (MT_Data_TestGaugeIndex data1 in arr)
        {
            m_dataArray.Add(data1.ID, data1);
        }
    }

    /// <summary>
    /// CheckVersion(0) and Initialize(0) each fetch the binary buffer. The output file is named
    /// after fileName with ".txt" appended, inside tableJsonDataPath.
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
