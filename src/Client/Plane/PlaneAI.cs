/*
 * Drives a computer-controlled plane. PlaneManager calls Update each frame, and Update throttles
 * itself before doing the AI work. It periodically re-aims at the chosen target, or steers back
 * toward the origin when out of range. It also adds random points every few seconds, rescans for a
 * target every 15 seconds, and fires when the target is close and alive. Re-aiming speeds up as
 * the player's kill count rises, and target choice leans toward the player once the player has
 * lived 45 seconds. DamageRatio grows with the player's survival time, and points start random and
 * are re-rolled on each rebirth.
 */
using System;
using System.Collections.Generic;
using Common;
 
namespace Client.Plane
{
    public class PlaneAI : PlaneBase
    {
        /// <summary>
        /// Starts at -100 so the first Update after creation passes the 15 second check and picks a
        /// target at once.
        /// </summary>
        float m_fScanTargetLastTime = -100;
        float m_fChangeDirLastTime = 0;
        float m_fUpdateLastTime = 0;
        float m_fUpdatePointsTime = 0;
        float m_fAutoAddPtsTime = 0;
        /// <summary>
        /// Set only by the first Reborn call, guarded by m_bReborned.
        /// </summary>
        float m_fRebornedTime = 0;
        bool m_bReborned = false;
        /// <summary>
        /// 创建一个飞机对象
        /// </summary>
        public PlaneAI(uint unPlaneId, int nPlaneTypeId)
            : base(unPlaneId, nPlaneTypeId)
        {
            this.Point = UnityEngine.Random.Range(1, 500);
            // Seconds until the first automatic point gain; re-rolled between 4 and 8 after each
            // gain and on rebirth.
            m_fAutoAddPtsTime = UnityEngine.Random.Range(4f, 8f);
        }

        /// <summary>
        /// 飞机复苏
        /// </summary>
        public override void Reborn(bool bPerfect)
        {
            base.Reborn(bPerfect);
            Point = UnityEngine.Random.Range(1, 500);
            if (!m_bReborned)
            {
                m_fRebornedTime = UnityEngine.Time.time;
                m_bReborned = true;
            }

            m_fAutoAddPtsTime = UnityEngine.Random.Range(4f, 8f);
        }

        public override void Update()
        {
            if(IsDead)
                return;

            base.Update();

            // Runs the AI logic at most once per 0.01 seconds of game time; base.Update above
            // still runs on every call.
            if (UnityEngine.Time.time - m_fUpdateLastTime < 0.01f)
                return;
            m_fUpdateLastTime = UnityEngine.Time.time;

            // The re-aim interval shrinks with the player's kill count but is floored. With 0
            // kills it is 1 to 2 seconds; with 4 kills the bounds 1/5 and 2/5 are raised to 0.3
            // and 0.7.
            float fTimeSpan = UnityEngine.Random.Range(UnityEngine.Mathf.Max(1.0f / (Singleton<PlaneRole>.singleton.KillCount + 1), 0.3f), UnityEngine.Mathf.Max(2.0f / (Singleton<PlaneRole>.singleton.KillCount + 1), 0.7f));
            if (UnityEngine.Time.time - m_fChangeDirLastTime > fTimeSpan)
            {
                AutoMove();
                m_fChangeDirLastTime = UnityEngine.Time.time;
            }

            // Planes without a weapon control still steer, but never score, choose targets or
            // shoot.
            if (null == m_weaponControl)
                return;

            if (UnityEngine.Time.time - m_fUpdatePointsTime >= m_fAutoAddPtsTime)
            {
                AutoAddPoints();
                m_fUpdatePointsTime = UnityEngine.Time.time;
                m_fAutoAddPtsTime = UnityEngine.Random.Range(4f, 8f);
            }

            //选择目标
            if (UnityEngine.Time.time - m_fScanTargetLastTime > 15f)
            {
                AutoSelectTarget();
                m_fScanTargetLastTime = UnityEngine.Time.time;
            }
            //攻击
            var target = Singleton<PlaneManager>.singleton.GetPlane(m_unTargetPlaneId);
            // GetPlane answers unknown ids, including 0 when no target was found, with a shared
            // placeholder plane, so target is not null here. The IsError and IsDead checks below
            // decide whether it is shot at.
            var targetPos = target.Pos;
            var distance = (targetPos - Pos).magnitude;
            // Shoots from up to 1.5 times weapon range, at a live target only.
            if ((distance < m_weaponControl.ShotDistance * 1.5f) && !target.IsError && !target.IsDead)
            {
                Shot();
            }
        }

