/*
 * Init loads the bomb prefab once and must run before PlayEffect, or every bomb is skipped without
 * a message. PlayEffect handles a kill-show id by matching the enum value's name in DlgKillShow's
 * own enum and queueing it there. It handles Bomb by spawning the prefab at the target under
 * PlaneRoot and recording when it expires. Update is called per frame and destroys expired bombs.
 */
using System;
using System.Collections.Generic;
using Client.UI;
using Common;
using UnityEngine;
using Utility.Export;

namespace Effect
{
    public enum EffectId
    {
        Bomb = 1,
    }

    /// <summary>
    /// What an effect needs from the one it plays on.
    /// </summary>
    public interface IHero
    {
        Transform Body { get; }
        Vector3 MovingPos { get; }
    }

    /// <summary>
    /// Plays effects by id: the kill-show ids queue their banner in DlgKillShow, and Bomb leaves an
    /// explosion at the target until its lifetime ends.
    /// </summary>
    public class EffectManager : Singleton<EffectManager>
    {
        private const string BombPath = "Effect/Explosions/Explosion";
        private const float BombLifeTime = 1f;

        private class EffectInstance
        {
            public GameObject Object;
            public float EndTime;
        }

        private GameObject m_objBombPrefab = null;
        private List<EffectInstance> m_listEffect = new List<EffectInstance>();
        private IXLog m_log = XLog.GetLog<EffectManager>();

        public void Init()
        {
            m_objBombPrefab = Resources.Load(BombPath) as GameObject;
            if (null == m_objBombPrefab)
            {
                m_log.Error("null == prefab:" + BombPath);
            }
        }

        public void Update()
        {
            // Walking backwards lets RemoveAt drop an entry without shifting the entries still to
            // be checked.
            for (int i = m_listEffect.Count - 1; i >= 0; --i)
            {
                if (Time.time >= m_listEffect[i].EndTime)
                {
                    UnityEngine.Object.Destroy(m_listEffect[i].Object);
                    m_listEffect.RemoveAt(i);
                }
            }
        }

        public void PlayEffect(int nEffectId, IHero src, IHero target)
        {
            // Kill-show ids are tested before Bomb, so a kill-show value equal to 1 would win.
            // Enum.Parse throws if DlgKillShow's enum lacks the same name.
            if (Enum.IsDefined(typeof(EKillShowType), nEffectId))
            {
                string strName = ((EKillShowType)nEffectId).ToString();
                DlgKillShow.singleton.AddKillShow((DlgKillShow.EKillShowType)Enum.Parse(typeof(DlgKillShow.EKillShowType), strName));
                return;
            }
            if ((int)EffectId.Bomb != nEffectId)
            {
                m_log.Error("unknown effect:" + nEffectId);
                return;
            }
            // A missing prefab or a target without a body skips the bomb and logs nothing.
            if (null == m_objBombPrefab || null == target || null == target.Body)
            {
                return;
            }
            GameObject objEffect = UnityEngine.Object.Instantiate(m_objBombPrefab, target.MovingPos, Quaternion.identity) as GameObject;
            objEffect.transform.parent = UnityGameEntry.Instance.PlaneRoot;
            // Reparenting keeps the world scale, so this resets the local scale and the bomb then
            // takes PlaneRoot's scale.
            objEffect.transform.localScale = Vector3.one;
            EffectInstance effect = new EffectInstance();
            effect.Object = objEffect;
            // For example, a bomb spawned at Time.time 10.0 ends at 11.0, and the first Update at
            // or after 11.0 destroys it.
            effect.EndTime = Time.time + BombLifeTime;
            m_listEffect.Add(effect);
        }
    }
}
