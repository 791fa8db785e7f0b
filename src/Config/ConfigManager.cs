/*
 * Reads game settings from an XML file into a ConfigData that a singleton holds, then asks the
 * plane and item managers to load their own configuration. Init calls LoadXml. LoadXml opens the
 * file through ResourceManager and CustomFileReader and passes each Config element under Root to
 * ConfigData.Load. Load matches child element names without regard to case and overwrites the
 * matching field, so when a setting repeats, the last one read wins. A failure anywhere in loading
 * is logged and ends the load, and settings not read yet keep their defaults of zero or null.
 */
using System;
using System.Xml;
using Common;
using Client.Data;
using Client.Item;
using Client.Plane;
using UnityAssetEx.Export;

namespace Config
{
    /// <summary>
    /// Holds the values read from Config elements. A field keeps its default until an element with
    /// its name is read.
    /// </summary>
    class ConfigData
    {
        private uint m_nPlaneAICount;
        public uint PlaneAICount { get { return m_nPlaneAICount; } set { m_nPlaneAICount = value; } }

        private float m_fItemSpeed;
        public float ItemSpeed { get { return m_fItemSpeed; } set { m_fItemSpeed = value; } }

        private int m_nItemHP;
        public int ItemHP { get { return m_nItemHP; } set { m_nItemHP = value; } }

        private string m_strMusic_BGM;
        public string Music_BGM { get { return m_strMusic_BGM; } set { m_strMusic_BGM = value; } }
        private string m_strMusic_Drug;
        public string Music_Drug { get { return m_strMusic_Drug; } set { m_strMusic_Drug = value; } }
        private string m_strMusic_PickItem;
        public string Music_PickItem { get { return m_strMusic_PickItem; } set { m_strMusic_PickItem = value; } }
        private string m_strMusic_BeAttack;
        public string Music_BeAttack { get { return m_strMusic_BeAttack; } set { m_strMusic_BeAttack = value; } }
        private string m_strMusic_Bomb;
        public string Music_Bomb { get { return m_strMusic_Bomb; } set { m_strMusic_Bomb = value; } }
        private string m_strMusic_Warn;
        public string Music_Warn { get { return m_strMusic_Warn; } set { m_strMusic_Warn = value; } }
        private string m_strMusic_2Kill;
        public string Music_2Kill { get { return m_strMusic_2Kill; } set { m_strMusic_2Kill = value; } }
        private string m_strMusic_3Kill;
        public string Music_3Kill { get { return m_strMusic_3Kill; } set { m_strMusic_3Kill = value; } }
        private string m_strMusic_4Kill;
        public string Music_4Kill { get { return m_strMusic_4Kill; } set { m_strMusic_4Kill = value; } }
        private string m_strMusic_5Kill;
        public string Music_5Kill { get { return m_strMusic_5Kill; } set { m_strMusic_5Kill = value; } }
        private string m_strMusic_6Kill;
        public string Music_6Kill { get { return m_strMusic_6Kill; } set { m_strMusic_6Kill = value; } }
        private string m_strMusic_Btn;
        public string Music_Btn { get { return m_strMusic_Btn; } set { m_strMusic_Btn = value; } }
        private float m_fScreenRatio;
        public float ScreenRatio { get { return m_fScreenRatio; } set { m_fScreenRatio = value; } }