        //auto move 
        void AutoMove() 
        {
            var target = Singleton<PlaneManager>.singleton.GetPlane(m_unTargetPlaneId);
            // Without a live target the plane only turns when out of range; otherwise it keeps its
            // current heading.
            if (null != target && !target.IsError && !target.IsDead)
            {
                var dir = target.Pos - this.Pos;
                dir.x *= UnityEngine.Random.Range(1f, 1f);
                dir.y *= UnityEngine.Random.Range(1f, 1f);
                SetDirection(dir.normalized);
            }
            else
            {
                //出边界后，就往回走
                if (IsOutRange)
                {
                    var dir = UnityEngine.Vector2.zero - this.Pos;
                    // Lerp by deltaTime blends only a small share of the homeward direction into
                    // the current shot direction, so the turn back is gradual.
                    dir = UnityEngine.Vector2.Lerp(ShotDirection, dir, UnityEngine.Time.deltaTime);
                    SetDirection(dir.normalized);
                }
            }
        }

        /// <summary>
        /// 添加积分
        /// </summary>
        void AutoAddPoints()
        {
            // Unity's integer Range excludes the upper bound, so nRand is 0 to 3. Case 0 adds
            // nothing, giving a one in four chance of no gain.
            int nRand = UnityEngine.Random.Range(0, 4);
            switch (nRand)
            {
                case 1:
                    Point += 85;
                    break;
                case 2:
                    Point += 145;
                    break;
                case 3:
                    Point += 205;
                    break;
                default:
                    break;
            }
        }

        //auto select target
        void AutoSelectTarget()
        {
            if(null == m_weaponControl)
                return;
            UInt32 unTargetPlaneId = 0;
            var all = Singleton<PlaneManager>.singleton.ListAllPlane;
            List<UInt32> listCanUse = new List<uint>();
            int nRoleInTargetCount = 0; //出于攻击role的飞机数量
            foreach (var plane in all)
            {
                if(plane == this)
                    continue;
                if (plane.IsDead)
                    continue;
                // Counts other living planes already aiming at the player. A plane chooses the
                // player below only when this count is zero.
                if (plane.TargetPlaneId == Singleton<PlaneRole>.singleton.Id)
                {
                    nRoleInTargetCount++;
                }
                var distance = (plane.Pos - this.Pos).magnitude;
                // Candidates lie within twice the weapon range, wider than the 1.5 times used for
                // firing in Update.
                if (distance < m_weaponControl.ShotDistance * 2.0f)
                {
                    listCanUse.Add(plane.Id);
                }
            }

            if (listCanUse.Count > 0)
            {
                // nRand is 1 to 10, so nRand <= 5 is a 50 percent chance. The player also needs to
                // be a candidate, not already this plane's target, untargeted by others, and alive
                // at least 45 seconds.
                int nRand = UnityEngine.Random.Range(1, 11);
                //提高被role 狙击的概率
                if (listCanUse.Contains(Singleton<PlaneRole>.singleton.Id) && nRand <= 5 && m_unTargetPlaneId != Singleton<PlaneRole>.singleton.Id && nRoleInTargetCount < 1 && (UnityEngine.Time.time - Singleton<PlaneRole>.singleton.BornTime) >=45.0f)
                {
                    unTargetPlaneId = Singleton<PlaneRole>.singleton.Id;
                }
                else
                {
                    // Otherwise the player is dropped from the candidates, so the branch above is
                    // the only way to pick the player. If nobody else is near, the target becomes
                    // 0.
                    listCanUse.Remove(Singleton<PlaneRole>.singleton.Id);
                    if (listCanUse.Count > 0)
                    {
                        int nTargetIndex = UnityEngine.Random.Range(0, listCanUse.Count);
                        unTargetPlaneId = listCanUse[nTargetIndex];
                    }
                }
            }
            // Overwrites the previous target on every scan, even with 0.
            m_unTargetPlaneId = unTargetPlaneId;
        }

        /// <summary>
        /// 被攻击时减少的hp比
        /// </summary>
        public int DamageRatio 
        { 
            get 
            {
                // Example: 150 seconds after the player's birth falls in the 120 to 180 band and
                // yields 70; from 300 seconds on it stays at 100.
                int ratio = 50;
                var diffTime = UnityEngine.Time.time - Singleton<PlaneRole>.singleton.BornTime;
                if (diffTime < 60.0f)
                    return ratio;
                if (diffTime >= 60.0f && diffTime < 120.0f)
                    ratio = 60;
                else if (diffTime >= 120.0f && diffTime < 180.0f)
                    ratio = 70;
                else if (diffTime >= 180.0f && diffTime < 240.0f)
                    ratio = 80;
                else if (diffTime >= 240.0f && diffTime < 300.0f)
                    ratio = 90;
                else
                    ratio = 100;
                return ratio;
            }
        }
    }
}
