/*
 * Implements a floating on-screen joystick. A press inside the mask area moves the knob and its
 * background to the touch point, drags record the touch's total offset, and while the finger is
 * down Update turns that offset into the plane's steering direction each frame. Releasing resets
 * the offset and snaps both sprites back to the mask. GetJoySticksCenterPos gives the background
 * position to the tutorial overlay.
 */
using Common;
using Client.UI.UICommon;
using Client.Plane;
using norleTia.Platform;
using UnityEngine;
namespace Client.UI
{
    public class DlgJoyStick : DlgBase<DlgJoyStick, DlgJoyStickBehaviour>
    {
        public override string fileName
        {
            get { return "DlgJoyStick"; }
        }

        public override int layer
        {
            get { return 0; }
        }

        public override void Init()
        {
            
        }

        public override void Reset()
        { 
        	
        }
    
        public override void RegisterEvent()
        {
            uiBehaviour.m_Sprite_Mask.RegisterPressDownEventHandler(OnSpriteMaskPressDown);
            uiBehaviour.m_Sprite_Mask.RegisterPressUpEventHandler(OnSpriteMaskPressUp);
            uiBehaviour.m_Sprite_Mask.RegisterDragEventHandler(OnSpriteMaskDrag);
        }

        bool OnSpriteMaskPressUp(IXUIObject uiObject)
        {
            m_bPressed = false;
            m_totalDelta = Vector2.zero;
            uiBehaviour.m_Sprite_Joy.CachedTransform.position = uiBehaviour.m_Sprite_Mask.CachedTransform.position;
            uiBehaviour.m_Sprite_BG.CachedTransform.position = uiBehaviour.m_Sprite_Mask.CachedTransform.position;
            return true;
        }

        bool OnSpriteMaskPressDown(IXUIObject uiObject)
        {
            m_bPressed = true;
            // The press point is kept in screen coordinates, so Update can add screen-space
            // offsets to it before converting to world space.
            m_touchPosStart = UIManager.singleton.CurrentTouch.Pos;
            Vector3 pos = new Vector3(m_touchPosStart.x, m_touchPosStart.y, 0);
            pos = UIManager.singleton.UICamera.ScreenToWorldPoint(pos);
            uiBehaviour.m_Sprite_Joy.CachedTransform.position = pos;
            uiBehaviour.m_Sprite_BG.CachedTransform.position = pos;
            Singleton<PluginToolWrapper>.singleton.LogBehaviour((int)ExEyeTrackBehaviourIndex.BUTTON_JOYSTICK);
            return true;
        }
        bool OnSpriteMaskDrag(IXUIObject uiObject, Vector2 delta)
        {
            m_totalDelta = UIManager.singleton.CurrentTouch.TotalDelta;
            return true;
        }

        public override void Update()
        {
            if (Prepared)
            {
                if (m_bPressed)
                {
                    // Clamps the offset. Longer than 50, it is scaled to length 50, so (60, 80) of
                    // length 100 becomes (30, 40). Shorter than 10, it becomes zero as a dead
                    // zone. Between the two, it passes unchanged.
                    Vector2 d = m_totalDelta;
                    if (d.magnitude > MaxDistance)
                    {
                        d = d.normalized * MaxDistance;
                    }
                    else if (d.magnitude < MinDistance)
                    {
                        d = Vector2.zero;
                    }

                    Vector2 pos = m_touchPosStart + d;
                    uiBehaviour.m_Sprite_Joy.CachedTransform.position = UIManager.singleton.UICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
                    // This is called every frame while pressed, including with a zero vector
                    // inside the dead zone.
                    PlaneRole.singleton.ChangeDirection(d);
                }
                else
                {
                    // When not pressed, the knob rests on the background center.
                    uiBehaviour.m_Sprite_Joy.CachedTransform.position = uiBehaviour.m_Sprite_BG.CachedTransform.position;
                }
            }
        }

        public Vector3 GetJoySticksCenterPos()
        {
            if (null == uiBehaviour.m_Sprite_Joy)
                return Vector3.zero;
            else 
                return uiBehaviour.m_Sprite_BG.CachedTransform.position;
        }
        private const float MaxDistance = 50;
        private const float MinDistance = 10;
        private bool m_bPressed = false;
        private Vector2 m_totalDelta = Vector2.zero;
        private Vector2 m_touchPosStart = Vector2.zero;
    }
}
