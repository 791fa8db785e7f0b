using System;
using System.IO;

namespace Utility.Export
{
    public interface IXLog
    {
        void Debug(string strMsg);
        void Error(string strMsg);
        void Fatal(string strMsg);
    }

    /// <summary>
    /// The game's log: every line goes to the console and, once Init has run, to a file under the
    /// persistent data path. It never writes through Debug.Log, because ClientMain forwards Unity's
    /// log into it.
    /// </summary>
    public class XLog
    {
        private const string LogFile = "log/game.log";
        private static StreamWriter s_writer = null;
        private static IXLog s_log = null;

        protected XLog()
        {
        }

        public static IXLog Log
        {
            get
            {
                if (null == s_log)
                {
                    s_log = new Logger("XLog");
                }
                return s_log;
            }
        }

        public static void Init()
        {
            Close();
            string strPath = Path.Combine(UnityEngine.Application.persistentDataPath, LogFile);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            s_writer = new StreamWriter(new FileStream(strPath, FileMode.Create, FileAccess.Write, FileShare.Read));
            s_writer.AutoFlush = true;
        }

        public static void Close()
        {
            if (null != s_writer)
            {
                s_writer.Dispose();
                s_writer = null;
            }
        }

        public static IXLog GetLog<T>()
        {
            return new Logger(typeof(T).Name);
        }

        private static void Write(string strLevel, string strName, string strMsg)
        {
            string strLine = string.Format("{0:HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, strLevel, strName, strMsg);
            Console.WriteLine(strLine);
            if (null != s_writer)
            {
                s_writer.WriteLine(strLine);
            }
        }

        private class Logger : IXLog
        {
            private string m_strName;

            public Logger(string strName)
            {
                m_strName = strName;
            }

            public void Debug(string strMsg)
            {
                Write("Debug", m_strName, strMsg);
            }

            public void Error(string strMsg)
            {
                Write("Error", m_strName, strMsg);
            }

            public void Fatal(string strMsg)
            {
                Write("Fatal", m_strName, strMsg);
            }
        }
    }
}

namespace Utility
{
    /// <summary>
    /// The same log, under the name some scripts use.
    /// </summary>
    public class XLog : Utility.Export.XLog
    {
    }
}

/// <summary>
/// The same log, reached without a using.
/// </summary>
public class XLog : Utility.Export.XLog
{
}
