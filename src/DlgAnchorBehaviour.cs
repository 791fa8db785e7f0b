/*
 * Binds the "Sprite" and "Sprite_Protect" widgets. If either is missing from the prefab, it logs
 * that and substitutes a factory-made sprite, so callers can use both fields without null checks.
 */
using Client.UI.UICommon;
using UILib.Export;
using UnityEngine;
using Utility.Export;

public class DlgAnchorBehaviour : DlgBehaviourBase 
{
	public override void Init()
    {
        base.Init();
        
        this.m_Sprite = this.GetUIObject("Sprite") as IXUISprite;
        if (null == this.m_Sprite )
        {
            Debug.Log("Sprite is null!");
            this.m_Sprite  = WidgetFactory.CreateWidget<IXUISprite>();
        }

        this.m_Sprite_Protect = this.GetUIObject("Sprite_Protect") as IXUISprite;
        if (null == this.m_Sprite_Protect)
        {
            Debug.Log("Sprite_Protect is null!");
            this.m_Sprite_Protect = WidgetFactory.CreateWidget<IXUISprite>();
        }
    }
    
    public IXUISprite m_Sprite = null;
    public IXUISprite m_Sprite_Protect = null;
}
