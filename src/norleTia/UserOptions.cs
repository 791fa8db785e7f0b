// 用户配置（包括用户id和全局控制变量等）

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;

using Utility.Export;

namespace norleTia
{
    /// <summary>
    /// Holds the user's settings and progress in memory and stores them as id/value element pairs
    /// in an XML file under Application.persistentDataPath; loading happens once, on first
    /// Singleton access.
    /// </summary>
    public class UserOptions
    {
        private static UserOptions s_instance = null;
        public static UserOptions Singleton
        {
            get
            {
                if (s_instance == null)
                {
                    // Init runs right after construction, so the first caller sees the saved
                    // values; an instance made with the public constructor skips Init and keeps
                    // the field defaults.
                    s_instance = new UserOptions();
                    s_instance.Init();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Relative path joined to persistentDataPath by both save and load, so they always address
        /// the same file.
        /// </summary>
        private const string UserConfigFile = @"config/user/useroptionscfg.xml";        
        /// <summary>
        /// Set once the file exists and a reader opens, before any element is parsed, so a file
        /// that fails partway still counts as set.
        /// </summary>
        private bool m_bHasSet = false;
        private bool m_bMuteSound = false;
        private string m_strUserId;
        private UInt32 m_unExp = 0;
        private int m_nPlaneId = 0;
        private int m_nAdShowCount = 0; // 记录AD广告出现次数
        /// <summary>
        /// Stays at construction time when the file is missing or has no firstlogintime entry.
        /// </summary>
        private DateTime m_dateTimeFirstLogin = DateTime.Now;
        private bool m_bHasInvitedByFB = false;
        private HashSet<int> m_hashSetStepId = new HashSet<int>();
        // 日志系统
        IXLog m_log = XLog.GetLog<UserOptions>();

        public UserOptions() { }
        public bool HasSet 
        {
            get { return m_bHasSet; }
        }
        public string UserId 
        { 
            get { return m_strUserId; } set { m_strUserId = value; } 
        }
        public bool MuteSound 
        { 
            get { return m_bMuteSound; } set { m_bMuteSound = value; } 
        }
        public UInt32 Exp 
        { 
            get { return m_unExp; } set { m_unExp = value; } 
        }
        public int PlaneId 
        { 
            get { return m_nPlaneId; } set { m_nPlaneId = value; } 
        }
        public int ShowCount 
        { 
            get { return m_nAdShowCount; } set { m_nAdShowCount = value; } 
        }
        public DateTime FirstLoginTime 
        { 
            get { return m_dateTimeFirstLogin; } set { m_dateTimeFirstLogin = value; } 
        }
        public bool HasInvitedByFB
        {
            get { return m_bHasInvitedByFB; }
            set { m_bHasInvitedByFB = value; }
        }
        public HashSet<int> ReachedStepId
        {
            // Returns the live set, so callers add ids to it directly; duplicates are ignored and
            // nothing is written until SaveUserConfig.
            get { return m_hashSetStepId; }
        }

        public void Init()
        {
            // 加载config
            try
            {
                LoadUserConfig();
            }
            catch (Exception e)
            {
                // Any failure, such as an unparsable number, ends the load; fields read before it
                // keep the loaded values and the rest keep their defaults.
                m_log.Fatal(e.ToString());
            }
        }

        public void SaveUserConfig()
        {
            // Rewrites the whole file each time from the current fields, creating the folder first
            // on a fresh install.
            string configFile = string.Format("{0}/{1}",UnityEngine.Application.persistentDataPath, UserConfigFile);
            string dir = System.IO.Path.GetDirectoryName(configFile);
            if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(xmldecl);
            XmlElement root = xmlDoc.CreateElement("root");
            xmlDoc.AppendChild(root);
            XmlElement element = xmlDoc.CreateElement("element");
            element.SetAttribute("id", "userid");
            element.SetAttribute("value", m_strUserId);
            root.AppendChild(element);
            XmlElement element2 = xmlDoc.CreateElement("element");
            element2.SetAttribute("id", "mutesound");
            element2.SetAttribute("value", m_bMuteSound ? "1" : "0");
            root.AppendChild(element2);
            XmlElement element3 = xmlDoc.CreateElement("element");
            element3.SetAttribute("id", "exp");
            element3.SetAttribute("value", m_unExp.ToString());
            root.AppendChild(element3);
            XmlElement element4 = xmlDoc.CreateElement("element");
            element4.SetAttribute("id", "planeid");
            element4.SetAttribute("value", m_nPlaneId.ToString());
            root.AppendChild(element4);
            XmlElement element5 = xmlDoc.CreateElement("element");
            element5.SetAttribute("id", "showcount");
            element5.SetAttribute("value", m_nAdShowCount.ToString());
            root.AppendChild(element5);
            XmlElement element6 = xmlDoc.CreateElement("element");
            element6.SetAttribute("id", "firstlogintime");
            // Only whole seconds survive: a time of 12:30:45.678 is written as 12:30:45; a
            // Local-kind value such as DateTime.Now passes through ToLocalTime unchanged.
            element6.SetAttribute("value", m_dateTimeFirstLogin.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            root.AppendChild(element6);
            XmlElement element7 = xmlDoc.CreateElement("element");
            element7.SetAttribute("id", "hasinvitedbyfb");
            element7.SetAttribute("value", m_bHasInvitedByFB ? "1" : "0");
            root.AppendChild(element7);
            XmlElement element8 = xmlDoc.CreateElement("element");
            element8.SetAttribute("id", "stepids");
            // Joins the ids with commas in the set's enumeration order, e.g. {3, 7, 12} gives
            // 3,7,12; an empty set writes an empty value.
            string value = string.Empty;
            foreach(int id in m_hashSetStepId)
            {
                 if (string.IsNullOrEmpty( value))
                 {
                     value += id.ToString();
                 }
                 else
                 {

                     value = string.Format("{0},{1}", value, id.ToString());
                 }

            }
            element8.SetAttribute("value", value);
            root.AppendChild(element8);
            xmlDoc.Save(configFile);
        }

        private void LoadUserConfig()
        {
            string strPath = string.Format("{0}/{1}", UnityEngine.Application.persistentDataPath, UserConfigFile);
            // No file means a first run: the load returns with defaults and HasSet stays false.
            if (!File.Exists(strPath))
                return;

            // 加载配置
            using (XmlReader reader = XmlReader.Create(strPath))
            {
                if (null == reader)
                {
                    return;
                }                
                m_bHasSet = true;

                // Scans every node and reacts only to start tags named element; the root and all
                // other nodes are skipped.
                while (reader.Read())
                {
                    if (reader.Name == "element" && reader.NodeType == XmlNodeType.Element)
                    {
                        // The id is lowercased so casing in the file does not matter; an element
                        // without an id throws here and Init logs it.
                        string id = reader.GetAttribute("id").ToLower();
                        string value = reader.GetAttribute("value");
                        // Unknown ids fall through without effect, and a repeated scalar id
                        // overwrites the earlier value.
                        switch (id)
                        {
                            case "userid":
                                m_strUserId = value;
                                break;
                            case "mutesound":
                                // Any nonzero integer means true, so 1 or 2 mute and 0 does not;
                                // text that is not an integer throws.
                                m_bMuteSound = Convert.ToInt32(value) != 0;
                                break;
                            case "exp":
                                // Negative or over-range text throws OverflowException, ending the
                                // load.
                                m_unExp = Convert.ToUInt32(value);
                                break;
                            case "planeid":
                                m_nPlaneId = Convert.ToInt32(value);
                                break;
                            case "showcount":
                                m_nAdShowCount = Convert.ToInt32(value);
                                break;
                            case "firstlogintime":
                                // Parsed with the current culture, which reads back the format
                                // written by the save, as the local time it was written in.
                                m_dateTimeFirstLogin = DateTime.Parse(value, null, System.Globalization.DateTimeStyles.AssumeLocal);
                                break;
                            case "hasinvitedbyfb":
                                m_bHasInvitedByFB = Convert.ToInt32(value) != 0;
                                break;
                            case "stepids":
                                // Empty pieces are dropped, so 3,,7 yields 3 and 7 and an empty
                                // value adds nothing; ids are added to whatever the set already
                                // holds.
                                string[] strIds = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string strId in strIds)
                                {
                                    m_hashSetStepId.Add(Convert.ToInt32(strId));
                                }
                                break;

                        }
                    }
                }
            }
        }
    } // class UserOptions
} // namespace norleTia
