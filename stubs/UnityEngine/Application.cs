// Part of the stand-in for the Unity engine: Application, Debug and the log message types.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        [Obsolete("WebPlayer export is no longer supported in Unity 5.4+.")]
        WindowsWebPlayer = 4,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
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

    // Every message goes to Application.logMessageReceived and nowhere else. Messages from other
    // threads are handed over on the main thread at the start of the next frame.
    public static class Debug
    {
        static readonly List<string[]> s_threaded = new List<string[]>();
        static readonly List<LogType> s_threadedTypes = new List<LogType>();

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
            if (!EngineHost.OnMainThread)
            {
                lock (s_threaded)
                {
                    s_threaded.Add(new string[] { condition, stackTrace });
                    s_threadedTypes.Add(type);
                }
                return;
            }
            Application.Raise(condition, stackTrace, type);
        }

        internal static void FlushThreaded()
        {
            string[][] messages;
            LogType[] types;
            lock (s_threaded)
            {
                if (s_threaded.Count == 0) return;
                messages = s_threaded.ToArray();
                types = s_threadedTypes.ToArray();
                s_threaded.Clear();
                s_threadedTypes.Clear();
            }
            for (int i = 0; i < messages.Length; i++) Application.Raise(messages[i][0], messages[i][1], types[i]);
        }

        internal static void Reset()
        {
            lock (s_threaded)
            {
                s_threaded.Clear();
                s_threadedTypes.Clear();
            }
        }
    }
}
