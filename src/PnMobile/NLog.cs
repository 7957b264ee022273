/*
 * Thin static wrappers over Unity's Debug log: Log appends the context's string form after a space
 * when a context is given, and LogFormat formats the message before logging it.
 */
using UnityEngine;

namespace PnMobile
{
    public static class NLog
    {
        public static void Log(string message, object context = null)
        {
            Debug.Log(context == null ? message : message + " " + context);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Debug.Log(string.Format(format, args));
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
