/*
 * Places two marker sprites over planes every frame. The crown follows the plane with id
 * TopPointPlaneId. The Skiller sprite follows the plane with id KillerId unless that plane already
 * carries the crown. Each marker's world position is projected through the main camera into
 * viewport space. An on-screen plane gets the marker just above it at full size. An off-screen
 * plane gets the marker clamped to the screen edge and shrunk with distance. A missing, errored or
 * dead plane hides its marker.
 */
using UnityEngine;

using Common;
using Client.Plane;
using Client.UI.UICommon;

namespace Client.UI
{
    public class DlgSign : DlgBase<DlgSign, DlgSignBehaviour>
    {
        public override string fileName { get { return "DlgSign"; } }

        public override void Init()
        {
            // Both markers start hidden until Update finds a valid plane for them.
            uiBehaviour.m_Sprite_Crown.SetVisible(false);
            uiBehaviour.m_Sprite_Skiller.SetVisible(false);
        }

        public override void Reset()
        {
        }

        public override void RegisterEvent()
        {
        }

        public override void Update()
        {
            base.Update();

            // 王冠图标
            PlaneBase plane = PlaneManager.singleton.GetPlane(PlaneManager.singleton.TopPointPlaneId);
            if(plane==null || plane.IsError || plane.IsDead)
            {
                uiBehaviour.m_Sprite_Crown.SetVisible(false);
            }
            else
            {
                uiBehaviour.m_Sprite_Crown.SetVisible(true);
                Vector3 v3WorldPoint = plane.RealPos3D;
                Vector3 v3ViewportPoint = Camera.main.WorldToViewportPoint(v3WorldPoint);
                // 在范围内的情况
                if (v3ViewportPoint.x > 0f && v3ViewportPoint.x < 1f && v3ViewportPoint.y > 0f && v3ViewportPoint.y < 1f)
                {
                    // The same viewport point is mapped back through the UI camera, so the sprite
                    // lands over the plane on screen.
                    v3WorldPoint = UIManager.singleton.UICamera.ViewportToWorldPoint(v3ViewportPoint);
                    Vector3 v3Position = uiBehaviour.m_Sprite_Crown.CachedTransform.position;
                    // The sprite's own z is kept so it stays in its UI depth.
                    uiBehaviour.m_Sprite_Crown.CachedTransform.position = new Vector3(v3WorldPoint.x, v3WorldPoint.y, v3Position.z);
                    Vector3 v3LocalPosition = uiBehaviour.m_Sprite_Crown.CachedTransform.localPosition;
                    // The crown is lifted 34 local units so it sits above the plane rather than on
                    // it.
                    v3LocalPosition.y += 34f;
                    uiBehaviour.m_Sprite_Crown.CachedTransform.localPosition = v3LocalPosition;
                    Rect rectOuter = uiBehaviour.m_Sprite_Crown.outer;
                    // The scale is reset to the sprite's outer rect size, so a shrink from an
                    // earlier off-screen frame does not carry over.
                    uiBehaviour.m_Sprite_Crown.CachedTransform.localScale = new Vector3(rectOuter.width, rectOuter.height, 1f);
                }
                else
                {
                    // Scale is sqrt(500 / distance of Pos from the origin), clamped to 0.7 to 1.
                    // Examples: 500 gives 1, 800 gives about 0.79, and 2000 gives 0.5, raised to
                    // 0.7. A zero distance gives infinity, which clamps to 1.
                    float fScale = 500f / plane.Pos.magnitude;
                    fScale = Mathf.Sqrt(fScale);
                    fScale = Mathf.Clamp(fScale, 0.7f, 1f);
                    v3ViewportPoint.x = Mathf.Clamp(v3ViewportPoint.x, 0.03f, 0.97f);
                    // The crown's vertical clamp (0.005 to 0.945) differs from the Skiller
                    // sprite's (0.03 to 0.97).
                    v3ViewportPoint.y = Mathf.Clamp(v3ViewportPoint.y, 0.005f, 0.945f);
                    v3WorldPoint = UIManager.singleton.UICamera.ViewportToWorldPoint(v3ViewportPoint);
                    Vector3 v3Position = uiBehaviour.m_Sprite_Crown.CachedTransform.position;
                    uiBehaviour.m_Sprite_Crown.CachedTransform.position = new Vector3(v3WorldPoint.x, v3WorldPoint.y, v3Position.z);
                    Rect rectOuter = uiBehaviour.m_Sprite_Crown.outer;
                    uiBehaviour.m_Sprite_Crown.CachedTransform.localScale = new Vector3(rectOuter.width * fScale, rectOuter.height * fScale, 1f);
                }
            }

            // 箭头图标
            plane = PlaneManager.singleton.GetPlane(PlaneRole.singleton.KillerId);
            // The Skiller sprite is also hidden when the killer is the top plane, so only the
            // crown is drawn over it.
            if (plane == null || plane.IsError || plane.IsDead || plane.Id == PlaneManager.singleton.TopPointPlaneId)
            {
                uiBehaviour.m_Sprite_Skiller.SetVisible(false);
            }
            else if (!plane.Role)
            {
                uiBehaviour.m_Sprite_Skiller.SetVisible(true);
                Vector3 v3WorldPoint = plane.RealPos3D;
                Vector3 v3ViewportPoint = Camera.main.WorldToViewportPoint(v3WorldPoint);
                // 在范围内的情况
                if (v3ViewportPoint.x > 0f && v3ViewportPoint.x < 1f && v3ViewportPoint.y > 0f && v3ViewportPoint.y < 1f)
                {
                    v3WorldPoint = UIManager.singleton.UICamera.ViewportToWorldPoint(v3ViewportPoint);
                    Vector3 v3Position = uiBehaviour.m_Sprite_Skiller.CachedTransform.position;
                    uiBehaviour.m_Sprite_Skiller.CachedTransform.position = new Vector3(v3WorldPoint.x, v3WorldPoint.y, v3Position.z);
                    Vector3 v3LocalPosition = uiBehaviour.m_Sprite_Skiller.CachedTransform.localPosition;
                    v3LocalPosition.y += 34f;
                    uiBehaviour.m_Sprite_Skiller.CachedTransform.localPosition = v3LocalPosition;
                    Rect rectOuter = uiBehaviour.m_Sprite_Skiller.outer;
                    uiBehaviour.m_Sprite_Skiller.CachedTransform.localScale = new Vector3(rectOuter.width, rectOuter.height, 1f);
                }
                else
                {
                    // Same distance-based shrink as the crown: sqrt(500 / distance), clamped to
                    // 0.7 to 1.
                    float fScale = 500f / plane.Pos.magnitude;
                    fScale = Mathf.Sqrt(fScale);
                    fScale = Mathf.Clamp(fScale, 0.7f, 1f);
                    v3ViewportPoint.x = Mathf.Clamp(v3ViewportPoint.x, 0.03f, 0.97f);
                    v3ViewportPoint.y = Mathf.Clamp(v3ViewportPoint.y, 0.03f, 0.97f);
                    v3WorldPoint = UIManager.singleton.UICamera.ViewportToWorldPoint(v3ViewportPoint);
                    Vector3 v3Position = uiBehaviour.m_Sprite_Skiller.CachedTransform.position;
                    uiBehaviour.m_Sprite_Skiller.CachedTransform.position = new Vector3(v3WorldPoint.x, v3WorldPoint.y, v3Position.z);
                    Rect rectOuter = uiBehaviour.m_Sprite_Skiller.outer;
                    uiBehaviour.m_Sprite_Skiller.CachedTransform.localScale = new Vector3(rectOuter.width * fScale, rectOuter.height * fScale, 1f);
                }
            }
        }
    }
}
