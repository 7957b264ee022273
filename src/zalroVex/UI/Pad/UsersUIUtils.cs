using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    public static class UsersUIUtils
    {
        public static string getUserName(UserInfo info)
        {
            if (info == null || info.userBaseInfo == null) return string.Empty;
            return info.userBaseInfo.getCurrentLanguageShowName();
        }

        public static string getUserName(HitConfigData config)
        {
            return config == null ? string.Empty : getUserName(config.userInfo);
        }

        /// <summary>
        /// Upper-case first name, last name, then email: users sort by name, and two users of the
        /// same name keep distinct keys.
        /// </summary>
        public static string GetUserSortKeyString(UserInfo info)
        {
            if (info == null || info.userBaseInfo == null) return string.Empty;
            UserBaseInfo b = info.userBaseInfo;
            return string.Format("{0}_{1}_{2}", (b.firstName ?? string.Empty).ToUpperInvariant(),
                (b.lastName ?? string.Empty).ToUpperInvariant(), b.email);
        }
    }
}
