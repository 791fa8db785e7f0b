/*
 * Wraps the player's plane as a singleton around a PlaneBase created through PlaneManager. Born
 * places the plane at the origin facing up with spawn protection. Update applies the steering
 * direction set by ChangeDirection at a fixed rate, ends protection after 3 seconds, and drives
 * the danger alert and warning sound. Kill and death events feed a kill streak, revenge tracking,
 * effects and sounds. OnDead saves experience and, after half a second, pauses the game behind
 * either a revive or a game over dialog. Reborn resumes play, and its bPerfect flag decides
 * whether the streak resets or one revive is counted. GetLevel and GetCanUsePlaneIds turn
 * experience into a level and unlocked plane ids.
 */
using System;
using Common;
using System.Collections;
using norleTia.Platform;
using UnityEngine;
using System.Collections.Generic;
using Client.Item;
using Client.GameMain;
using Effect;
using Game;
using Config;
using norleTia.Audio;
using Client.Common;

namespace Client.Plane
{
    public class PlaneRole : Singleton<PlaneRole>
    {
        /// <summary>
        /// Latest direction from ChangeDirection, already normalized; Update pushes it to the
        /// plane.
        /// </summary>
        private UnityEngine.Vector2 m_vec2TargetDirection = UnityEngine.Vector2.up;
        private float m_fChangeDirectionTime = 0;
        private PlaneBase m_planeBase = null;
        /// <summary>
        /// Kept so a name set before Born is applied when the plane is created.
        /// </summary>
        private String m_strName = String.Empty;
        private UInt32 m_unKillerId = 0;
        private float m_fLastKillEnemyTime = 0;
        /// <summary>
        /// The kill streak, also read by PlaneAI to shorten its re-aim interval. Only a non-perfect
        /// Reborn resets it.
        /// </summary>
        private UInt32 m_unKillCount = 0;
        private float m_fBornTime = 0f;
        /// <summary>
        /// Revives counted since the last non-perfect Reborn; a nonzero value makes the next death
        /// skip the revive dialog.
        /// </summary>
        private int m_nHasRevivedCount = 0;

        private const int EFFECT_REVENGE = 10;
        private const int EFFECT_CONTINUE2KILL = 11;
        private const int EFFECT_CONTINUE3KILL = 12;
        private const int EFFECT_CONTINUE4KILL = 13;
        private const int EFFECT_CONTINUE5KILL = 14;
        private const int EFFECT_CONTINUE6KILL = 15;

        public Vector2 Direction { get { return m_vec2TargetDirection; } }
        public bool IsDead { get { if (null != m_planeBase) { return m_planeBase.IsDead; } return true; } }
        public UInt32 Id { get { if (null != m_planeBase) { return m_planeBase.Id; } return 0; } }
        public String Name { 
            get { if (null != m_planeBase) { return m_planeBase.Name; } return String.Empty; }
            set { m_strName = value; if (null != m_planeBase) { m_planeBase.Name = m_strName; } } }

        public UInt32 KillerId { get { return m_unKillerId; }  set { m_unKillerId = value; } }
        public UInt32 KillCount { get { return m_unKillCount; } }
        public UInt32 Point { get { if (null != m_planeBase) { return (UInt32)m_planeBase.Point; } return 0; } }
        /// <summary>
        /// Without a plane, falls back to the experience saved in user options once they have been
        /// set.
        /// </summary>
        public UInt32 Exp { get { if (null != m_planeBase) { return (UInt32)m_planeBase.Exp; } else if (norleTia.UserOptions.Singleton.HasSet) { return norleTia.UserOptions.Singleton.Exp; } return 0; } }
        public bool IsInProtect { get { if (null != m_planeBase) { return m_planeBase.IsInProtect; } return false; } }
        public float BornTime { get { return m_fBornTime; } }
        public PlaneBase PlaneBase { get { return m_planeBase; } }

