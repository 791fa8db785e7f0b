// Part of the stand-in for the Unity engine: Application, Debug and the log message types.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        [Obsolete("WebPlayer export is no longer supported in Unity 5.4+.")]
        WindowsWebPlayer = 4,
        WindowsEditor = 7,
        Android = 11,
        LinuxEditor = 16
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }

        public static bool isEditor { get { return true; } }

        public static string dataPath { get; private set; } = "";

        public static string persistentDataPath { get; private set; } = "";

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string loadedLevelName { get; internal set; } = "";

        // Loads at the end of the current frame: every root object not kept with
        // DontDestroyOnLoad is destroyed, then OnLevelWasLoaded goes to the scripts.
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLevel(name);
        }

        // Ignored, as in the editor; the host decides when the player closes.
        public static void Quit()
        {
        }

        internal static void Reset(string data, string persistent)
        {
            dataPath = data ?? "";
            persistentDataPath = persistent ?? "";
            loadedLevelName = "";
            logMessageReceived = null;
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try
                {
                    h(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    // A failing log handler cannot be reported through the log itself.
                    Console.Error.WriteLine("logMessageReceived handler failed: " + e);
                }
            }
        }
    }

    // Every message goes to Application.logMessageReceived and nowhere else.
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Trace()); }

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static string Trace()
        {
            return new StackTrace(2, true).ToString();
        }

        static void Write(LogType type, string condition, string stackTrace)
        {
            Application.Raise(condition, stackTrace, type);
        }
    }
}
