/*
 * Spawns falling pickup items, tracks them while they live, and hands their behaviours back out
 * through a pool. Update runs at most once a second. While fewer than 40 items are live, it
 * creates a random item just above the screen, heading down. Every new item goes through
 * CreateNewItem, which drops bullet types, allows one super laser per 60-second window, and takes
 * a behaviour from GetNewItemBehaviour. When a plane picks up an item, ProcessPlaneItem gives its
 * type to the plane, then DeleteItem stops tracking it and returns its behaviour to the pool.
 */
using System.Collections.Generic;
using Client.Plane;
using Client.UI;
using Client.UI.UICommon;
using Common;
using Config;
using Game;
using UnityEngine;
using Utility.Export;

namespace Client.Item
{
    class ItemManager : Singleton<ItemManager>
    {
        private string m_strItemModelPath = "Model/Item/Item";

        /// <summary>
        /// Pool of released behaviours, used first in, first out: releases go on the tail and reuse
        /// takes from the head.
        /// </summary>
        private LinkedList<ItemBehaviour> m_linkedListCachedItemBehaviour =
            new LinkedList<ItemBehaviour>();

        /// <summary>
        /// Live items keyed by ID; Update uses its count for the 40-item cap.
        /// </summary>
        private Dictionary<uint, Item> m_dicAllItem = new Dictionary<uint, Item>();

        /// <summary>
        /// Next ID to hand out; it starts at 1 and only grows, so IDs are never reused, even after
        /// DeleteAll.
        /// </summary>
        private uint m_unAllocItemId = 1;

        /// <summary>
        /// Set when a laser item is created; only Update clears it, 60 seconds later, whether or
        /// not that item was picked up.
        /// </summary>
        private bool m_hasSuperLaser = false;

        private float m_fSpawnItemLastTime = 0f;
        private float m_fSpawnSuperLaserLastTime = 0f;

        private IXLog m_log = XLog.GetLog<ItemManager>();

        private float m_fSpeed;
        public float Speed
        {
            get { return m_fSpeed; }
            set { m_fSpeed = value; }
        }

        public uint SuperLaserID
        {
            get { return (uint)DataItem.DataItem_ID.SUPERLASER; }
        }

        public void Update()
        {
            // Skips all work for one second after a spawn. If the cap blocked the last spawn, the
            // time was not updated, so this check passes on every frame.
            if (Time.time - m_fSpawnItemLastTime < 1)
                return;

            if (m_hasSuperLaser && Time.time - m_fSpawnSuperLaserLastTime > 60)
            {
                m_hasSuperLaser = false;
                m_fSpawnSuperLaserLastTime = 0f;
            }

            if (m_dicAllItem.Count < 40)
            {
                RandomCreateItem();
                m_fSpawnItemLastTime = Time.time;
            }
        }

        public void DropItem(Vector2 pos)
        {
            DataItem dataItem = DataItemManager.Instance.GetDataById((int)SuperLaserID);
            if (dataItem == null)
            {
                m_log.Error("dataItem == null:" + SuperLaserID);
                return;
            }

            // Still subject to the one-laser rule in CreateNewItem, so this may create nothing.
            CreateNewItem(SuperLaserID, pos, -Vector2.up);
        }

        public void RandomCreateItem()
        {
            Vector2 v = Vector2.zero;
            // With ScreenHalfLength 640, x falls in -540..540 and y in 640..840, which is above
            // the top edge; the item then falls along -up.
            v.x = Random.Range(-DlgBackGround.singleton.ScreenHalfLength + 100,
                               DlgBackGround.singleton.ScreenHalfLength - 100);
            v.y = Random.Range(DlgBackGround.singleton.ScreenHalfLength,
                               DlgBackGround.singleton.ScreenHalfLength + 200);
            List<DataItem> listData = DataItemManager.Instance.DataList;
            // The drawn entry may be a bullet type, or a laser type while the flag is set.
            // CreateNewItem drops either one silently, so this tick spawns nothing.
            int randomIndex = Random.Range(0, listData.Count);
            DataItem dataItem = listData[randomIndex];
            if (dataItem == null)
            {
                m_log.Error("dataItem == null:" + randomIndex);
                return;
            }

            CreateNewItem((uint)dataItem.Id, v, -Vector2.up);
        }

        /// <summary>
        /// 销毁全部道具对象
        /// </summary>
        public void DeleteAll()
        {
            // Only hides and pools the behaviours. The laser flag and the ID counter keep their
            // values.
            foreach (Item item in m_dicAllItem.Values)
            {
                // 销毁GameObject给对象池
                ItemBehaviour itemBehaviour = item.Behaviour;
                itemBehaviour.gameObject.SetActive(false);
                m_linkedListCachedItemBehaviour.AddLast(itemBehaviour);
            }

            m_dicAllItem.Clear();
        }

