// Stand-in for the Unity player's configuration (paths and platform), read from environment variables.
using System;
using System.IO;

namespace UnityEngine.StandIn
{
    public static class Settings
    {
        static string foundRoot;

        static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        public static string RepoRoot
        {
            get
            {
                string root = Env("ZALROVEX_ROOT");
                if (root != null)
                {
                    return Path.GetFullPath(root);
                }
                if (foundRoot == null)
                {
                    foundRoot = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
                }
                return foundRoot;
            }
        }

        static string FindRoot(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "zalroVex.csproj")))
                {
                    return dir.FullName;
                }
            }
            return null;
        }

        public static RuntimePlatform Platform
        {
            get
            {
                string value = Env("UNITY_PLATFORM");
                // Unity reports the platform the player actually runs on; here it is whatever
                // UNITY_PLATFORM names (in any letter case), else WindowsPlayer, whatever the
                // host.
                return value == null ? RuntimePlatform.WindowsPlayer : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true);
            }
        }

        public static string DataPath
        {
            get { return Env("UNITY_DATA_PATH") ?? Path.Combine(RepoRoot, "Assets"); }
        }

        public static string StreamingAssetsPath
        {
            get { return Env("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(DataPath, "StreamingAssets"); }
        }

        public static string RunDir
        {
            get { return Env("ZALROVEX_RUN_DIR") ?? Path.Combine(RepoRoot, "run"); }
        }

        public static string PersistentDataPath
        {
            get { return Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(RunDir, "persistent"); }
        }

        public static string TemporaryCachePath
        {
            get { return Path.Combine(RunDir, "temp"); }
        }

        public static string FileBrowserPath
        {
            get { return Env("CROSSTALES_FB_PATH") ?? ""; }
        }

        public static void EnterRunDir()
        {
            string dir = Path.GetFullPath(RunDir);
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
        }
    }
}
