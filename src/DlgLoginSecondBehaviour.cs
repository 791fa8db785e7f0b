/*
 * Binds every widget of the plane selection dialog by path. Paths with an Anchor_ prefix live
 * under the screen-corner anchors, and the rest sit at the dialog root. Each lookup that fails or
 * has the wrong type is logged and replaced with a factory-made widget. This lets DlgLoginSecond
 * use every field without null checks.
 */
using UILib.Export;
using UnityEngine;

using Client.UI.UICommon;

public class DlgLoginSecondBehaviour : DlgBehaviourBase
{
    public IXUIInput m_Input_Name = null;
    public IXUIButton m_Button_Appraise = null;
    public IXUICheckBox m_Checkbox_Sound = null;
    public IXUIButton m_Button_Unlock = null;
    public IXUIButton m_Button_Play = null;
    /// <summary>
    /// List filled and selected by index in DlgLoginSecond. Each item holds a plane id and the
    /// Texture_Plane, Texture_PlaneMask, Sprite_Lock and Label_Level children.
    /// </summary>
    public IXUIList m_List_Planes = null;
    /// <summary>
    /// Receives a 0 to 1 fraction of the experience within the current level.
    /// </summary>
    public IXUIProgress m_ProgressBar_Exp = null;
    public IXUILabel m_Label_Level = null;
    public IXUIButton m_Button_GameStore = null;
    public IXUIButton m_Button_Share = null;
    public IXUIButton m_Drag_Mask = null;
    /// <summary>
    /// Kept at the same selected index as m_List_Planes; its items are added one per plane
    /// alongside it.
    /// </summary>
    public IXUIList m_List_PlaneSign = null;
    public override void Init()
    {
        base.Init();
        // The same lookup pattern repeats for each field: find by path, cast, and on failure log
        // the path and create a substitute.
        m_Input_Name = GetUIObject("Input_Name") as IXUIInput;
        if (null == m_Input_Name)
        {
            Debug.Log("Input_Name is null!");
            m_Input_Name = WidgetFactory.CreateWidget<IXUIInput>();
        }
        m_Button_Appraise = GetUIObject("Anchor_TopRight/Button_Appraise") as IXUIButton;
        if (null == m_Button_Appraise)
        {
            Debug.Log("Anchor_TopRight/Button_Appraise is null!");
            m_Button_Appraise = WidgetFactory.CreateWidget<IXUIButton>();
        }
        m_Checkbox_Sound = GetUIObject("Anchor_TopRight/Checkbox_Sound") as IXUICheckBox;
        if (null == m_Checkbox_Sound)
        {
            Debug.Log("Anchor_TopRight/Checkbox_Sound is null!");
            m_Checkbox_Sound = WidgetFactory.CreateWidget<IXUICheckBox>();
        }
        // Shown only while a locked share-unlock plane is selected.
        m_Button_Unlock = GetUIObject("Button_Unlock") as IXUIButton;
        if (null == m_Button_Unlock)
        {
            Debug.Log("Button_Unlock is null!");
            m_Button_Unlock = WidgetFactory.CreateWidget<IXUIButton>();
        }
        m_Button_Play = GetUIObject("Button_Play") as IXUIButton;
        if (null == m_Button_Play)
        {
            Debug.Log("Button_Play is null!");
            m_Button_Play = WidgetFactory.CreateWidget<IXUIButton>();
        }
        m_List_Planes = GetUIObject("List_Planes") as IXUIList;
        if (null == m_List_Planes)
        {
            Debug.Log("List_Planes is null!");
            // A substitute list starts empty, so DlgLoginSecond adds its items through
            // AddListItem.
            m_List_Planes = WidgetFactory.CreateWidget<IXUIList>();
        }
        m_ProgressBar_Exp = GetUIObject("Anchor_TopLeft/ProgressBar_Exp") as IXUIProgress;
        if (null == m_ProgressBar_Exp)
        {
            Debug.Log("Anchor_TopLeft/ProgressBar_Exp is null!");
            m_ProgressBar_Exp = WidgetFactory.CreateWidget<IXUIProgress>();
        }
        m_Label_Level = GetUIObject("Anchor_TopLeft/Label_Level") as IXUILabel;
        if (null == m_Label_Level)
        {
            Debug.Log("Anchor_TopLeft/Label_Level is null!");
            m_Label_Level = WidgetFactory.CreateWidget<IXUILabel>();
        }
        m_Button_GameStore = GetUIObject("Anchor_BottomRight/Button_GameStore") as IXUIButton;
        if (null == m_Button_GameStore)
        {
            Debug.Log("Anchor_BottomRight/Button_GameStore is null!");
            m_Button_GameStore = WidgetFactory.CreateWidget<IXUIButton>();
        }
        m_Button_Share = GetUIObject("Anchor_BottomRight/Button_Share") as IXUIButton;
        if (null == m_Button_Share)
        {
            Debug.Log("Anchor_BottomRight/Button_Share is null!");
            m_Button_Share = WidgetFactory.CreateWidget<IXUIButton>();
        }
        // Drag_Mask is bound through the button interface.
        m_Drag_Mask = GetUIObject("Drag_Mask") as IXUIButton;
        if (null == m_Drag_Mask)
        {
            Debug.Log("Drag_Mask is null!");
            m_Drag_Mask = WidgetFactory.CreateWidget<IXUIButton>();
        }
        m_List_PlaneSign = GetUIObject("List_PlaneSign") as IXUIList;
        if (null == m_List_PlaneSign)
        {
            Debug.Log("List_PlaneSign is null!");
            m_List_PlaneSign = WidgetFactory.CreateWidget<IXUIList>();
        }
    }
}
