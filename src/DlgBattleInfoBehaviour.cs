/*
 * Binds the battle leaderboard widgets under Anchor_TopRight/Root for DlgBattleInfo: the row list,
 * the player's name, score and rank labels, and the position arrow. Each failed lookup logs its
 * path and substitutes a factory-made widget, so the once-a-second refresh never meets a null
 * among these five fields.
 */
using Client.UI.UICommon;
using UILib.Export;
using UnityEngine;
using Utility.Export;

public class DlgBattleInfoBehaviour : DlgBehaviourBase
{
    public override void Init()
    {
        base.Init();
        // The list's item count sets how many top planes DlgBattleInfo requests, so the prefab's
        // row count decides the leaderboard length.
        this.m_List_Info = this.GetUIObject("Anchor_TopRight/Root/List_Info") as IXUIList;
        if (null == this.m_List_Info)
        {
            Debug.Log("Anchor_TopRight/Root/List_Info is null!");
            this.m_List_Info = WidgetFactory.CreateWidget<IXUIList>();
        }

        this.m_Label_MyInfo = this.GetUIObject("Anchor_TopRight/Root/Label_MyInfo") as IXUILabel;
        if (null == this.m_Label_MyInfo)
        {
            Debug.Log("Anchor_TopRight/Root/Label_MyInfo is null!");
            this.m_Label_MyInfo = WidgetFactory.CreateWidget<IXUILabel>();
        }

        this.m_Label_MyScore = this.GetUIObject("Anchor_TopRight/Root/Label_MyScore") as IXUILabel;
        if (null == this.m_Label_MyScore)
        {
            Debug.Log("Anchor_TopRight/Root/Label_MyScore is null!");
            this.m_Label_MyScore = WidgetFactory.CreateWidget<IXUILabel>();
        }

        this.m_Label_MyRank = this.GetUIObject("Anchor_TopRight/Root/Label_MyRank") as IXUILabel;
        if (null == this.m_Label_MyRank)
        {
            Debug.Log("Anchor_TopRight/Root/Label_MyRank is null!");
            this.m_Label_MyRank = WidgetFactory.CreateWidget<IXUILabel>();
        }

        // DlgBattleInfo moves this arrow beside the player's row and hides it for ranks above 7.
        this.m_Sprite_Arrow = this.GetUIObject("Anchor_TopRight/Root/Sprite_Arrow") as IXUISprite;
        if (null == this.m_Sprite_Arrow)
        {
            Debug.Log("Anchor_TopRight/Root/Sprite_Arrow is null!");
            this.m_Sprite_Arrow = WidgetFactory.CreateWidget<IXUISprite>();
        }
    }
    public IXUIList m_List_Info = null;
    public IXUILabel m_Label_MyInfo = null;
    public IXUILabel m_Label_MyScore = null;
    public IXUILabel m_Label_MyRank = null;
    public IXUISprite m_Sprite_Crown = null;
    public IXUISprite m_Sprite_Arrow = null;
}
