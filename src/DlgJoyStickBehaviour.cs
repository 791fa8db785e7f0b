/*
 * Binds the joystick dialog's background, knob and touch mask sprites under
 * Anchor_BottomLeft/Group_Joy. Any path that is not found is logged and replaced by a factory
 * widget, so DlgJoyStick can use every field without null checks.
 */
using Client.UI.UICommon;

public class DlgJoyStickBehaviour :  Client.UI.UICommon.DlgBehaviourBase
{
    public override void Init()
    {
        base.Init();
        m_Sprite_BG = GetUIObject("Anchor_BottomLeft/Group_Joy/Sprite_BG") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_BG)
        {
            UnityEngine.Debug.Log("Anchor_BottomLeft/Group_Joy/Sprite_BG is null!");
            m_Sprite_BG = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_Joy = GetUIObject("Anchor_BottomLeft/Group_Joy/Sprite_Joy") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_Joy)
        {
            UnityEngine.Debug.Log("Anchor_BottomLeft/Group_Joy/Sprite_Joy is null!");
            m_Sprite_Joy = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        // The mask is the touch area: DlgJoyStick registers its press and drag handlers on it and
        // snaps the knob and background back to its position on release.
        m_Sprite_Mask = GetUIObject("Anchor_BottomLeft/Group_Joy/Sprite_Mask") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_Mask)
        {
            UnityEngine.Debug.Log("Anchor_BottomLeft/Group_Joy/Sprite_Mask is null!");
            m_Sprite_Mask = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
    }

     public Client.UI.UICommon.IXUISprite m_Sprite_BG = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_Joy = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_Mask = null;
}
