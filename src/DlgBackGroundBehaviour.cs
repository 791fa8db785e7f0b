/*
 * Looks up the background's cloud list and caches the transforms that DlgBackGround later resizes,
 * plus the "maskRed" sprite whose visibility IsRed reports.
 */
using Client.UI.UICommon;
using UILib.Export;
using UnityEngine;
using Utility.Export;
using Common;
using Client.UI;

public class DlgBackGroundBehaviour : DlgBehaviourBase
{
    private Transform m_transformYunCached ;
    private Transform m_transformSpriteCached;
    private Transform m_transformListCloudCached;
    private Transform m_transformMaskRedCached;

    public Transform transformYunCached
    {
        get
        {
            return m_transformYunCached;
        }
    }

    public override void Init()
	{
		base.Init();
        m_List_Cloud = this.GetUIObject("List_Cloud") as IXUIList;
        if (null == this.m_List_Cloud)
        {
            Debug.Log("List_Cloud is null!");
            this.m_List_Cloud = WidgetFactory.CreateWidget<IXUIList>();
        }

        // 缓存Transform
        m_transformYunCached = this.transform.Find("Yuns");
        // Unlike List_Cloud, these Find results have no fallback, so SetSize and IsRed need the
        // prefab to contain these children.
        m_transformSpriteCached = this.transform.Find("Sprite");
        m_transformListCloudCached = this.transform.Find("List_Cloud");
        m_transformMaskRedCached = this.transform.Find("maskRed");
        m_xuiSprite_GameZoneRed = this.GetUIObject("maskRed") as IXUISprite;
	}

    public void ChangeColor( bool visible)
    {
        
    }
    public bool IsRed()
    {
        return this.m_xuiSprite_GameZoneRed.IsVisible();
    }

    public void SetSize(float size)
    {
        // The scales multiply onto their current values, so each call compounds;
        // DlgBackGround.Init calls it once with the screen ratio.
        m_transformSpriteCached.localScale *= size;
        m_transformListCloudCached.localScale *= size;

        // Only sizes above 1 move the Yuns group, lowering it by the excess times 1500. A size of
        // 1.2 lowers it 300 units, while 0.9 leaves it in place.
        float delta = Mathf.Max(size - 1, 0);
        float deltaY = delta * DlgBackGround.singleton.ScreenHalfLengthCriterion;
        transformYunCached.localPosition -= new Vector3(0, deltaY, 0);
    }

    public IXUIList m_List_Cloud = null;
    private IXUISprite m_xuiSprite_GameZoneRed = null;
}
