// Stand-in for UnityEngine.Application and its enums (Unity engine, not available here).
using System.IO;
using System.Net.NetworkInformation;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform
        {
            get { return Settings.Platform; }
        }

        public static string dataPath
        {
            get { return Settings.DataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Settings.StreamingAssetsPath; }
        }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Settings.PersistentDataPath).FullName; }
        }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Settings.TemporaryCachePath).FullName; }
        }

        public static NetworkReachability internetReachability
        {
            // Any usable network interface counts as a local network here, so there are only two
            // answers; Unity can also report a carrier data network on mobile devices.
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void Quit()
        {
            if (PlayerLoop.QuitRequested)
            {
                return;
            }
            PlayerLoop.QuitRequested = true;
            PlayerLoop.RaiseApplicationQuit();
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(name);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall(" + functionName + ") ignored: no web page hosts this player");
        }

        // The thread that runs the player loop; logMessageReceived, as in Unity, hears only that thread.
        internal static int mainThreadId;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null || (mainThreadId != 0 && mainThreadId != System.Environment.CurrentManagedThreadId))
            {
                return;
            }
            foreach (LogCallback one in handler.GetInvocationList())
            {
                try
                {
                    one(condition, stackTrace, type);
                }
                catch (System.Exception e)
                {
                    System.Console.Error.WriteLine("logMessageReceived handler failed: " + e);
                }
            }
        }
    }
}
