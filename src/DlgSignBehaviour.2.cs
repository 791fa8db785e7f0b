using UnityEngine;

using System.Xml.Serialization;



using Client.UI.UICommon;




/// <summary>
/// Looks up its two sprites by name and falls back to a newly created widget when one is missing,
/// so callers never get a null sprite.
/// </summary>
public class DlgSignBehaviour : DlgBehaviourBase
{

    public IXUISprite m_Sprite_Crown = null;

    public IXUISprite m_Sprite_Skiller = null;

    public override void Init()
    {
        base.Init();

        m_Sprite_Crown = GetUIObject("Sprite_Crown") as IXUISprite;

        if (null == m_Sprite_Crown)
        {
            Debug.Log("Sprite_Crown is null!");
            
            m_Sprite_Crown = UILib.Export.WidgetFactory.CreateWidget<IXUISprite>();

        }

        m_Sprite_Skiller = GetUIObject("Sprite_Skiller") as IXUISprite;

        if (null == m_Sprite_Skiller)
        {
            Debug.Log("Sprite_Skiller is null!");

            m_Sprite_Skiller = UILib.Export.WidgetFactory.CreateWidget<IXUISprite>();

        }

    }
}
