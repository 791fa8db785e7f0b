/*
 * Binds the item info dialog's root group, icon sprite and count label by path under
 * Anchor_TopLeft/Root. Any that is missing is logged and replaced by a factory widget, so
 * DlgItemInfo can use all three fields without null checks.
 */
using Client.UI.UICommon;

public class DlgItemInfoBehaviour : Client.UI.UICommon.DlgBehaviourBase
{
    public override void Init()
    {
        base.Init();
        m_Root = GetUIObject("Anchor_TopLeft/Root") as Client.UI.UICommon.IXUIGroup;
        if (null == m_Root)
        {
            UnityEngine.Debug.Log("Anchor_TopLeft/Root is null!");
            // If the real root is absent, DlgItemInfo shows and hides this placeholder group
            // instead.
            m_Root = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIGroup>();
        }
        m_Sprite_Item = GetUIObject("Anchor_TopLeft/Root/Sprite_Item") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_Item)
        {
            UnityEngine.Debug.Log("Anchor_TopLeft/Root/Sprite_Item is null!");
            m_Sprite_Item = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Label_Count = GetUIObject("Anchor_TopLeft/Root/Label_Count") as Client.UI.UICommon.IXUILabel;
        if (null == m_Label_Count)
        {
            UnityEngine.Debug.Log("Anchor_TopLeft/Root/Label_Count is null!");
            m_Label_Count = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUILabel>();
        }
    }

    public Client.UI.UICommon.IXUIGroup m_Root = null;
    public Client.UI.UICommon.IXUISprite m_Sprite_Item = null;
    public Client.UI.UICommon.IXUILabel m_Label_Count = null;
}
