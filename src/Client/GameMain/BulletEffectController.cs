/*
 * Plays a hit effect at a world position by reusing or creating BulletEffectBehaviour instances.
 * Every instance handed out is placed at the front of a single list, so the oldest sits at the
 * back, and only that back entry is ever considered for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Export;

namespace Client.GameMain
{
    /// <summary>
    /// 子弹特效管理
    /// </summary>
    class BulletEffectController : global::Common.Singleton<BulletEffectController>
    {
        private string m_strBulletEffectPath = string.Empty;

        private LinkedList<BulletEffectBehaviour> m_linkedListBulletEffect = new LinkedList<BulletEffectBehaviour>();

        private IXLog m_log = XLog.GetLog<BulletEffectController>();

        public BulletEffectController()
        {
            SetBulletEffect("Effect/Explosions/Fire_Hit");
        }

        public void SetBulletEffect(string strBulletEffect)
        {
            m_strBulletEffectPath = strBulletEffect;
        }

        public void ShotOnce(Vector3 pos, Vector3 direction)
        {
            BulletEffectBehaviour bulletEffectBehaviour = GetBulletEffectInstance();
            m_linkedListBulletEffect.AddFirst(bulletEffectBehaviour);
            bulletEffectBehaviour.TransformCached.position = pos;
            bulletEffectBehaviour.GameObjectCached.SetActive(true);
            bulletEffectBehaviour.Direction = direction;
        }

        BulletEffectBehaviour GetBulletEffectInstance()
        {
            LinkedListNode<BulletEffectBehaviour> node = m_linkedListBulletEffect.Last;
            // With more than 20 entries the oldest is reused even while it is still visible, so
            // the list never holds more than 21 instances: at 21, one is taken out and put back.
            if (m_linkedListBulletEffect.Count > 20)
            {
                BulletEffectBehaviour nodeValue = node.Value;
                m_linkedListBulletEffect.RemoveLast();
                return nodeValue;
            }
            // Otherwise the oldest is reused only after its lifetime has hidden it; an empty list
            // or a still-active oldest entry leads to a new instance.
            if (null != node)
            {
                BulletEffectBehaviour nodeValue = node.Value;
                if (!nodeValue.GameObjectCached.activeSelf)
                {
                    m_linkedListBulletEffect.RemoveLast();
                    return nodeValue;
                }
            }
           
            GameObject bulletEffectPrefab = Resources.Load(m_strBulletEffectPath) as GameObject;
            if (null == bulletEffectPrefab)
            {
                m_log.Error("null == bulletEffectPrefab:" + m_strBulletEffectPath);
            }
            GameObject objNewItem = UnityEngine.Object.Instantiate(bulletEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform transformItem = objNewItem.transform;
            // New effects are not parented to anything; ShotOnce places them in world space.
            transformItem.localScale = Vector3.one;
            return objNewItem.AddComponent<BulletEffectBehaviour>();
        }

    }
}