        /// <summary>
        /// 删除道具，将其回收，重新放回对象池
        /// </summary>
        public void DeleteItem(Item item, PlaneBase plane = null)
        {
            if (null == item)
                return;
            m_dicAllItem.Remove(item.ID);

            ItemBehaviour itemBehaviour = item.Behaviour;
            // The behaviour lets go of the item, so a touch or the bottom edge during the shrink
            // does nothing more.
            itemBehaviour.Item = null;
            if (null != plane)
                itemBehaviour.SetGameObjectDisappear(plane);
            else
                itemBehaviour.gameObject.SetActive(false);

            // 把对应的模型放回对象池，重新放在里面，备下次使用
            m_linkedListCachedItemBehaviour.AddLast(itemBehaviour);
        }

        /// <summary>
        /// 创建新的道具对象
        /// </summary>
        public void CreateNewItem(uint unTypeId, Vector2 localPos, Vector2 dir)
        {
            if (unTypeId == (uint)DataItem.DataItem_ID.BULLET)
                return;
            // Only one laser item may exist until Update clears the flag.
            if (unTypeId == SuperLaserID)
            {
                if (!m_hasSuperLaser)
                {
                    m_hasSuperLaser = true;
                    m_fSpawnSuperLaserLastTime = Time.time;
                }
                else
                    return;
            }

            // 读表得的数据
            DataItem dataItem = DataItemManager.Instance.GetDataById((int)unTypeId);
            if (null == dataItem)
                return;

            // 从对象的池里得到道具的模型
            ItemBehaviour itemBehaviour = GetNewItemBehaviour();
            // 设置其位置
            itemBehaviour.TransformCached.localPosition = new Vector3(localPos.x, localPos.y, 0.0f);
            itemBehaviour.GameObjectCached.SetActive(true);
            // 设置其方向
            itemBehaviour.Direction = dir;
            // Speed is copied at spawn, so later changes to Speed or LoadConfig leave live items
            // as they are.
            itemBehaviour.Speed = Speed;

            // The label shows the numeric type ID.
            itemBehaviour.SetLabel(unTypeId.ToString());

            itemBehaviour.SetSprite(dataItem.Filename);
            // 玩家持有超级激光子弹时，新道具不可用
            if (Singleton<PlaneRole>.singleton.PlaneBase.BulletId == SuperLaserID &&
                Singleton<PlaneRole>.singleton.PlaneBase.BulletCount > 0)
            {
                itemBehaviour.SetEnable(false);
            }

            // 创建一个新的道具对象，插入到全部道具信息管理类里面去
            Item item = new Item(m_unAllocItemId++, unTypeId, itemBehaviour);
            m_dicAllItem.Add(item.ID, item);
        }

        public void EnableItems(bool enabled)
        {
            foreach (KeyValuePair<uint, Item> item in m_dicAllItem)
            {
                var i = item.Value;
                i.Behaviour.SetEnable(enabled);
            }
        }

        public void ProcessPlaneItem(Item item, PlaneBase plane)
        {
            if (item == null || plane == null)
                return;
            // The plane gets the type before DeleteItem starts the disappear effect toward it.
            plane.AddItem(item.TypeId);

            DeleteItem(item, plane);
        }

        /// <summary>
        /// 获取一个新的道具对象
        /// </summary>
        private ItemBehaviour GetNewItemBehaviour()
        {
            ItemBehaviour instanceOfItemBehaviour = null;

            // One still shrinking toward its plane stays in the pool until it is hidden.
            if (m_linkedListCachedItemBehaviour.Count > 0 && !m_linkedListCachedItemBehaviour.First.Value.GameObjectCached.activeSelf)
            {
                // 从链表头获得一个instanceOfItemBehaviour
                instanceOfItemBehaviour = m_linkedListCachedItemBehaviour.First.Value;
                m_linkedListCachedItemBehaviour.RemoveFirst();
                instanceOfItemBehaviour.GameObjectCached.SetActive(true);
                return instanceOfItemBehaviour;
            }

            // 创建一个全新的模型
            GameObject itemPrefab = Resources.Load(m_strItemModelPath) as GameObject;
            if (null == itemPrefab)
            {
                m_log.Error(string.Format("null == itemPrefab:{0}", m_strItemModelPath));
            }

            GameObject newItemGameObject =
                Object.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;

            Transform newItemTransform = newItemGameObject.transform;
            // The new object goes under ItemsRoot. Its local transform is reset so that
            // CreateNewItem's localPosition is relative to that root.
            newItemTransform.parent = UnityGameEntry.Instance.ItemsRoot;
            newItemTransform.localPosition = Vector3.zero;
            newItemTransform.localScale = Vector3.one;
            newItemTransform.localEulerAngles = Vector3.zero;

            // The component is added at run time, so each fresh instance gets exactly one
            // behaviour; pooled instances keep theirs.
            instanceOfItemBehaviour = newItemGameObject.AddComponent<ItemBehaviour>();
            return instanceOfItemBehaviour;
        }
        
        public void LoadConfig()
        {
            // The cast to uint drops any fraction, so a configured 2.5 becomes 2.
            m_fSpeed = (uint)Singleton<ConfigManager>.singleton.GetItemSpeed();
        }
    }
}
