/*
 * Binds every widget the game-over screen uses: the result labels and experience bar, the plane
 * and plane-sign lists, the sound checkbox and the action buttons. Each lookup that misses logs
 * the path and substitutes a factory-made widget of the same interface. This lets DlgGameOver
 * register handlers and set values on each field without null checks.
 */
using Client.UI.UICommon;
using UILib.Export;
using UnityEngine;
using Utility.Export;

public class DlgGameOverBehaviour : DlgBehaviourBase 
{
	public override void Init()
    {
        base.Init();
        // Looked up as a label but stored in an IXUIObject field, so users of waitForText must
        // cast it back to reach label members.
        this.waitForText = GetUIObject("Panel/Label_WaitForAds") as IXUILabel;
        if (null == this.waitForText)
        {
            Debug.Log("Panel/Label_WaitForAds is null!");
            this.waitForText = WidgetFactory.CreateWidget<IXUILabel>();
        }
        
        this.m_Input_Name = GetUIObject("Input_Name") as IXUIInput;
        if (null == this.m_Input_Name)
        {
            Debug.Log("Input_Name is null!");
            this.m_Input_Name = WidgetFactory.CreateWidget<IXUIInput>();
        }

        this.m_Label_killValue = GetUIObject("Panel/Sprite_Kill/txtKills") as IXUILabel;
        if (null == this.m_Label_killValue)
        {
            Debug.Log("Panel/Sprite_Kill/txtKills is null!");
            this.m_Label_killValue = WidgetFactory.CreateWidget<IXUILabel>();
        }

        // The score, level and experience widgets all sit under Panel/Sprite_BackGround, so
        // renaming that node sends the next three lookups to placeholders.
        this.m_Label_PointValue = GetUIObject("Panel/Sprite_BackGround/Panel_AfterScore/Label_PointValue") as IXUILabel;
        if (null == this.m_Label_PointValue)
        {
            Debug.Log("Panel/Sprite_BackGround/Panel_AfterScore/Label_PointValue is null!");
            this.m_Label_PointValue = WidgetFactory.CreateWidget<IXUILabel>();
        }

        this.m_Label_Level = GetUIObject("Panel/Sprite_BackGround/Panel_Level/Label_Level") as IXUILabel;
        if (null == this.m_Label_Level)
        {
            Debug.Log("Panel/Sprite_BackGround/Panel_Level/Label_Level is null!");
            this.m_Label_Level = WidgetFactory.CreateWidget<IXUILabel>();
        }

        // The bar takes a value from 0 to 1, which DlgGameOver computes as experience into the
        // level over that level's requirement.
        this.m_ProgressBar_Exp = GetUIObject("Panel/Sprite_BackGround/Panel_Level/ProgressBar_Exp") as IXUIProgress;
        if (null == this.m_ProgressBar_Exp)
        {
            Debug.Log("Panel/Sprite_BackGround/Panel_Level/ProgressBar_Exp is null!");
            this.m_ProgressBar_Exp = WidgetFactory.CreateWidget<IXUIProgress>();
        }

        // Play is visible only while the selected plane is usable, and clicking it stores that
        // plane and respawns the player.
        this.m_Button_Play = GetUIObject("Panel/Button_Play") as IXUIButton;
        if( null == this.m_Button_Play)
        {
            Debug.Log( "Panel/Button_Play is null!" );
            this.m_Button_Play = WidgetFactory.CreateWidget<IXUIButton>();
        }

		this.m_Button_Like = GetUIObject("Panel/Button_Like") as IXUIButton;
		if (null == this.m_Button_Like)
		{
			Debug.Log("Panel/Button_Like is null!");
			this.m_Button_Like = WidgetFactory.CreateWidget<IXUIButton>();
		}
        
        // DlgGameOver.Init sets this from the saved mute option, and toggling it sets
        // AudioManager.IsMuted.
        this.m_Checkbox_Sound = GetUIObject("Panel/Checkbox_Sound") as IXUICheckBox;
        if (null == this.m_Checkbox_Sound)
        {
            Debug.Log("Panel/Checkbox_Sound is null!");
            this.m_Checkbox_Sound = WidgetFactory.CreateWidget<IXUICheckBox>();
        }

        // This list and m_List_PlaneSign are kept parallel: DlgGameOver adds a row to both per
        // plane definition and copies the selected index from this one onto the other.
        this.m_List_Planes = GetUIObject("Panel/List_Planes") as IXUIList;
        if (null == this.m_List_Planes)
        {
            Debug.Log("Panel/List_Planes is null!");
            this.m_List_Planes = WidgetFactory.CreateWidget<IXUIList>();
        }

        this.m_List_PlaneSign = GetUIObject("Panel/List_PlaneSign") as IXUIList;
        if (null == this.m_List_PlaneSign)
        {
            Debug.Log("Panel/List_PlaneSign is null!");
            this.m_List_PlaneSign = WidgetFactory.CreateWidget<IXUIList>();
        }

        // DlgGameOver hides this button on Android; elsewhere it opens the Game Center
        // leaderboard.
        this.m_Button_GameCenter = GetUIObject("Panel/Button_GameCenter") as IXUIButton;
        if (null == this.m_Button_GameCenter)
        {
            Debug.Log("Panel/Button_GameCenter is null!");
            this.m_Button_GameCenter = WidgetFactory.CreateWidget<IXUIButton>();
        }

        this.m_Button_Share = GetUIObject("Panel/Button_Share") as IXUIButton;
        if (null == this.m_Button_Share)
        {
            Debug.Log("Panel/Button_Share is null!");
            this.m_Button_Share = WidgetFactory.CreateWidget<IXUIButton>();
        }

        // Unlock is shown only for a locked plane that sharing unlocks, and both it and Invite
        // open the Facebook invite.
        this.m_Button_Unlock = GetUIObject("Panel/Button_Unlock") as IXUIButton;
        if (null == this.m_Button_Unlock)
        {
            Debug.Log("Panel/Button_Unlock is null!");
            this.m_Button_Unlock = WidgetFactory.CreateWidget<IXUIButton>();
        }

        this.m_Button_Invite = GetUIObject("Panel/Button_Invite") as IXUIButton;
        if (null == this.m_Button_Invite)
        {
            Debug.Log("Panel/Button_Invite is null!");
            this.m_Button_Invite = WidgetFactory.CreateWidget<IXUIButton>();
        }

        this.m_Button_Appraise = GetUIObject("Panel/Button_Appraise") as IXUIButton;
        if (null == this.m_Button_Appraise)
        {
            Debug.Log("Panel/Button_Appraise is null!");
            this.m_Button_Appraise = WidgetFactory.CreateWidget<IXUIButton>();
        }
    }
    public IXUIObject waitForText;
    public IXUIInput m_Input_Name = null;
    public IXUILabel m_Label_killValue = null;
    public IXUILabel m_Label_PointValue = null;
    public IXUILabel m_Label_Level = null;
    public IXUIProgress m_ProgressBar_Exp = null;

    public IXUIButton m_Button_Play = null;
	public IXUIButton m_Button_Like = null;
    public IXUICheckBox m_Checkbox_Sound = null;
    public IXUIList m_List_Planes = null;
    public IXUIList m_List_PlaneSign = null;
    public IXUIButton m_Button_GameCenter = null;
    public IXUIButton m_Button_Share = null;
    public IXUIButton m_Button_Unlock = null;
    public IXUIButton m_Button_Invite = null;
    public IXUIButton m_Button_Appraise = null;
}