        public void Born(int nPlaneTypeId)
        {
            // CreatePlane gives a plain PlaneBase, not a PlaneAI. The Role flag keeps PlaneManager
            // from auto-reviving it and lets GetTopPointPlane find its rank.
            m_planeBase = Singleton<PlaneManager>.singleton.CreatePlane(nPlaneTypeId);
            m_planeBase.Role = true;
            m_planeBase.SetPosition(UnityEngine.Vector2.zero);
            m_planeBase.SetDirection(UnityEngine.Vector2.up);
            m_planeBase.Name = m_strName;


            // Carries saved experience into the new plane.
            if (norleTia.UserOptions.Singleton.HasSet)
            {
                m_planeBase.Exp = (int)norleTia.UserOptions.Singleton.Exp;
            }
            m_fBornTime = UnityEngine.Time.time;
            m_planeBase.IsInProtect = true;
        }

        public void Reborn()
        {
            Reborn(false);
        }

        public void Reborn(bool bPerfect)
        {
            // A non-perfect rebirth starts over with no streak and no revives counted; a perfect
            // one keeps the streak and counts one revive.
            if (!bPerfect)
            {
                m_fLastKillEnemyTime = 0;
                m_unKillCount = 0;
                m_nHasRevivedCount = 0;
            }
            else
            {
                m_nHasRevivedCount += 1;
            }
            if (null != m_planeBase)
            {
                m_planeBase.Reborn(bPerfect);
                UI.DlgItemInfo.singleton.UpdateInfo((int)m_planeBase.BulletId, m_planeBase.BulletCount);
                m_fBornTime = UnityEngine.Time.time;
                m_planeBase.IsInProtect = true;
                Singleton<ItemManager>.singleton.EnableItems(true);

            }
            // Undoes the pause that DelayGameOver sets.
            Time.timeScale = 1;
        }

        public void ChangePlaneType(int nPlaneTypeId)
        {
            if (null != m_planeBase)
            {
                m_planeBase.ChangePlaneType(nPlaneTypeId);
            }
        }

        public void ChangeDirection(Vector2 direction)
        {
            m_vec2TargetDirection = direction.normalized;
        }

        public void Update()
        {
            if (null != m_planeBase)
            {

                // Pushes the steering direction at most every 0.05 seconds.
                if (UnityEngine.Time.time - m_fChangeDirectionTime > 0.05f)
                {
                    m_planeBase.SetDirection(m_vec2TargetDirection);
                    m_fChangeDirectionTime = UnityEngine.Time.time;
                }

                // Protection lasts 3 seconds from Born or Reborn.
                if (m_planeBase.IsInProtect && (UnityEngine.Time.time - m_fBornTime > 3f))
                {
                    m_planeBase.IsInProtect = false;
                }

                UI.DlgAlert.singleton.SetVisible(this.m_planeBase.IsInDeadRange);
                // Starts the warning only while not paused; DelayGameOver sets timeScale to 0 and
                // stops it.
                if (m_planeBase.IsInDeadRange && !Singleton<AudioManager>.singleton.WarnMusicAudio.isPlaying && Time.timeScale!=0f)
                    Singleton<AudioManager>.singleton.PlayWarn();
                else if (!m_planeBase.IsInDeadRange && Singleton<AudioManager>.singleton.WarnMusicAudio.isPlaying)
                    Singleton<AudioManager>.singleton.StopWarn();
            }
        }

        public void Shot()
        {
            if (null != m_planeBase)
            {
                if (m_planeBase.Shot())
                {

                    UI.DlgItemInfo.singleton.UpdateInfo(UI.DlgItemInfo.singleton.ItemId, m_planeBase.BulletCount);
                    // Emptying the super laser re-enables the items that OnAddItem disabled when
                    // it was picked up.
                    if (UI.DlgItemInfo.singleton.ItemId == Singleton<ItemManager>.singleton.SuperLaserID && m_planeBase.BulletCount == 0)
                    {
                    	Singleton<ItemManager>.singleton.EnableItems(true);
                    }	
                }
            }
        }

