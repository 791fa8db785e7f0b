/*
 * A scene step that reads an enemy type id and a spawn position from its XML node. On Start it
 * asks PlaneManager for an AI plane of that type, places it there and activates it.
 */
using System;
using System.Xml;
using UnityEngine;
using Utility.Export;
using Client.Plane;
using UtilityTool;

namespace Client.Scene
{
    /// <summary>
    /// 生成敌机
    /// </summary>
    class SceneStepEnemyBorn : SceneStepBase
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
        /// Returns false when the node, its typeid or its pos child is missing. A typeid that is
        /// not an integer throws from Convert.ToInt32 instead.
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

            // When no plane comes back, the type id is logged and the step spawns nothing.
            Plane.PlaneBase plane = PlaneManager.singleton.CreatePlaneAI(EnemyTypeId);
            if (null == plane)
            {
                m_log.Error("null == enemy:" + EnemyTypeId);
                return;
            }
            // The position is set before the plane is activated.
            plane.SetPosition(m_vec2Pos);
            plane.SetActive(true);
        }
    }
}
