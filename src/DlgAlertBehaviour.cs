/*
 * Finds the crown sprite and the info label by name when the dialog initializes. A missing widget
 * is logged and replaced by one from WidgetFactory, so neither field is left null when the lookup
 * fails.
 */
using UnityEngine;
using Client.UI;
using Client.UI.UICommon;

public class DlgAlertBehaviour : DlgBehaviourBase
{
	public override void Init()
	{
		base.Init();
        m_Sprite_Crown = GetUIObject("Sprite_Crown") as IXUISprite;
        if (null == m_Sprite_Crown) 
		{
			UnityEngine.Debug.Log("Sprite_Crown is null!");
			m_Sprite_Crown = UILib.Export.WidgetFactory.CreateWidget<IXUISprite>();
		}
		m_Label_Info = GetUIObject("Label_Info") as IXUILabel;
		if (null == m_Label_Info) 
		{
			UnityEngine.Debug.Log("Label_Info is null!");
			m_Label_Info = UILib.Export.WidgetFactory.CreateWidget<IXUILabel>();
		}
	}

    public IXUISprite m_Sprite_Crown = null;
	public IXUILabel m_Label_Info = null;
}