        /// <summary>
        /// ui的道具面板更新
        /// </summary>
        public void OnAddItem(UInt32 unItemTypeId)
        {
            if (m_planeBase != null)
            {
                UI.DlgItemInfo.singleton.UpdateInfo((int)m_planeBase.BulletId, m_planeBase.BulletCount);
                // Picking up the super laser disables items until its bullets run out in Shot.
                if (unItemTypeId == Singleton<ItemManager>.singleton.SuperLaserID)
                {
                    Singleton<ItemManager>.singleton.EnableItems(false);
                }
            }
        }

        /// <summary>
        /// 飞机被杀死
        /// </summary>
        public void OnDead()
        {
            Debug.Log("PlaneRole.OnDead");
            // WaitForSeconds counts scaled time, so the delayed dialog relies on timeScale still
            // being above 0 until the coroutine sets it to 0 itself.
            UnityGameEntry.Instance.StartCoroutine(DelayGameOver());

            //保存经验
            norleTia.UserOptions.Singleton.Exp = this.Exp;
            // Experience is saved at once, before any dialog appears.
            norleTia.UserOptions.Singleton.SaveUserConfig();
            Singleton<CameraManager>.singleton.Shake.DoShake();
        }


        /// <summary>
        /// 被对方杀死
        /// </summary>
        public void OnBeKill(PlaneBase plane)
        {
            if (null != plane && !plane.IsError)
            {
                // Remembers the killer so OnKillEnemy can play the revenge effect later.
                m_unKillerId = plane.Id;
            }
        }

        /// <summary>
        /// 杀死enemy
        /// </summary>
        public void OnKillEnemy(PlaneBase plane)
        {

            // Ignores null, placeholder planes and the player's own plane.
            if (null == plane || plane.IsError || plane == m_planeBase)
            {
                return;

            }
            // Each kill heals 40 hp.
            PlaneBase.Hp += 40;

            //复仇效果
            if (plane.Id == Singleton<PlaneRole>.singleton.KillerId)
            {
				Singleton<EffectManager>.singleton.PlayEffect(EFFECT_REVENGE, Singleton<PlaneRole>.singleton.PlaneBase, Singleton<PlaneRole>.singleton.PlaneBase);
            }
            m_fLastKillEnemyTime = UnityEngine.Time.time;
                m_unKillCount += 1;
                // The first kill plays nothing. Kills 2 to 5 each have their own effect and sound,
                // and every kill from 6 on repeats the sixth.
                if (m_unKillCount > 1)
                {
                    if (m_unKillCount == 2)
                    {
                        Singleton<EffectManager>.singleton.PlayEffect(EFFECT_CONTINUE2KILL, Singleton<PlaneRole>.singleton.PlaneBase, Singleton<PlaneRole>.singleton.PlaneBase);
                        Singleton<AudioManager>.singleton.Play(Singleton<ConfigManager>.singleton.MyConfigData.Music_2Kill);
                    }
                    else if (m_unKillCount == 3)
                    {
                        Singleton<EffectManager>.singleton.PlayEffect(EFFECT_CONTINUE3KILL, Singleton<PlaneRole>.singleton.PlaneBase, Singleton<PlaneRole>.singleton.PlaneBase);
                        Singleton<AudioManager>.singleton.Play(Singleton<ConfigManager>.singleton.MyConfigData.Music_3Kill);
                    }
                    else if (m_unKillCount == 4)
                    {
                        Singleton<EffectManager>.singleton.PlayEffect(EFFECT_CONTINUE4KILL, Singleton<PlaneRole>.singleton.PlaneBase, Singleton<PlaneRole>.singleton.PlaneBase);
                        Singleton<AudioManager>.singleton.Play(Singleton<ConfigManager>.singleton.MyConfigData.Music_4Kill);
                    }
                    else if (m_unKillCount == 5)
                    {
                        Singleton<EffectManager>.singleton.PlayEffect(EFFECT_CONTINUE5KILL, Singleton<PlaneRole>.singleton.PlaneBase, Singleton<PlaneRole>.singleton.PlaneBase);
                        Singleton<AudioManager>.singleton.Play(Singleton<ConfigManager>.singleton.MyConfigData.Music_5Kill);
                    }
                    else
                    {
                        Singleton<EffectManager>.singleton.PlayEffect(EFFECT_CONTINUE6KILL, Singleton<PlaneRole>.singleton.PlaneBase, Singleton<PlaneRole>.singleton.PlaneBase);
                        Singleton<AudioManager>.singleton.Play(Singleton<ConfigManager>.singleton.MyConfigData.Music_6Kill);
                    }
                }
        }

