/*
 * Loads platform settings from config/platform.xml into two string properties. Init opens and
 * parses the file, then OnLoadFinishEventHandler walks the children of the Root element and copies
 * the texts of AppleAppId and GameId. Any exception in either step is logged as fatal, and the
 * values stay empty strings.
 */
using System;
using System.IO;
using Common;
using System.Xml;
using Client.Data;
using UnityAssetEx.Export;
using Utility.Export;

namespace Game.Data
{
    /// <summary>
    /// 平台配置
    /// </summary>
    public class PlatformConfig : Singleton<PlatformConfig>
    {
        private string m_strAppleAppId = string.Empty;
        public string AppleAppId
        {
            get { return m_strAppleAppId; }
        }

        private string m_strGameId = string.Empty;
        public string GameId
        {
            get { return m_strGameId; }
        }
        private IXLog m_log = XLog.GetLog<PlatformConfig>();

        #region 加载数据

        /// <summary>
        /// 加载数据
        /// </summary>
        public void Init()
        {
            try
            {
                string file = "config/platform.xml";

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver set, references to external resources in the document are not
                // fetched.
                xmlDoc.XmlResolver = null;

                using (Stream stream = CustomFileReader.OpenFile(ResourceManager.GetFullPath(file, false)))
                    xmlDoc.Load(stream);

                OnLoadFinishEventHandler(xmlDoc);
            }
            catch(Exception e)
            {
                m_log.Fatal(e.ToString());
            }

        }
        private void OnLoadFinishEventHandler(XmlDocument xmlDoc)
        {
            if (null == xmlDoc)
                return;
            try
            {
                // A missing Root element gives null here, the loop then throws, and the exception
                // is caught below.
                XmlNode rootNode = xmlDoc.SelectSingleNode("Root");
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    // Lower-casing lets tag names match in any case. Unknown tags are ignored, and
                    // a repeated tag overwrites the earlier value.
                    switch (node.Name.ToLower())
                    {
                        case "appleappid":
                            m_strAppleAppId = node.InnerText;
                            break;
                        case "gameid":
                            m_strGameId = node.InnerText;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                m_log.Fatal(e.ToString());
            }
        }

        #endregion
    }
}
