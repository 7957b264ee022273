using zalroVex;

namespace Client.Language
{
    /// <summary>
    /// Shorthands for LocalLanguage texts.
    /// </summary>
    public static class LanguageCommon
    {
        // EnumClub names by value; Driver and _1_Wood share Wood's value.
        private static readonly string[] ClubNames = { "Wood", "Iron", "PW", "UW", "SW", "LW", "Hybrid", "Wedge" };

        public static string GetValue(string key)
        {
            return LocalLanguage.instance.GetValue(key);
        }

        /// <summary>
        /// Club type name, from the row "Common.Club.&lt;type&gt;" (e.g. "Common.Club.Iron").
        /// </summary>
        public static string getClubTextByEnum(EnumClub type)
        {
            int index = (int)type;
            string name = (index >= 0 && index < ClubNames.Length) ? ClubNames[index] : type.ToString();
            return GetValue("Common.Club." + name);
        }
    }
}
