/*
 * Binds the fire button at Anchor_BottomRight/Button_Fire, falling back to a factory-made button
 * so DlgControl can always register its press handlers.
 */
using Client.UI.UICommon;
using UILib.Export;
using UnityEngine;
using Utility.Export;

public class DlgControlBehaviour : DlgBehaviourBase 
{
	public override void Init()
    {
        base.Init();
        this.m_Button_Fire = this.GetUIObject("Anchor_BottomRight/Button_Fire") as IXUIButton;
        if (null == this.m_Button_Fire)
        {
            Debug.Log("Anchor_BottomRight/Button_Fire is null!");
            this.m_Button_Fire  = WidgetFactory.CreateWidget<IXUIButton>();
        }
    }
    public IXUIButton m_Button_Fire = null;
}
