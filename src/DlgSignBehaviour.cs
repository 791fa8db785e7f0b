/*
 * Binds the crown and Skiller marker sprites for DlgSign, logging any missing one and substituting
 * a factory-made sprite.
 */
using UILib.Export;
using UnityEngine;

using Client.UI.UICommon;

public class DlgSignBehaviour : DlgBehaviourBase
{
    public IXUISprite m_Sprite_Crown = null;
    public IXUISprite m_Sprite_Skiller = null;
    public override void Init()
    {
        base.Init();
        // DlgSign moves and rescales this sprite every frame.
        m_Sprite_Crown = GetUIObject("Sprite_Crown") as IXUISprite;
        if (null == m_Sprite_Crown)
        {
            Debug.Log("Sprite_Crown is null!");
            m_Sprite_Crown = WidgetFactory.CreateWidget<IXUISprite>();
        }
        m_Sprite_Skiller = GetUIObject("Sprite_Skiller") as IXUISprite;
        if (null == m_Sprite_Skiller)
        {
            Debug.Log("Sprite_Skiller is null!");
            m_Sprite_Skiller = WidgetFactory.CreateWidget<IXUISprite>();
        }
    }
}