        public List<int> GetCanUsePlaneIds() 
        {
            List<int> listCanUse = new List<int>();
            int expOverplus = 0;
            int nRoleLevel = GetLevel((int)this.Exp, out expOverplus);
            List<DataPlane> listPlanes = DataPlaneManager.Instance.DataList;
            for (int i = 0; i < listPlanes.Count; ++i)
            {
                var data = listPlanes[i];
                // Kill-type planes unlock when their Rank is at most the player's level, and
                // Share-type planes need the invite flag. Any other unlock type is never listed.
                if (data.Unlocktype == (int)EnumPlaneUnlockType.Kill) //根据level来解锁
                {
                    if (data.Rank <= nRoleLevel)
                    {
                        listCanUse.Add(data.Id);
                    }
                }
                else if (data.Unlocktype == (int)EnumPlaneUnlockType.Share) //邀请好友解锁
                {
                    if (norleTia.UserOptions.Singleton.HasInvitedByFB)
                    {
                        listCanUse.Add(data.Id);
                    }
                }
                
            }

            return listCanUse;
        }

        public bool IsCanUsePlane(int nPlaneId) 
        {
            // Rebuilds the whole list on each call.
            List<int> listCanUse = GetCanUsePlaneIds();
            return listCanUse.Contains(nPlaneId);
        }

        IEnumerator DelayGameOver()
        {
            yield return new WaitForSeconds(0.5f);
            // The revive dialog is offered only when an interstitial is ready and no revive has
            // been counted since the last full reset.
            if (Singleton<PluginToolWrapper>.singleton.IsIncentInterstitialReady() && m_nHasRevivedCount == 0)
            {
                UI.DlgRevive.singleton.SetVisible(true);
            }
            else
            {
                UI.DlgGameOver.singleton.SetVisible(true);
            }
            Time.timeScale = 0f;
            Singleton<AudioManager>.singleton.StopWarn();

        }

        /// <summary>
        /// Walks the rank table from level 1, where each level's Exp is the amount needed to pass
        /// it. Example with level Exp values of 100 and 200 and a third level present: a total of
        /// 250 passes level 1 (250 &gt;= 100) and stops at level 2 (250 &lt; 300). That gives level
        /// 2 with 150 left over.
        /// </summary>
        public static int GetLevel(int nTotalExp, out int expOverplus)
        {
            int nLevel = 1;
            int nNextLevelNeedTotalExp = 0;
            while (true)
            {
                var data = DataRankManager.Instance.GetDataByLevel(nLevel);
                if (null != data)
                {
                    // Also stops at the last level in the table, so all further experience lands
                    // in expOverplus there.
                    if (nTotalExp < nNextLevelNeedTotalExp + data.Exp || null == DataRankManager.Instance.GetDataByLevel(nLevel + 1))
                    {
                        break;
                    }
                    nNextLevelNeedTotalExp += data.Exp;
                }
                else
                {
                    // If level 1 has no data, the result is level 1 with all experience as
                    // leftover.
                    break;
                }
                ++nLevel;
            }
            expOverplus = nTotalExp - nNextLevelNeedTotalExp;
            return nLevel;
        }
    }
}
