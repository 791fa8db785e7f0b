/*
 * Holds at most one active Scene. Entering a scene disposes the previous one, then creates and
 * initializes the new one. Leaving disposes it, and Update forwards each frame's update to it.
 * Dispose tears down the current scene once; a flag makes later Dispose calls return at once.
 */
using System;
using Common;

namespace Client.Scene
{
    /// <summary>
    /// 场景管理
    /// </summary>
    class SceneManager : Singleton<SceneManager>, IDisposable
    {

        /// <summary>
        /// 当前场景
        /// </summary>
        private Scene m_currentScene = null;
        /// <summary>
        /// 是否已经销毁
        /// </summary>
        private bool m_bDisposed = false;

        public void Init()
        {
        }

        /// <summary>
        /// The old scene is disposed before the new one is built, so two scenes never exist
        /// together. Init runs right after construction.
        /// </summary>
        public void EnterScene(int nSceneId)
        {
            if (null != m_currentScene)
            {
                m_currentScene.Dispose();
                m_currentScene = null;
            }

            m_currentScene = new Scene(nSceneId);
            m_currentScene.Init();
        }

        public void LeaveScene()
        {
            if (null != m_currentScene)
            {
                m_currentScene.Dispose();
                m_currentScene = null;
            }
        }

        public void Update()
        {
            // Does nothing before the first EnterScene or after LeaveScene.
            if (null == m_currentScene)
                return;
            m_currentScene.Update();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // A second Dispose call returns here and does nothing more.
            if (m_bDisposed)
                return;

            if (disposing)
            {
                if (null != m_currentScene)
                {
                    m_currentScene.Dispose();
                    m_currentScene = null;
                }
            }

            m_bDisposed = true;
        }
    }
}
