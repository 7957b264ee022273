/*
 * Holds one record with an integer key, a title, two image names and a list of integer IDs.
 * ReadMemory fills it from the binary table stream, Deserialize fills it from a JSON dictionary,
 * and Serialize turns it back into a dictionary keyed by field name.
 */
using System.Collections.Generic;
using zalroVex.Data;
using Client.Utils;
using System.IO;
using Client.MiniJson.Extension;

/// <summary>
/// 必须以MT_Data开头，在MT_Table中有对应的存存放结构体
/// </summary>
public class MT_Data_Turorial : Json_BasicInfo
{
    /// <summary>
    /// Both ID and Index return this key, and the owning table rejects a second record with the
    /// same value.
    /// </summary>
    private int m_nIndex;
    private string m_sTitle;
    private string m_sindoor_image;
    private string m_simage;
    private List<int> m_arrayIDS = new List<int>();

    /// <summary>
    /// 数据版本号
    /// </summary>
    public string version = ClientConfig.DataVersion;

    public MT_Data_Turorial()
    {

    }

    public MT_Data_Turorial(Dictionary<string, object> json, int vercode)
    {
        this.Deserialize(json, vercode);
    }

    public int ID { get { return m_nIndex; } }
    public int Index { get { return m_nIndex; } }
    public string Title { get { return m_sTitle; } }
    public string indoor_image { get { return m_sindoor_image; } }
    public string image { get { return m_simage; } }
    public List<int> IDS { get { return m_arrayIDS; } }


    /// <summary>
    /// The order here must match the binary table file: the index, three strings, then a 32-bit
    /// count followed by that many 32-bit IDs. The list is appended to, so this expects a fresh
    /// object, which the table's Initialize supplies.
    /// </summary>
    public void ReadMemory(BinaryReader reader)
    {
        m_nIndex = reader.ReadInt32();
        m_sTitle = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_sindoor_image = Client.TableConversion.ConversionCommon.ReadString(reader);
        m_simage = Client.TableConversion.ConversionCommon.ReadString(reader);
        int len = reader.ReadInt32();
        for (int i = 0; i < len; i++)
        {
            m_arrayIDS.Add(reader.ReadInt32());
        }
    }

    /// <summary>
    /// Keys are the field names written as literal strings, and Deserialize reads back the same
    /// keys. A round trip through these two methods therefore keeps every field.
    /// </summary>
    public override Dictionary<string, object> Serialize(int vercode)
    {
        var json = new Dictionary<string, object>();
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "DataVersionCode", vercode);
        Client.MiniJson.Extension.JsonHelper.Set(json, "version", version);
        Client.MiniJson.Extension.JsonHelper.SetInteger(json, "m_nIndex", m_nIndex);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sTitle", m_sTitle);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_sindoor_image", m_sindoor_image);
        Client.MiniJson.Extension.JsonHelper.SetString(json, "m_simage", m_simage);
        Client.MiniJson.Extension.JsonHelper.SetIntegerList(json, "m_arrayIDS", m_arrayIDS);

        return json;
    }

    public override void Deserialize(Dictionary<string, object> json, int vercode)
    {
        version = Client.MiniJson.Extension.JsonHelper.GetString(json, "version");
        m_nIndex = Client.MiniJson.Extension.JsonHelper.GetInteger(json, "m_nIndex");
        m_sTitle = Client.MiniJson.Extension.JsonHelper.GetString(json, "m_sTitle");
        m_sindoor_image = Client.MiniJson.Extension.JsonHelper.GetString(json, "m_sindoor_image");
        m_simage = Client.MiniJson.Extension.JsonHelper.GetString(json, "m_simage");
        m_arrayIDS = Client.MiniJson.Extension.JsonHelper.GetIntegerList(json, "m_arrayIDS");
    }
}
