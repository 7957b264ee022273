// Stand-in for Crosstales.FB.FileBrowser (File Browser, a Unity asset, not available here).
// The folder "chosen" is the setting UnityEngine.StandIn.Settings.FileBrowserPath; empty means cancelled.
using System.IO;

namespace Crosstales.FB
{
    public static class FileBrowser
    {
        public static string OpenSingleFolder(string title = "Select Folder", string directory = "")
        {
            string path = UnityEngine.StandIn.Settings.FileBrowserPath;
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetFullPath(path);
        }
    }
}
