using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Leveled log on top of Debug.Log: a message is printed when its level is at least the level
    /// set with setLogLevel (INFO prints everything, ERROR only errors).
    /// </summary>
    public class LogManager : MonoSingleton<LogManager>
    {
        public enum LOGLEVEL
        {
            INFO = 0,
            WARNING = 1,
            ERROR = 2,
        }

        private LOGLEVEL logLevel = LOGLEVEL.INFO;

        public static LogManager GetInstance()
        {
            return Instance;
        }

        public void setLogLevel(LOGLEVEL level)
        {
            logLevel = level;
        }

        public void info(string format, params object[] args)
        {
            if (logLevel <= LOGLEVEL.INFO)
            {
                Debug.Log(Format(format, args));
            }
        }

        public void warning(string format, params object[] args)
        {
            if (logLevel <= LOGLEVEL.WARNING)
            {
                Debug.LogWarning(Format(format, args));
            }
        }

        public void error(string format, params object[] args)
        {
            if (logLevel <= LOGLEVEL.ERROR)
            {
                Debug.LogError(Format(format, args));
            }
        }

        // Without arguments the text is printed as given, so braces in it need no escaping.
        private static string Format(string format, object[] args)
        {
            return (args == null || args.Length == 0) ? format : string.Format(format, args);
        }
    }
}
