using System.IO;
using UnityEngine;
using Utility.Export;

namespace UnityAssetEx.Export
{
    /// <summary>
    /// The platform's resource loader that ResourceManager hands its work to.
    /// </summary>
    public interface IResourceManager
    {
        void Clear();
    }

    public class ResourceManager : global::Common.Singleton<ResourceManager>
    {
        private IResourceManager m_resourceManager = null;
        private IXLog m_log = XLog.GetLog<ResourceManager>();

        /// <summary>
        /// Data files live in StreamingAssets; bPersistent points into the persistent data path
        /// instead.
        /// </summary>
        public static string GetFullPath(string strPath, bool bPersistent)
        {
            string strRoot = bPersistent ? Application.persistentDataPath : Application.streamingAssetsPath;
            return Path.Combine(strRoot, strPath);
        }

        public void Init(IResourceManager resourceManager)
        {
            if (null == resourceManager)
            {
                m_log.Error("null == resourceManager");
            }
            m_resourceManager = resourceManager;
        }

        /// <summary>
        /// Loads go through Resources.Load and finish at once, so no load is pending between
        /// frames.
        /// </summary>
        public void Update()
        {
        }

        public void Clear()
        {
            if (null != m_resourceManager)
            {
                m_resourceManager.Clear();
            }
        }
    }

    /// <summary>
    /// Loader for resources that ship with the game; it sits on GameEntry.
    /// </summary>
    public class LocalResourceManager : MonoBehaviour, IResourceManager
    {
        public void Clear()
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
