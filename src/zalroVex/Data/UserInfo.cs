using System;
using System.Collections.Generic;
using Client.MiniJson.Extension;

namespace zalroVex.Data
{
    /// <summary>
    /// One user: identity, body sizes and bag. The sync state of the record lives in
    /// userBaseInfo.syncVersion; syncVersion here is the same object.
    /// </summary>
    [Serializable]
    public class UserInfo : Json_BasicInfo
    {
        public UserBaseInfo userBaseInfo;
        public BodyInfo bodyInfo;
        public BagInfo bagInfo;

        public UserInfo()
        {
            userBaseInfo = new UserBaseInfo();
            bodyInfo = new BodyInfo();
            bagInfo = new BagInfo();
        }

        /// <summary>
        /// Parts missing from the json are created new, so a read user always has all three.
        /// </summary>
        public UserInfo(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public SyncVersion syncVersion
        {
            get { return userBaseInfo.syncVersion; }
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Set("userBaseInfo", userBaseInfo.Serialize(vercode));
            dic.Set("bodyInfo", bodyInfo.Serialize(vercode));
            dic.Set("bagInfo", bagInfo.Serialize(vercode));
            return dic;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            userBaseInfo = new UserBaseInfo(json.Get<Dictionary<string, object>>("userBaseInfo"), vercode);
            bodyInfo = new BodyInfo(json.Get<Dictionary<string, object>>("bodyInfo"), vercode);
            Dictionary<string, object> bagJson = json.Get<Dictionary<string, object>>("bagInfo");
            bagInfo = bagJson != null ? new BagInfo(bagJson, vercode) : new BagInfo();
        }
    }
}
