/*
 * Binds the list whose first item DlgKillShow uses as the announcement slot, substituting a
 * factory-made list when the path is not found.
 */
using Client.UI.UICommon;

public class DlgKillShowBehaviour : Client.UI.UICommon.DlgBehaviourBase
{
    public override void Init()
    {
        base.Init();
    m_List_Show = GetUIObject("Anchor_Bottom/List_Show") as Client.UI.UICommon.IXUIList;
    if (null == m_List_Show)
    {
        UnityEngine.Debug.Log("Anchor_Bottom/List_Show is null!");
        m_List_Show = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIList>();
    }
    }

     public Client.UI.UICommon.IXUIList m_List_Show = null;
}
