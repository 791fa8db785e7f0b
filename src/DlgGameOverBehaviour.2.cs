/// <summary>
/// Binds the game-over screen's widgets by path in the prefab. Each lookup that fails is logged and
/// replaced by a widget from WidgetFactory, so after Init no field is null and callers never need
/// null checks.
/// </summary>
public class DlgGameOverBehaviour : Client.UI.UICommon.DlgBehaviourBase
{
    public override void Init()
    {
        base.Init();
        
        // The paths are relative to the dialog root and must match the prefab hierarchy exactly.
        // Renaming or moving a node in the prefab makes the lookup fail and swaps in a placeholder
        // widget.
        m_Input_Name = GetUIObject("Input_Name") as Client.UI.UICommon.IXUIInput;
        if (null == m_Input_Name)
	    {
            UnityEngine.Debug.Log("Input_Name is null!");
            // A factory-made placeholder lets event registration and setters run without a null
            // reference. It is not the widget in the prefab, though, so anything done to it never
            // shows on screen.
            m_Input_Name = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIInput>();
	    }
        m_Checkbox_Sound = GetUIObject("Anchor_TopRight/Checkbox_Sound") as Client.UI.UICommon.IXUICheckBox;
        if (null == m_Checkbox_Sound)
	    {
            UnityEngine.Debug.Log("Anchor_TopRight/Checkbox_Sound is null!");
            m_Checkbox_Sound = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUICheckBox>();
	    }
        m_Button_Unlock = GetUIObject("Button_Unlock") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Unlock)
	    {
            UnityEngine.Debug.Log("Button_Unlock is null!");
            m_Button_Unlock = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
	    }
        m_Button_Play = GetUIObject("Button_Play") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Play)
	    {
            UnityEngine.Debug.Log("Button_Play is null!");
            m_Button_Play = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
	    }
        m_List_Planes = GetUIObject("List_Planes") as Client.UI.UICommon.IXUIList;
        if (null == m_List_Planes)
	    {
            UnityEngine.Debug.Log("List_Planes is null!");
            m_List_Planes = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIList>();
	    }
        m_ProgressBar_Exp = GetUIObject("Anchor_TopLeft/ProgressBar_Exp") as Client.UI.UICommon.IXUIProgress;
        if (null == m_ProgressBar_Exp)
	    {
            UnityEngine.Debug.Log("Anchor_TopLeft/ProgressBar_Exp is null!");
            m_ProgressBar_Exp = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIProgress>();
	    }
        m_Label_Level = GetUIObject("Anchor_TopLeft/Label_Level") as Client.UI.UICommon.IXUILabel;
        if (null == m_Label_Level)
	    {
            UnityEngine.Debug.Log("Anchor_TopLeft/Label_Level is null!");
            m_Label_Level = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUILabel>();
	    }

        // Paths under an Anchor_ node include the anchor name. The lookup fails if the node is
        // moved to a different anchor.
        m_Button_Invite = GetUIObject("Anchor_BottomRight/Button_Invite") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Invite)
        {
            UnityEngine.Debug.Log("Anchor_BottomRight/Button_Invite is null!");
            m_Button_Invite = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
        }
        m_Button_Share = GetUIObject("Anchor_BottomRight/Button_Share") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Share)
        {
            UnityEngine.Debug.Log("Anchor_BottomRight/Button_Share is null!");
            m_Button_Share = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
        }
        m_Button_Appraise = GetUIObject("Anchor_BottomRight/Button_Appraise") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Appraise)
        {
            UnityEngine.Debug.Log("Anchor_BottomRight/Button_Appraise is null!");
            m_Button_Appraise = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
        }
        m_Label_PointValue = GetUIObject("Label_PointValue") as Client.UI.UICommon.IXUILabel;
        if (null == m_Label_PointValue)
        {
            UnityEngine.Debug.Log("Label_PointValue is null!");
            m_Label_PointValue = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUILabel>();
        }
        m_Label_killValue = GetUIObject("Label_killValue") as Client.UI.UICommon.IXUILabel;
        if (null == m_Label_killValue)
        {
            UnityEngine.Debug.Log("Label_killValue is null!");
            m_Label_killValue = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUILabel>();
        }
        m_Button_GameCenter = GetUIObject("Anchor_BottomLeft/Button_GameCenter") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_GameCenter)
        {
            UnityEngine.Debug.Log("Anchor_BottomLeft/Button_GameCenter is null!");
            m_Button_GameCenter = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
        }
        m_Button_Like = GetUIObject("Anchor_BottomLeft/Button_Like") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Like)
        {
            UnityEngine.Debug.Log("Anchor_BottomLeft/Button_Like is null!");
            m_Button_Like = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
        }
        m_List_PlaneSign = GetUIObject("List_PlaneSign") as Client.UI.UICommon.IXUIList;
        if (null == m_List_PlaneSign)
        {
            UnityEngine.Debug.Log("List_PlaneSign is null!");
            m_List_PlaneSign = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIList>();
        }
	}

     /// <summary>
     /// The dialog class reads these fields after Init has run. Before Init they are null.
     /// </summary>
     public Client.UI.UICommon.IXUIInput m_Input_Name = null;
     public Client.UI.UICommon.IXUICheckBox m_Checkbox_Sound = null;
     public Client.UI.UICommon.IXUIButton m_Button_Unlock = null;
     public Client.UI.UICommon.IXUIButton m_Button_Play = null;
     public Client.UI.UICommon.IXUIList m_List_Planes = null;
     public Client.UI.UICommon.IXUIProgress m_ProgressBar_Exp = null;
     public Client.UI.UICommon.IXUILabel m_Label_Level = null;
     public Client.UI.UICommon.IXUIButton m_Button_Invite = null;
     public Client.UI.UICommon.IXUIButton m_Button_Share = null;
     public Client.UI.UICommon.IXUIButton m_Button_Appraise = null;
     public Client.UI.UICommon.IXUILabel m_Label_PointValue = null;
     public Client.UI.UICommon.IXUILabel m_Label_killValue = null;
     public Client.UI.UICommon.IXUIButton m_Button_GameCenter = null;
     public Client.UI.UICommon.IXUIButton m_Button_Like = null;
     public Client.UI.UICommon.IXUIList m_List_PlaneSign = null;
}
