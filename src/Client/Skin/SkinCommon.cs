using UnityEngine;

namespace Client.Skin
{
    /// <summary>
    /// Shorthand for SkinManager colours.
    /// </summary>
    public static class SkinCommon
    {
        public static Color GetColor(string key)
        {
            return SkinManager.instance.GetColorFromExcel(key);
        }
    }
}
