/*
 * Remembers checkbox choices per prompt in PlayerPrefs, stored as 1 or 0 under the key "CheckBox"
 * followed by the prompt id. Only type 1 is stored or read.
 */
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// 用于执行本地的配置文件管理
    /// </summary>
    public class PlayerConfig
    {

        public PlayerConfig()
        {
        }

        public static void addOperate(byte mType, int promptId, bool isChoose)
        {
            if (mType == 1)
            {
                // For promptId 12 the key is "CheckBox12".
                PlayerPrefs.SetInt("CheckBox" + promptId, isChoose ? 1 : 0);

                if (promptId == 5007 && isChoose == true)
                {
                }
            }
        }
        public static bool getOperate(byte type, int promptId)
        {
            if (type == 1)
            {
                // GetInt yields 0 for a key never set, so unseen prompts read as false.
                int i = PlayerPrefs.GetInt("CheckBox" + promptId);
                if (i > 0)
                    return true;
                return false;
            }
            else
                return false;
        }
    }

}
