/*
 * Holds a pool of names loaded from config/names.txt and hands them out at random without repeats.
 * Init resolves the path and passes it to ReadFile, which appends every trimmed line to
 * m_listNames. GetRandomName then removes each name it returns, so the pool shrinks until it
 * yields empty strings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Common;
using UnityAssetEx.Export;

namespace Client.Data
{
    /// <summary>
    /// 名字配置管理器
    /// </summary>
    class NameConfigMgr : Singleton<NameConfigMgr>
    {
        /// <summary>
        /// 列表
        /// </summary>
        public List<string> ListName
        {
            get { return m_listNames; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public NameConfigMgr()
        {

        }

        #region 加载数据

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns>加载是否成功</returns>
        public bool Init()
        {
            string fullPath = ResourceManager.GetFullPath("config/names.txt", false);

            return ReadFile(fullPath);
        }

        /// <summary>
        /// 随机取出一个名字
        /// </summary>
        /// <returns></returns>
        public string GetRandomName()
        {
            if( 0 >= m_listNames.Count)
                return string.Empty;
            // Range with int arguments excludes the upper bound, so the index falls in 0..Count-1;
            // with 3 names it is 0, 1 or 2.
            int nRandNumber = UnityEngine.Random.Range(0, m_listNames.Count);
            string name = m_listNames[nRandNumber];
            // Removing the name stops it from being returned again.
            m_listNames.Remove(name);
            return name;
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="file">目标文件</param>
        /// <returns>读取是否成功</returns>
        public bool ReadFile(string file)
        {
            bool bRet = true;
            try
            {
                using (Stream stream = CustomFileReader.OpenFile(file))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string line = null;
                        while ((line = reader.ReadLine()) != null)
                        {
                            line = line.Trim();
                            // Blank lines become empty entries. The list is never cleared, so a
                            // second read appends to the first.
                            m_listNames.Add(line);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                XLog.Log.Fatal(e.ToString());
                // Lines read before the failure stay in the list.
                bRet = false;
            }
            return bRet;
        }

        private List<string> m_listNames = new List<string>();
        #endregion
    }
}
