/*
 * Binds the revive dialog's three widgets by name. Each missing or wrongly typed object is logged
 * and replaced with a factory-made widget, so DlgRevive can register handlers and set the bar
 * directly.
 */
using UILib.Export;
using UnityEngine;

using Client.UI.UICommon;

public class DlgReviveBehaviour : DlgBehaviourBase
{
    public IXUISprite m_Sprite_Play = null;
    /// <summary>
    /// DlgRevive sets this from 1 down toward 0 as the countdown runs.
    /// </summary>
    public IXUIProgress m_ProgressBar_Time = null;
    public IXUIButton m_Button_Close = null;
    public override void Init()
    {
        base.Init();
        m_Sprite_Play = GetUIObject("Sprite_Play") as IXUISprite;
        if (null == m_Sprite_Play)
        {
            Debug.Log("Sprite_Play is null!");
            m_Sprite_Play = WidgetFactory.CreateWidget<IXUISprite>();
        }
        m_ProgressBar_Time = GetUIObject("ProgressBar_Time") as IXUIProgress;
        if (null == m_ProgressBar_Time)
        {
            Debug.Log("ProgressBar_Time is null!");
            m_ProgressBar_Time = WidgetFactory.CreateWidget<IXUIProgress>();
        }
        m_Button_Close = GetUIObject("Button_Close") as IXUIButton;
        if (null == m_Button_Close)
        {
            Debug.Log("Button_Close is null!");
            m_Button_Close = WidgetFactory.CreateWidget<IXUIButton>();
        }
    }
}
