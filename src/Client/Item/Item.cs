namespace Client.Item
{
	using Config;
	using Common;
	using UnityEngine;

	/// <summary>
	/// Item
	/// </summary>
	class Item
	{
		/// <summary>
		/// m_itemBehaviour
		/// </summary>
		private ItemBehaviour m_itemBehaviour = null;
		/// <summary>
		/// m_unTypeId
		/// </summary>
		private uint m_unTypeId = 0;
		/// <summary>
		/// m_unId
		/// </summary>
		private uint m_unId = 0;
		/// <summary>
		/// Item
		/// </summary>
		public Item(uint unId, uint unTypeId, ItemBehaviour itemBehaviour)
		{
			m_unId = unId;
			m_unTypeId = unTypeId;
			m_itemBehaviour = itemBehaviour;
			// Links the behaviour back to this item, so collisions and screen exit can hand the
			// Item to ItemManager.
			m_itemBehaviour.Item = this;
		}
		/// <summary>
		/// Item的ID(唯一)
		/// </summary>
		public uint ID
		{
			get
			{
				return m_unId;
			}
		}
		/// <summary>
		/// Item的类型ID
		/// </summary>
		public uint TypeId
		{
			get
			{
				return m_unTypeId;
			}
			// TypeId can change after creation, while ID stays fixed for the item's life.
			set
			{
				m_unTypeId = value;
			}
		}
		/// <summary>
		/// Behaviour
		/// </summary>
		public ItemBehaviour Behaviour
		{
			get
			{
				return m_itemBehaviour;
			}
		}
	}
}
