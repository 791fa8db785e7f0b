/*
 * Binds the login dialog's widgets by name. Each field is looked up by its path in the dialog and
 * cast to its wrapper interface. A missing or wrongly typed object is logged and replaced with a
 * factory-made widget, so the field is never left at its null default.
 */
using UILib.Export;
using UnityEngine;

using Client.UI.UICommon;

public class DlgLoginBehaviour : DlgBehaviourBase
{
    public IXUIInput m_Input_Name = null;
    public IXUIButton m_Button_Appraise = null;
    public IXUICheckBox m_Checkbox_Sound = null;
    public IXUIButton m_Button_Play = null;
    public override void Init()
    {
        base.Init();
        // The plain name has no anchor prefix, unlike the top-right widgets below.
        m_Input_Name = GetUIObject("Input_Name") as IXUIInput;
        if (null == m_Input_Name)
        {
            Debug.Log("Input_Name is null!");
            // The substitute widget lets DlgLogin call SetText and register handlers without a
            // null check.
            m_Input_Name = WidgetFactory.CreateWidget<IXUIInput>();
        }
        m_Button_Appraise = GetUIObject("Anchor_TopRight/Button_Appraise") as IXUIButton;
        if (null == m_Button_Appraise)
        {
            Debug.Log("Anchor_TopRight/Button_Appraise is null!");
            m_Button_Appraise = WidgetFactory.CreateWidget<IXUIButton>();
        }
        // The cast to IXUICheckBox fails for an object of another type, which also takes the
        // fallback path.
        m_Checkbox_Sound = GetUIObject("Anchor_TopRight/Checkbox_Sound") as IXUICheckBox;
        if (null == m_Checkbox_Sound)
        {
            Debug.Log("Anchor_TopRight/Checkbox_Sound is null!");
            m_Checkbox_Sound = WidgetFactory.CreateWidget<IXUICheckBox>();
        }
        m_Button_Play = GetUIObject("Button_Play") as IXUIButton;
        if (null == m_Button_Play)
        {
            Debug.Log("Button_Play is null!");
            m_Button_Play = WidgetFactory.CreateWidget<IXUIButton>();
        }
    }
}
