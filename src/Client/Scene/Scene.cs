/*
 * Runs an ordered list of steps built from a scene XML document, moving through them one at a time
 * as Update is called each frame. SceneStepBase.CreateSceneStep builds a step from each step node
 * under scene/steps. The scene owns its steps: Dispose disposes and clears all of them. Update
 * does nothing until m_bStarted is true.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UtilityTool;
using Utility.Export;

namespace Client.Scene
{
    //剧情类
	class Scene : IDisposable
	{
        //此Scene的Id
        public int Id
        {
            get { return m_nId; }
        }

        //当前步骤"下标"
        protected int m_nCurrentStepIndex = 0;

        //此Scene是否正进行
        protected bool m_bStarted = false;

        //此Scene是否已经结束
        protected bool m_bFinished = false;

        //步骤列表
        private List<SceneStepBase> m_listStep = new List<SceneStepBase>();

        //此Scene的Id
        private int m_nId = 0;

        //是否Dispose
        private bool m_bDisposed = false;

        private IXLog m_log = XLog.GetLog<Scene>();


        //构造函数
        public Scene(int nId)
        {
            m_nId = nId;
        }

        //初始化
        public bool Init()
        {
            return true;
        }

        //每帧执行
        public void Update()
        {
            if (!m_bStarted)
            {
                return;
            }

            // The range check turns an empty list, or an index past the end, into a no-op, so
            // calling Update after the last step changes nothing.
            if (0 <= m_nCurrentStepIndex && m_nCurrentStepIndex < m_listStep.Count)
            {
                var step = m_listStep[m_nCurrentStepIndex];
                if (step.IsFinished)
                {
                    // A finished step hands over in the same frame: the next step starts at once
                    // and gets its first Update on the following call. Example with two steps:
                    // when step 0 finishes, the index becomes 1 and step 1 starts. When step 1
                    // finishes, the index becomes 2, equal to Count, and Finish runs once.
                    m_nCurrentStepIndex++;

                    if (m_nCurrentStepIndex < m_listStep.Count)
                    {
                        step = m_listStep[m_nCurrentStepIndex];
                        step.Start();
                    }
                    else
                    {
                        Finish();
                    }
                }
                else
                {
                    if (step.IsStarted)
                    {
                        step.Update();
                    }
                    else
                    {
                        // A step that has not begun, such as the first one or one that was Reset,
                        // is started here instead of updated.
                        step.Start();
                    }
                }
            }
        }

        //已经结束
        public void Finish()
        {
        }        








        //载入XML
        private bool LoadXML(string strFilePath)
        {
            //on load finished
            XmlDocument doc = new XmlDocument();
            // With no XmlResolver, the parser does not fetch external resources such as DTDs
            // referenced by the file.
            doc.XmlResolver = null;
            // Exceptions from reading or parsing the file are not caught here; only OnLoadFinished
            // has a try block.
            doc.Load(strFilePath);
            return OnLoadFinished(doc);
        }

        //加载完成
        private bool OnLoadFinished(XmlDocument doc)
        {
            if (null == doc)
            {
                return false;
            }

            try
            {
                // The expected layout is a scene root holding a steps element, with one step
                // element per step. A missing level logs an error and returns false.
                XmlNode root = doc.SelectSingleNode("scene");
                if (null == root)
                {
                    m_log.Error("null == root");
                    return false;
                }

                XmlNode nodeSteps = root.SelectSingleNode("steps");
                if (null == nodeSteps)
                {
                    m_log.Error("null == nodeSteps");
                    return false;
                }

                XmlNodeList nodeList = nodeSteps.SelectNodes("step");
                if(null == nodeList)
                {
                    m_log.Error("null == nodeList");
                    return false;
                }

                foreach (XmlNode node in nodeList)
                {
                    // Steps that fail to build come back as null and are skipped, so the list may
                    // hold fewer steps than there are nodes. An exception stops the loop and
                    // returns false, but steps added before it stay in the list.
                    SceneStepBase step = SceneStepBase.CreateSceneStep(node, this);
                    if (null != step)
                    {
                        m_listStep.Add(step);
                    } 
                }
            }
            catch (Exception e)
            {
                m_log.Fatal(e.ToString());
                return false;
            }

            return true;
        }








        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops.
            if (m_bDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Each step is disposed in list order, then the list is cleared.
                var list = m_listStep;
                for (int i = 0; i < list.Count; i++)
                {
                    var step = list[i];
                    step.Dispose();
                }
                list.Clear();
            }

            // Note disposing has been done.
            m_bDisposed = true;
        }
	}
}
