/*
 * Holds the item table as a list of DataItem. Deserialize replaces the list with one read from a
 * packet, and a static instance makes it reachable everywhere. Every lookup scans the list from
 * the start. A GetDataByX method returns the first row whose field equals the argument, or null
 * when none does. A GetDataListByX method returns a new list of every match, which is empty when
 * none match.
 */
using System.Collections.Generic;
using Utility.Export;

namespace Game
{
	public class DataItemManager : IDynamicData
	{
		/// <summary>
		/// Deserialize swaps in a new list, so a reference taken earlier from DataList keeps
		/// pointing at the old rows.
		/// </summary>
		List<DataItem> dataList = new List<DataItem>();
		/// <summary>
		/// This instance is created when the type is first used and is exposed through Instance.
		/// </summary>
		static readonly DataItemManager instance = new DataItemManager();

		public void Clear()
		{
			this.dataList.Clear();
		}

		public void Serialize(IDynamicPacket packet)
		{
			packet.Write(this.dataList);
		}

		public void Deserialize(IDynamicPacket packet)
		{
			// The incoming rows replace the current list rather than joining it, so earlier
			// contents are dropped.
			this.dataList = packet.ReadList<DataItem>();
		}

		/// <summary>
		/// Passes the reader on to each row's CorrectString in list order.
		/// </summary>
		public void CorrectString(StringFileReader reader)
		{
		    foreach (DataItem data in this.dataList)
			{
				data.CorrectString(reader);
			}
		}

		/// <summary>
		/// If several rows share an id, only the earliest in list order is returned. With rows of
		/// ids 101, 102 and 101, a lookup of 101 gives the first of them.
		/// </summary>
		public DataItem GetDataById(int id)
		{
			foreach (var data in this.dataList)
			{
				if (data.Id == id)
				{
					return data;
				}
			}

			return null;
		}
		
		/// <summary>
		/// A fresh list is built on each call, so adding or removing entries in it does not change
		/// the table.
		/// </summary>
		public List<DataItem> GetDataListById(int id)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Id == id)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		public DataItem GetDataByType(int type)
		{
			foreach (var data in this.dataList)
			{
				if (data.Type == type)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByType(int type)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Type == type)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		public DataItem GetDataByRange(int range)
		{
			foreach (var data in this.dataList)
			{
				if (data.Range == range)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByRange(int range)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Range == range)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		public DataItem GetDataBySpeed(int speed)
		{
			foreach (var data in this.dataList)
			{
				if (data.Speed == speed)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListBySpeed(int speed)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Speed == speed)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		/// <summary>
		/// Floats are compared for exact equality, so a rate must match the stored value bit for
		/// bit. A value worked out by arithmetic can miss a row whose rate looks the same.
		/// </summary>
		public DataItem GetDataByRate(float rate)
		{
			foreach (var data in this.dataList)
			{
				if (data.Rate == rate)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByRate(float rate)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Rate == rate)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		public DataItem GetDataByCount(int count)
		{
			foreach (var data in this.dataList)
			{
				if (data.Count == count)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByCount(int count)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Count == count)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		public DataItem GetDataByDamage(int damage)
		{
			foreach (var data in this.dataList)
			{
				if (data.Damage == damage)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByDamage(int damage)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Damage == damage)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		/// <summary>
		/// String == compares ordinally and is case-sensitive. A null argument matches rows whose
		/// Filename is null.
		/// </summary>
		public DataItem GetDataByFilename(string filename)
		{
			foreach (var data in this.dataList)
			{
				if (data.Filename == filename)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByFilename(string filename)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Filename == filename)
				{
					result.Add(data);
				}
			}
			
			return result;
		}

		/// <summary>
		/// Icons are matched the same way as file names: exactly, with case counted.
		/// </summary>
		public DataItem GetDataByIcon(string icon)
		{
			foreach (var data in this.dataList)
			{
				if (data.Icon == icon)
				{
					return data;
				}
			}

			return null;
		}
		
		public List<DataItem> GetDataListByIcon(string icon)
		{
		    List<DataItem> result = new List<DataItem>();
			
			
			foreach (var data in this.dataList)
			{
				if (data.Icon == icon)
				{
					result.Add(data);
				}
			}
			
			return result;
		}


		public static DataItemManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// This returns the live list, so a caller who edits it changes what every lookup sees.
		/// </summary>
		public List<DataItem> DataList
		{
			get { return this.dataList; }
		}

		/// <summary>
		/// Gives the number of rows, duplicates included.
		/// </summary>
		public int Count
		{
			get { return this.dataList.Count; }
		}
	}
}
