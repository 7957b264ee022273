// Stand-in for UnityEngine.Debug (Unity engine, not available here): prints to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object consoleLock = new object();

        static void Write(LogType type, string message)
        {
            // Here only errors and exceptions get a stack trace, and it is the whole current
            // Environment.StackTrace, including these logging frames. Unity sets this per log type
            // through Application.SetStackTraceLogType, so its logs and warnings can carry a stack
            // trace too.
            string stackTrace = type == LogType.Error || type == LogType.Exception ? Environment.StackTrace : "";
            lock (consoleLock)
            {
                Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }
    }
}
