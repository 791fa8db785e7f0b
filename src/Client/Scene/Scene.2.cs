using System;
using System.Xml;
using Common;
using UnityEngine;
using Utility.Export;
using Client.Plane;
using UtilityTool;

namespace Client.Scene
{
    /// <summary>
    /// 生成敌机
    /// </summary>
    class SceneStepEnemyBorn : SceneStepBase  //.cs
    {
        public int EnemyTypeId { get; set; }

        /// <summary>
        /// 生成位置
        /// </summary>
        private Vector2 m_vec2Pos = Vector2.zero;
        /// <summary>
        /// 版面日志
        /// </summary>
        private IXLog m_log = XLog.GetLog<SceneStepEnemyBorn>();

        public SceneStepEnemyBorn()
        {
            m_eSceneStepType = EnumSceneStepType.eSceneStepType_EnemyBorn;
        }

        /// <summary>
        /// Returns false if the node, "typeid" or "pos" is missing. A non-numeric typeid makes
        /// Convert.ToInt32 throw instead.
        /// </summary>
        public override bool Load(XmlNode nodeStep)
        {
            if (null == nodeStep)
                return false;

            XmlNode typeIdNode = nodeStep.SelectSingleNode("typeid");
            if (null == typeIdNode)
                return false;
            EnemyTypeId = Convert.ToInt32(typeIdNode.InnerText);

            XmlNode posNode = nodeStep.SelectSingleNode("pos");
            if (null == posNode)
                return false;
            m_vec2Pos = UnityTools.String2Vector2(posNode.InnerText);

            return true;
        }

        public override void Start()
        {
            base.Start();

            // base.Start() has already run, so if creation fails the step still counts as started
            // and only the error is logged.
            Plane.PlaneBase plane = PlaneManager.singleton.CreatePlaneAI(EnemyTypeId);
            if (null == plane)
            {
                m_log.Error("null == enemy:" + EnemyTypeId);
                return;
            }
            plane.SetPosition(m_vec2Pos);
            plane.SetActive(true);
        }
    }

    /// <summary>
    /// 场景管理
    /// </summary>
    class SceneManager : Singleton<SceneManager>, IDisposable //.cs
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

        public void EnterScene(int nSceneId)
        {
            // The previous scene is disposed before the new one is built, so at most one scene is
            // alive. Entering the same id again rebuilds it.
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

        /// <summary>
        /// Does nothing between LeaveScene and the next EnterScene.
        /// </summary>
        public void Update()
        {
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
            // Repeated Dispose calls are no-ops. With disposing false only the flag is set.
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
