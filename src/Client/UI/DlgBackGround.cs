/*
 * Fills the background with twenty drifting cloud sprites and keeps them scrolling to the left.
 * Init creates the list items and gives each one a random cloud type and a random position inside
 * a square of half-width ScreenHalfLength. It then has DlgBackGroundBehaviour.SetSize scale the
 * backdrop and cloud list by the configured screen ratio. Every frame, Update moves each cloud at
 * a speed set by its type and wraps it from the left edge back to the right.
 */
using System;
using System.Collections.Generic;
using Common;
using Config;
using UnityEngine;
using Client.UI.UICommon;
using Client.Plane;

using Utility.Export;

namespace Client.UI
{
    public class DlgBackGround : DlgBase<DlgBackGround, DlgBackGroundBehaviour>
    {
        public int ScreenHalfLengthCriterion
        {
            get { return 1500; }
        }
        /// <summary>
        /// Half-width of the area clouds spawn in: 1500 times the configured screen ratio. A ratio
        /// of 1.2 gives 1800, so clouds start anywhere from -1800 to 1800 on each axis.
        /// </summary>
        public float ScreenHalfLength
        {
            get { return ScreenHalfLengthCriterion * ConfigManager.singleton.MyConfigData.ScreenRatio; }
        }
        public override string fileName
        {
            get { return "DlgBackGround"; }
        }

        public override int layer
        {
            get { return 1; }
        }

        public override void Init()
        {
            for (int i = 0; i < 20; i++)
            {
                IXUIListItem listItem = this.uiBehaviour.m_List_Cloud.AddListItem();
                CloudItem item = new CloudItem(listItem);
                // The integer overload of Random.Range excludes its upper bound, so types run from
                // 1 to 5, and the Type setter builds the sprite name from that number.
                item.Type = UnityEngine.Random.Range(1, 6);
                m_listCloud.Add(item);
                
                float randomX = UnityEngine.Random.Range(-singleton.ScreenHalfLength, singleton.ScreenHalfLength);
                float randomY = UnityEngine.Random.Range(-singleton.ScreenHalfLength, singleton.ScreenHalfLength);
                listItem.CachedTransform.localPosition = new Vector3(randomX, randomY, 0.0f);
            }

            uiBehaviour.SetSize(ConfigManager.singleton.MyConfigData.ScreenRatio);
        }

        public void SetSize(int size)
        {
           
        }

        public override void Reset()
        {
            
        }

        public override void RegisterEvent()
        {
            
        }

        public override void Update()
        {
            base.Update();

            for (int i = 0; i < m_listCloud.Count; i++)
            {
                CloudItem item = m_listCloud[i];
                // Type 1 moves 15 units per second and type 5 moves 35, so the cloud types drift
                // at different speeds.
                float speed = item.Type * 5 + 10;
                Vector3 pos = item.ListItem.CachedTransform.localPosition;
                pos.x -= speed * Time.deltaTime;
                // A cloud past the fixed left limit jumps to the same distance on the right and
                // keeps its height, so the twenty clouds recycle without end.
                if (pos.x < -1800)
                {
                    pos.x = 1800;
                }
                item.ListItem.CachedTransform.localPosition = pos;
            }
        }
        private List<CloudItem> m_listCloud = new List<CloudItem>();

        private class CloudItem
        {
            private IXUIListItem m_uiListItem = null;
            private int m_nType = 0;
            public CloudItem(IXUIListItem uiListItem)
            {
                m_uiListItem = uiListItem;
            }
            public int Type
            {
                get { return m_nType; }
                // Setting the type swaps the sprite, then scales its transform to the sprite's
                // outer width and height. With no list item attached, only the number is stored.
                set
                {
                    m_nType = value;
                    if (null == m_uiListItem) return;
                    string spriteType = string.Format("cloud{0}", m_nType);
                    m_uiListItem.SetSprite("Sprite_Cloud", spriteType);
                    IXUISprite sprite = m_uiListItem.GetUIObject("Sprite_Cloud") as IXUISprite;
                    if (null != sprite)
                    {
                        sprite.CachedTransform.localScale = new Vector3(sprite.outer.width, sprite.outer.height, 1.0f);
                    }
                }
            }

            public IXUIListItem ListItem
            {
                get { return m_uiListItem; }
            }
        }
    }
}
