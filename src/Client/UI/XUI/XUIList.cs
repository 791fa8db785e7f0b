using System.Collections.Generic;
using UnityEngine;
using Client.UI.UICommon;

namespace Client.UI
{
    /// <summary>
    /// A list whose items are its child nodes carrying XUIListItem. A child that is hidden in the
    /// prefab is the template AddListItem copies and does not count as an item. A tap on an item
    /// selects it and calls the select handler.
    /// </summary>
    public class XUIList : XUIObjectBase, IXUIList
    {
        // Offset from one added item to the next, in UI units.
        public Vector2 cellOffset
        {
            get { return m_vec2CellOffset; }
            set { m_vec2CellOffset = value; }
        }

        public int Count
        {
            get { return m_listItem.Count; }
        }

        public IXUIListItem GetItemByIndex(int nIndex)
        {
            if (nIndex < 0 || nIndex >= m_listItem.Count)
            {
                return null;
            }
            return m_listItem[nIndex];
        }

        public IXUIListItem GetItemById(uint unId)
        {
            for (int i = 0; i < m_listItem.Count; i++)
            {
                if (m_listItem[i].id == unId)
                {
                    return m_listItem[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a copy of the template, shown, at the end of the list.
        /// </summary>
        public IXUIListItem AddListItem()
        {
            if (null == m_itemTemplate)
            {
                s_log.Error(name + ": list has no item to copy");
                return null;
            }
            int nIndex = m_listItem.Count;
            Transform transTemplate = m_itemTemplate.transform;
            GameObject goItem = Object.Instantiate(m_itemTemplate.gameObject) as GameObject;
            goItem.name = transTemplate.name + nIndex;
            Transform transItem = goItem.transform;
            transItem.parent = transform;
            transItem.localScale = transTemplate.localScale;
            transItem.localRotation = transTemplate.localRotation;
            transItem.localPosition = transTemplate.localPosition + new Vector3(m_vec2CellOffset.x * nIndex, m_vec2CellOffset.y * nIndex, 0f);
            goItem.SetActive(true);

            List<XUIObjectBase> listWidget = new List<XUIObjectBase>();
            CollectWidgets(transItem, listWidget);
            for (int i = 0; i < listWidget.Count; i++)
            {
                listWidget[i].Init();
            }
            XUIListItem item = goItem.GetComponent<XUIListItem>();
            AttachItem(item);
            return item;
        }

        public void SetSelectedIndex(int nIndex)
        {
            m_nSelectedIndex = (nIndex >= 0 && nIndex < m_listItem.Count) ? nIndex : -1;
        }

        public void SetSelectedItemById(uint unId)
        {
            IXUIListItem item = GetItemById(unId);
            SetSelectedIndex(null == item ? -1 : item.Index);
        }

        public int GetSelectedIndex()
        {
            return m_nSelectedIndex;
        }

        public IXUIListItem GetSelectedItem()
        {
            return GetItemByIndex(m_nSelectedIndex);
        }

        public void RegisterListSelectEventHandler(ListSelectEventHandler handler)
        {
            m_selectHandler = handler;
        }

        /// <summary>
        /// A tapped item becomes the selection and goes to the select handler.
        /// </summary>
        public void OnItemClick(XUIListItem item)
        {
            if (!IsEnabled)
            {
                return;
            }
            SetSelectedIndex(item.Index);
            if (null != m_selectHandler)
            {
                m_selectHandler(item);
            }
        }

        /// <summary>
        /// Sorts the children into items and the template: shown ones are items, the first hidden
        /// one is the template. With no hidden child the first item is copied.
        /// </summary>
        protected override void OnInit()
        {
            m_listItem = new List<XUIListItem>();
            m_itemTemplate = null;
            m_nSelectedIndex = -1;
            XUIListItem firstItem = null;
            for (int i = 0; i < transform.childCount; i++)
            {
                XUIListItem item = transform.GetChild(i).GetComponent<XUIListItem>();
                if (null == item)
                {
                    continue;
                }
                if (null == firstItem)
                {
                    firstItem = item;
                }
                if (item.gameObject.activeSelf)
                {
                    AttachItem(item);
                }
                else if (null == m_itemTemplate)
                {
                    m_itemTemplate = item;
                }
            }
            if (null == m_itemTemplate)
            {
                m_itemTemplate = firstItem;
            }
        }

        private void AttachItem(XUIListItem item)
        {
            item.Attach(this, m_listItem.Count);
            m_listItem.Add(item);
        }

        // Runtime state, not copied with the list.
        [System.NonSerialized]
        private List<XUIListItem> m_listItem = new List<XUIListItem>();
        [System.NonSerialized]
        private XUIListItem m_itemTemplate = null;
        [System.NonSerialized]
        private int m_nSelectedIndex = -1;
        private Vector2 m_vec2CellOffset = Vector2.zero;
        private ListSelectEventHandler m_selectHandler = null;
    }

    /// <summary>
    /// One row of an XUIList, with an id the dialog gives it and widgets under it reached by path.
    /// </summary>
    public class XUIListItem : XUIObjectBase, IXUIListItem
    {
        public uint id
        {
            get { return m_unId; }
            set { m_unId = value; }
        }

        public int Index
        {
            get { return m_nIndex; }
        }

        public void SetText(string strChildPath, string strText)
        {
            IXUILabel uiLabel = GetUIObject(strChildPath) as IXUILabel;
            if (null == uiLabel)
            {
                s_log.Error(name + ": no label at " + strChildPath);
                return;
            }
            uiLabel.SetText(strText);
        }

        public void SetSprite(string strChildPath, string strSpriteName)
        {
            IXUISprite uiSprite = GetUIObject(strChildPath) as IXUISprite;
            if (null == uiSprite)
            {
                s_log.Error(name + ": no sprite at " + strChildPath);
                return;
            }
            uiSprite.SetSprite(strSpriteName);
        }

        public void SetVisible(string strChildPath, bool bVisible)
        {
            Transform trans = transform.Find(strChildPath);
            if (null == trans)
            {
                s_log.Error(name + ": no node at " + strChildPath);
                return;
            }
            trans.gameObject.SetActive(bVisible);
        }

        public IXUIObject GetUIObject(string strChildPath)
        {
            Transform trans = transform.Find(strChildPath);
            if (null == trans)
            {
                return null;
            }
            return trans.GetComponent<XUIObjectBase>();
        }

        // Sets the list this item belongs to and its place in it.
        public void Attach(XUIList list, int nIndex)
        {
            m_list = list;
            m_nIndex = nIndex;
        }

        protected override void OnClick()
        {
            if (!IsEnabled)
            {
                return;
            }
            if (null != m_list)
            {
                m_list.OnItemClick(this);
            }
            base.OnClick();
        }

        private uint m_unId = 0;
        // Runtime state, set by the list.
        [System.NonSerialized]
        private int m_nIndex = -1;
        [System.NonSerialized]
        private XUIList m_list = null;
    }
}
