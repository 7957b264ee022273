/*
 * Holds one record of the gauge index table: an integer key, a title, max and min values, three
 * type codes, a unit string, three names and three integer lists. A record is filled in one of two
 * ways. ReadMemory fills it from the binary table stream, and the table's Initialize calls it once
 * per record on a fresh instance. Deserialize fills it from a JSON dictionary and is reached
 * through the dictionary constructor. Serialize turns the record back into a dictionary whose keys
 * are the field names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using zalroVex.Data;

/// <summary>
/// 必须以MT_Data开头，在MT_Table中有对应的存存放结构体
/// </summary>
public class MT_Data_TestGaugeIndex : Json_BasicInfo
{
    /// <summary>
    /// Both ID and Index return this key, and the owning table uses ID as its dictionary key, so
    /// two records with the same value cannot share a table.
    /// </summary>
    private int m_nIndex = 0;
    private string m_sTitle;
    private int m_nMax = 0;
    private int m_nMin = 0;
    private string m_sUnitsymbol;
    private int m_nType = 0;
    private int m_nHitDataCounterType = 0;
    private int m_nChangeType = 0;
    private string m_sChangeLeftName;
    private string m_sCenterName;
    private string m_sChangeRightName;
    /// <summary>
    /// The range lists start empty. ReadMemory only appends to them, while Deserialize replaces
    /// them with whatever list the JSON helper returns.
    /// </summary>
    private List<int> m_arrayLeftRange = new List<int>();
    private List<int> m_arrayCenterRange = new List<int>();
    private List<int> m_arrayRightRange = new List<int>();

    /// <summary>
    /// 数据版本号
    /// </summary>
    public string version = Client.Utils.ClientConfig.DataVersion;

    public MT_Data_TestGaugeIndex()
    {

    }

    public MT_Data_TestGaugeIndex(Dictionary<string,object> json,int vercode)
    {
        this.Deserialize(json,vercode);
    }

    public int ID { get{ return m_nIndex; } }
    public int Index { get{ return m_nIndex; } }
    public string Title {    get { return m_sTitle; }    }
    public int Max {    get { return m_nMax; }    }
    public int Min {    get { return m_nMin; }    }
    public string Unitsymbol {    get { return m_sUnitsymbol; }    }
    public int Type {    get { return m_nType; }    }
    public int HitDataCounterType {    get { return m_nHitDataCounterType; }    }
    public int ChangeType{    get { return m_nChangeType; }    }
    public string ChangeLeftName { get { return m_sChangeLeftName; } }
    public string CenterName { get { return m_sCenterName; } }
    public string ChangeRightName { get { return m_sChangeRightName; } }
    /// <summary>
    /// These getters hand out the lists themselves, so a caller that edits a returned list changes
    /// the record.
    /// </summary>
    public List<int> LeftRange { get { return m_arrayLeftRange; } }
    public List<int> CenterRange { get { return m_arrayCenterRange; } }
    public List<int> RightRange { get { return m_arrayRightRange; } }

    /// <summary>
    /// Fields are read in a fixed order that has to match the order the table file was written in.
    /// The table shares one reader for the whole file, so a shift of one field misreads every later
    /// field and record. Lists are appended to, not cleared, so this expects a freshly built
    /// object.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
        m_nIndex = reader.ReadInt32();
        m_sTitle = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_nMax = reader.ReadInt32();
        m_nMin = reader.ReadInt32();
        m_sUnitsymbol = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_nType = reader.ReadInt32();
        m_nHitDataCounterType = reader.ReadInt32();
        m_nChangeType = reader.ReadInt32();
        m_sChangeLeftName = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_sCenterName = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_sChangeRightName = Client.TableConversion.ConversionCommon.ReadString(reader);
        // Each list is a 32-bit count followed by that many 32-bit values. For example, a count of
        // 2 followed by 10 and 20 gives LeftRange [10, 20] and advances the reader 12 bytes. A
        // count of zero or less leaves the list empty.
        int len = reader.ReadInt32();
        for(int i = 0; i < len ; i++)
        {
            m_arrayLeftRange.Add(reader.ReadInt32());
        }
        len = reader.ReadInt32();
        for(int i = 0; i < len ; i++)
        {
            m_arrayCenterRange.Add(reader.ReadInt32());
        }
        len = reader.ReadInt32();
        for(int i = 0; i < len ; i++)
        {
            m_arrayRightRange.Add(reader.ReadInt32());
        }
    }


    /// <summary>
    /// Writes DataVersionCode from the argument and version from the field, then each field under a
    /// key that spells its field name as a literal string. Renaming a field does not rename its
    /// key.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "DataVersionCode", vercode);
        Client.MiniJson.Extension.JsonHelper.Set(json, "version", version);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nIndex", m_nIndex);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sTitle", m_sTitle);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nMax", m_nMax);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nMin", m_nMin);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sUnitsymbol", m_sUnitsymbol);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nType", m_nType);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nHitDataCounterType", m_nHitDataCounterType);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nChangeType", m_nChangeType);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sChangeLeftName", m_sChangeLeftName);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sCenterName", m_sCenterName);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sChangeRightName", m_sChangeRightName);
        Client.MiniJson.Extension.JsonHelper.SetIntegerList(json, "m_arrayLeftRange", m_arrayLeftRange);
        Client.MiniJson.Extension.JsonHelper.SetIntegerList(json, "m_arrayCenterRange", m_arrayCenterRange);
        Client.MiniJson.Extension.JsonHelper.SetIntegerList(json, "m_arrayRightRange", m_arrayRightRange);

        return json;
    }

    /// <summary>
    /// Reads back the keys that Serialize writes, apart from DataVersionCode, so a dictionary
    /// produced by Serialize restores every field.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> json,int vercode)
    {
        version = Client.MiniJson.Extension.JsonHelper.GetString(json,"version");
        m_nIndex = Client.MiniJson.Extension.JsonHelper.GetInteger(json,"m_nIndex");
        m_sTitle = Client.MiniJson.Extension.JsonHelper.GetString(json,"m_sTitle");
        m_nMax = Client.MiniJson.Extension.JsonHelper.GetInteger(json,"m_nMax");
        m_nMin = Client.MiniJson.Extension.JsonHelper.GetInteger(json,"m_nMin");
        m_sUnitsymbol = Client.MiniJson.Extension.JsonHelper.GetString(json,"m_sUnitsymbol");
        m_nType = Client.MiniJson.Extension.JsonHelper.GetInteger(json,"m_nType");
        m_nHitDataCounterType = Client.MiniJson.Extension.JsonHelper.GetInteger(json,"m_nHitDataCounterType");
        m_nChangeType = Client.MiniJson.Extension.JsonHelper.GetInteger(json,"m_nChangeType");
        m_sChangeLeftName = Client.MiniJson.Extension.JsonHelper.GetString(json,"m_sChangeLeftName");
        m_sCenterName = Client.MiniJson.Extension.JsonHelper.GetString(json,"m_sCenterName");
        m_sChangeRightName = Client.MiniJson.Extension.JsonHelper.GetString(json,"m_sChangeRightName");
        m_arrayLeftRange = Client.MiniJson.Extension.JsonHelper.GetIntegerList(json,"m_arrayLeftRange");
        m_arrayCenterRange = Client.MiniJson.Extension.JsonHelper.GetIntegerList(json,"m_arrayCenterRange");
        m_arrayRightRange = Client.MiniJson.Extension.JsonHelper.GetIntegerList(json,"m_arrayRightRange");
    }
}
