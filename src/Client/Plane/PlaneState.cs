/*
 * Gives each plane a small state machine. PlaneStateManager builds one instance of each state for
 * its plane, keeps the current one, and forwards update, hit and model-change calls to it.
 * ChangeState runs the old state's OnLeave before the new state's OnEnter. Run switches to
 * BeAttacked on a hit. BeAttacked pushes the plane back and returns to Run after 0.2 quiet
 * seconds. Dead fades the plane out, and it fades in again when any change leaves that state.
 */
using System.Collections.Generic;
using Client.Common;

namespace Client.Plane
{
    class PlaneStateManager
    {
        private PlaneBase m_enemy = null;
        public PlaneBase Enemy { get { return m_enemy; } }
        private EnumState m_eStateLast = EnumState.eState_Run;
        private EnumState m_eStateCurrent = EnumState.eState_Run;
        /// <summary>
        /// All four states are created in the constructor, so indexing by the current state finds
        /// an entry.
        /// </summary>
        private Dictionary<EnumState, PlaneStateBase> m_dicEnemyState = new Dictionary<EnumState, PlaneStateBase>();
        private Utility.Export.IXLog m_log = XLog.GetLog<PlaneStateManager>();

        public PlaneStateManager(PlaneBase enemy)
        {
            m_enemy = enemy;
            m_dicEnemyState.Add(EnumState.eState_Run, new PlaneStateRun(this));
            m_dicEnemyState.Add(EnumState.eState_Attack, new PlaneStateAttack(this));
            m_dicEnemyState.Add(EnumState.eState_BeAttack, new PlaneStateBeAttacked(this));
            m_dicEnemyState.Add(EnumState.eState_Dead, new PlaneStateDead(this));
        }

        public void Init()
        {
            // Sets Run directly, without calling the previous state's OnLeave or updating
            // m_eStateLast.
            m_eStateCurrent = EnumState.eState_Run;
            m_dicEnemyState[m_eStateCurrent].OnEnter();
        }

        public bool ChangeState(EnumState eState)
        {
            // Asking for the current state is logged as an error and refused, so Reset while
            // already in Run only logs and returns false.
            if (eState == m_eStateCurrent)
            {
                m_log.Error("ChangeState eState == m_eStateCurrent:" + eState);
                return false;
            }
            PlaneStateBase temp = null;
            m_dicEnemyState.TryGetValue(eState, out temp);
            // Unknown states are refused before anything changes.
            if (null == temp) return false;

            m_eStateLast = m_eStateCurrent;
            m_dicEnemyState[m_eStateLast].OnLeave();
            m_eStateCurrent = eState;
            m_dicEnemyState[m_eStateCurrent].OnEnter();

            return true;
        }

        public void OnUpdate()
        {
            m_dicEnemyState[m_eStateCurrent].OnUpdate();
        }

        public void OnBeAttack(ParamShot param)
        {
            m_dicEnemyState[m_eStateCurrent].OnBeAttack(param);
        }

        public void OnDead()
        {
            // Repeated death calls are skipped here instead of reaching the error log in
            // ChangeState.
            if (m_eStateCurrent != EnumState.eState_Dead)
            {
                ChangeState(EnumState.eState_Dead);
            }
        }

        public void Reset()
        {
            ChangeState(EnumState.eState_Run);
        }

        public void OnChangeModel()
        {
            m_dicEnemyState[m_eStateCurrent].OnChangeModel();
        }
    }

    class PlaneStateBase
    {
        protected PlaneStateManager m_stateManager = null;

        public PlaneStateBase(PlaneStateManager stateManager)
        {
            m_stateManager = stateManager;
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnLeave()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnBeAttack(ParamShot param)
        {
        }

        public virtual void OnChangeModel()
        {
        }
    }

    class PlaneStateRun : PlaneStateBase
    {
        private float m_fLastTime = 0f;
        public PlaneStateRun(PlaneStateManager stateManager)
            : base(stateManager)
        {
        }

        public override void OnEnter()
        {
            m_fLastTime = UnityEngine.Time.time;
            m_stateManager.Enemy.PlayAnim(EnumAnimType.eAnimType_Run, true);
            m_stateManager.Enemy.SetColor(UnityEngine.Color.white);
        }

        public override void OnLeave()
        {
        }

        public override void OnUpdate()
        {
            
        }

        public override void OnBeAttack(ParamShot param)
        {
            // Switches first, then forwards the same hit, so BeAttacked's OnBeAttack applies the
            // knockback for this hit too.
            m_stateManager.ChangeState(EnumState.eState_BeAttack);
            m_stateManager.OnBeAttack(param);
        }

        public override void OnChangeModel()
        {
            m_stateManager.Enemy.PlayAnim(EnumAnimType.eAnimType_Run, true);
        }
    }

    class PlaneStateBeAttacked : PlaneStateBase
    {
        private float m_fLastBeAttackedTime = 0f;
        public PlaneStateBeAttacked(PlaneStateManager stateManager)
            : base(stateManager)
        {
        }

        public override void OnEnter()
        {
            m_stateManager.Enemy.PlayAnim(EnumAnimType.eAnimType_BeAttacked);
            m_stateManager.Enemy.SetColor(UnityEngine.Color.red);
            m_fLastBeAttackedTime = UnityEngine.Time.time;
        }

        public override void OnBeAttack(ParamShot param)
        {
            if (null == param)
            {
                return;
            }
            base.OnBeAttack(param);

            m_stateManager.Enemy.PlayAnim(EnumAnimType.eAnimType_BeAttacked);

           
            m_fLastBeAttackedTime = UnityEngine.Time.time;
            var distance = param.Distance;
            var dir = param.Direction;
            var pos = m_stateManager.Enemy.Pos;
            // Knockback falls off with the fifth power of distance and is capped. At distance 0.8
            // it is 0.01 / 1 = 0.01; at distance 0 it would be 31.25, so the 0.05 cap applies.
            float fMaxMove = 0.01f / UnityEngine.Mathf.Pow(distance+0.2f,5f);
            fMaxMove = UnityEngine.Mathf.Min(0.05f, fMaxMove);
            // Moves along the hit direction; its length also scales the push.
            pos += dir * fMaxMove;
            m_stateManager.Enemy.SetPosition(pos);

        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Each hit resets the timer, so steady fire keeps the plane red and in this state.
            if (UnityEngine.Time.time - m_fLastBeAttackedTime > 0.2f)
            {
                m_stateManager.ChangeState(EnumState.eState_Run);
            }
        }
    }
    
    class PlaneStateAttack : PlaneStateBase
    {
        public PlaneStateAttack(PlaneStateManager stateManager)
            : base(stateManager)
        {
        }

        public override void OnEnter()
        {
        }

        public override void OnLeave()
        {
        }

        public override void OnUpdate()
        {
        }
    }

    class PlaneStateDead : PlaneStateBase
    {
        private float m_fTimeStart = 0f;
        public PlaneStateDead(PlaneStateManager stateManager)
            : base(stateManager)
        {
        }

        public override void OnEnter()
        {
            m_stateManager.Enemy.PlayAnim(EnumAnimType.eAnimType_Dead);
            m_stateManager.Enemy.FadeOut();
            m_fTimeStart = UnityEngine.Time.time;
        }

        public override void OnLeave()
        {
            // Fades in on any exit from Dead, including Reset to Run.
            m_stateManager.Enemy.FadeIn();
        }

        public override void OnUpdate()
        {
        }
    }
}