        /// <summary>
        /// Returns false only for a null node. It returns true even when no child matched, because
        /// unknown element names fall through the switch without effect.
        /// </summary>
        public bool Load(XmlNode configNode)
        {
            if (null == configNode)
            {
                return false;
            }

            foreach (XmlNode childNode in configNode.ChildNodes)
            {
                // The name is lowercased before matching, so "PlaneAICount" and "planeaicount"
                // reach the same case.
                switch (childNode.Name.ToLower())
                {
                    case "planeaicount":
                        {
                            // Fractions are read with a point whatever the culture. The number
                            // conversions throw on text that can't be parsed. That exception
                            // escapes Load and is caught by LoadXml, which stops the rest of the
                            // file.
                            PlaneAICount = System.Convert.ToUInt32(childNode.InnerText);
                            break;
                        }
                    case "itemspeed":
                        {
                            // The text is parsed as a double and then narrowed to float; "2.5"
                            // gives 2.5f.
                            this.ItemSpeed = (float)System.Convert.ToDouble(childNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        }
                    case "itemhp":
                        {
                            this.ItemHP = System.Convert.ToInt32(childNode.InnerText);
                            break;
                        }
                    case "music_bgm":
                        {
                            // The element's inner text is stored as it is, with no trimming, and
                            // an empty element gives an empty string.
                            this.Music_BGM = childNode.InnerText;
                            break;
                        }
                    case "music_drug":
                        {
                            this.Music_Drug = childNode.InnerText;
                            break;
                        }
                    case "music_pickitem":
                        {
                            this.Music_PickItem = childNode.InnerText;
                            break;
                        }
                    case "music_beattack":
                        {
                            this.Music_BeAttack = childNode.InnerText;
                            break;
                        }
                    case "music_bomb":
                        {
                            this.Music_Bomb = childNode.InnerText;
                            break;
                        }
                    case "music_warn":
                        {
                            this.Music_Warn = childNode.InnerText;
                            break;
                        }
                    case "music_2kill":
                        {
                            this.Music_2Kill = childNode.InnerText;
                            break;
                        }
                    case "music_3kill":
                        {
                            this.Music_3Kill = childNode.InnerText;
                            break;
                        }
                    case "music_4kill":
                        {
                            this.Music_4Kill = childNode.InnerText;
                            break;
                        }
                    case "music_5kill":
                        {
                            this.Music_5Kill = childNode.InnerText;
                            break;
                        }
                    case "music_6kill":
                        {
                            this.Music_6Kill = childNode.InnerText;
                            break;
                        }
                    case "music_btn":
                        {
                            this.Music_Btn = childNode.InnerText;
                            break;
                        }
                    case "screenratio":
                        {
                            // This is parsed the same way as ItemSpeed, so it also accepts only a
                            // point as the decimal separator.
                            this.ScreenRatio = (float)System.Convert.ToDouble(childNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// The singleton owner of the configuration. Other code reads values through MyConfigData or
    /// the three getters.
    /// </summary>
    class ConfigManager : Singleton<ConfigManager>
    {
        /// <summary>
        /// ConfigData is created up front, so the getters return zero or null defaults before Init
        /// or after a failed load rather than throwing.
        /// </summary>
        private ConfigData m_ConfigData = new ConfigData();
        public ConfigData MyConfigData { get { return m_ConfigData; } }

        private Utility.Export.IXLog m_log = XLog.GetLog<ConfigManager>();

        /// <summary>
        /// The two LoadConfig calls run after LoadXml returns, whether or not the XML loaded.
        /// LoadXml logs its own failures and returns normally.
        /// </summary>
        public void Init()
        {
            string strConfigFile = "config/config.xml";

            // The debug line that follows reports whatever values the load reached, defaults
            // included.
            LoadXml(strConfigFile);
            m_log.Debug(string.Format("PlaneAICount:{0} ItemSpeed:{1} ItemHP:{2} ScreenRatio:{3}", m_ConfigData.PlaneAICount, m_ConfigData.ItemSpeed, m_ConfigData.ItemHP, m_ConfigData.ScreenRatio));

            PlaneManager.singleton.LoadConfig();
            Client.Item.ItemManager.singleton.LoadConfig();
        }

        public void LoadXml(string strConfigFile)
        {
            if (string.IsNullOrEmpty(strConfigFile))
            {
                m_log.Error("LoadXml:string.IsNullOrEmpty(strConfigFile) == true");
                return;
            }

            // 从资源里面加载
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the XML loader fetches no external entities or DTDs named in
                // the file.
                xmlDoc.XmlResolver = null;
                // The using block disposes the stream as soon as Load has parsed it.
                using (var stream = CustomFileReader.OpenFile(ResourceManager.GetFullPath(strConfigFile, false)))
                    xmlDoc.Load(stream);

                // The XPath name is case-sensitive, so the document element must be named exactly
                // Root.
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                if (null == root)
                {
                    m_log.Error("null == root");
                    return;
                }

                XmlNodeList nodeList = root.SelectNodes("Config");
                if (nodeList == null)
                {
                    m_log.Error("null == nodeList");
                    return;
                }
                // Config elements are applied in document order onto the same ConfigData, so a
                // later one overrides settings given in an earlier one.
                foreach (XmlNode node in nodeList)
                {
                    // The Boolean result of Load is not checked.
                    m_ConfigData.Load(node);
                }
            }
            catch (Exception e)
            {
                // Exceptions from opening, parsing or number conversion all land here. Values
                // assigned before the throw stay set.
                m_log.Error(e.ToString());
            }
        }

        /// <summary>
        /// Returns the configured PlaneAICount.
        /// </summary>
        public uint GetTotalCount()
        {
            return m_ConfigData.PlaneAICount;
        }

        public float GetItemSpeed()
        {
            return m_ConfigData.ItemSpeed;
        }

        public int GetItemHP()
        {
            return m_ConfigData.ItemHP;
        }
    }
}
