/*
 * Each frame, turns an anchor sprite to match PlaneRole's direction, hides it while the plane is
 * dead, and shows a protection sprite only while the plane is protected.
 */
using Common;
using UnityEngine;
using UILib;
using Client.UI.UICommon;
using Client.Plane;



namespace Client.UI
{
	public class DlgAnchor : DlgBase<DlgAnchor, DlgAnchorBehaviour>
	{
		public override string fileName
		{
			get
			{
				return "DlgAnchor";
			}
		}

		public override void Init()
		{
		}

		public override void Reset()
		{
		}

		public override void RegisterEvent()
		{
		}

        Vector2 m_vec2Direction = Vector2.up;

        public override void Update()
        {
            base.Update();
            // The rotation is only recomputed when the direction changes; visibility below is set
            // every frame.
            if (PlaneRole.singleton.Direction != m_vec2Direction)
            {
                m_vec2Direction = PlaneRole.singleton.Direction;

                // Vector2.Angle gives an unsigned 0 to 180 degrees, so the sign comes from x.
                // Direction (1,0) gives 90, which is flipped to -90 so the sprite turns clockwise
                // toward the right.
                float angle = Vector2.Angle(Vector2.up, m_vec2Direction);
                if(m_vec2Direction.x > 0)
                {
                    angle = -angle;
                }

                uiBehaviour.m_Sprite.CachedTransform.eulerAngles = new Vector3 (0, 0, angle);
            }

            uiBehaviour.m_Sprite.SetVisible(!PlaneRole.singleton.IsDead);
            uiBehaviour.m_Sprite_Protect.SetVisible(PlaneRole.singleton.IsInProtect);
        }
    }
}
