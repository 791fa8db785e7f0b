/*
 * Shows one item's icon and count in a top-left panel. UpdateInfo stores the item id and count and
 * asks for a refresh. OnRefresh hides the panel when the count is zero, looks up the icon in the
 * item data table and writes the count label.
 */
using Common;
using Game;

namespace Client.UI
{
    public class DlgItemInfo : UICommon.DlgBase<DlgItemInfo, DlgItemInfoBehaviour>
    {
        public override string fileName
        {
            get { return "DlgItemInfo"; }
        }

        public int ItemId
        {
            get { return m_nItemId; }
        }

        public override void Init()
        {
            // The panel starts hidden, so nothing appears before the first UpdateInfo.
            _SetVisible(false);
        }

        public override void Reset()
        {
        }

        public override void RegisterEvent()
        {
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            if (m_nCount == 0)
            {
                _SetVisible(false);
            }
            else
            {
                _SetVisible(true);
            }
            Game.DataItem item = DataItemManager.Instance.GetDataById(m_nItemId);
            // An unknown id leaves the icon that was set before in place, while the count still
            // updates.
            if (null != item)
            {
                uiBehaviour.m_Sprite_Item.SetSprite(item.Icon);
            }
            uiBehaviour.m_Label_Count.SetText(m_nCount.ToString());
        }

        public void UpdateInfo(int nItemId, int nCount)
        {
            m_nItemId = nItemId;
            m_nCount = nCount;
            Refresh();
        }

        private void _SetVisible(bool visible)
        {
            uiBehaviour.m_Root.SetVisible(visible);
        }

        private int m_nItemId = 0;
        private int m_nCount = 0;
    }
}
