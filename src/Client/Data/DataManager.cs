/*
 * Loads the plane, item and rank tables one after another from text files under StreamingAssets.
 * Each open stream is wrapped in a TextPacket and handed to the table's own Deserialize. Init logs
 * a table's row count only when Load reports success.
 */
using System;
using System.IO;
using Common;
using Game;
using UnityAssetEx.Export;
using Utility.Export;

namespace Client.Data
{
    /// <summary>
    /// Fills the plane, item and rank tables from their text files in StreamingAssets. A missing or
    /// malformed file is logged and leaves its table as it was.
    /// </summary>
    class DataManager : Singleton<DataManager>
    {
        private IXLog m_log = XLog.GetLog<DataManager>();

        public void Init()
        {
            if (Load("config/DataPlane.txt", DataPlaneManager.Instance))
            {
                m_log.Debug("DataPlane rows:" + DataPlaneManager.Instance.Count);
            }
            if (Load("config/DataItem.txt", DataItemManager.Instance))
            {
                m_log.Debug("DataItem rows:" + DataItemManager.Instance.Count);
            }
            if (Load("config/DataRank.txt", DataRankManager.Instance))
            {
                m_log.Debug("DataRank rows:" + DataRankManager.Instance.Count);
            }
        }

        /// <summary>
        /// Resolves the path through ResourceManager. Returns false on a null stream or on any
        /// exception, logging the file name with the message, and returns true only after
        /// Deserialize completes. Both using blocks dispose the reader and stream even when
        /// Deserialize throws.
        /// </summary>
        private bool Load(string strFile, IDynamicData table)
        {
            string strPath = ResourceManager.GetFullPath(strFile, false);
            try
            {
                using (Stream stream = CustomFileReader.OpenFile(strPath))
                {
                    if (null == stream)
                    {
                        m_log.Error("null == stream:" + strPath);
                        return false;
                    }
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        table.Deserialize(new TextPacket(reader));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                m_log.Error(string.Format("{0}: {1}", strFile, e.Message));
                return false;
            }
        }
    }
}
