using System;
using Client.MiniJson;
using Client.MiniJson.Extension;
/// <summary>
/// Common fields sent with each sync request; zalrovex_type is fixed from the client type when the
/// object is built.
/// </summary>
[System.Serializable]
public class NetBaseConfig {
    public string zalrovex_version = string.Empty;
    public string guid = string.Empty;
    public string client_info = string.Empty;
    public string zalrovex_type = Client.Utils.ClientConfig.clientType.ToString();
}
