/*
 * Holds the stats each weapon type shares and the default fire behaviour that subclasses extend.
 * The constructor fills Speed, Frequency, ShotDistance and DamageValue from the data table entry
 * matching TypeId, or from fixed defaults when there is no entry. Subclasses override TypeId,
 * ShotOnce and IsNeedDiscard to build ammo-limited weapons.
 */
using Common;
using Client.Plane;
using UnityEngine;

namespace Client.Bullet
{
    public class BaseWeaponController
    {
        public virtual uint TypeId
        {
            get;set;
        }

        public float Speed
        {
            get;set;
        }

        public float Frequency
        {
            get;set;
        }

        public float ShotDistance
        {
            get;set;
        }

        public int DamageValue
        {
            get;set;
        }

        protected int             m_nCount                    = 10;
        protected PlaneBase       m_plane                     = null;

        public BaseWeaponController(PlaneBase plane)
        {
            m_plane         = plane;

            // TypeId is virtual, so in a subclass this call already sees the override's constant
            // ID; in this class itself the auto-property is still 0 here.
            Game.DataItem dataItem = Game.DataItemManager.Instance.GetDataById((int)TypeId);

            if (dataItem != null)
            {
                Speed           = dataItem.Speed;
                Frequency       = dataItem.Rate;
                ShotDistance    = dataItem.Range;
                DamageValue     = dataItem.Damage;
            }
            else
            {
                Speed           = 1000.0f;
                // Subclasses read Frequency as shots per second and wait 1/Frequency seconds
                // between shots, so the default 10 gives 0.1 s.
                Frequency       = 10f;
                ShotDistance    = 300f;
                DamageValue     = 50;
            }
        }

        public virtual void OnPlaneCrash()
        {
            
        }

        public virtual bool IsNeedDiscard
        {
            get
            {
                return false;
            }
        }

        public virtual bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            // Only a plane whose Role flag is set plays a sound, keyed by the numeric weapon ID as
            // text; the base shot always reports success.
            if (m_plane.Role)
                Singleton<norleTia.Audio.AudioManager>.singleton.Play(TypeId.ToString());
            return true;
        }

        public virtual int Count
        {
            get
            {
                return m_nCount;
            }
            set
            {
                // Negative assignments clamp to 0, so Count = -3 stores 0.
                m_nCount = (value > 0 ? value : 0);
            }
        }
    }
}
