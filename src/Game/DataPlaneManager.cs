/*
 * Keeps the process-wide table of DataPlane records and looks records up by any of their fields.
 * Deserialize replaces the whole list with one read from the packet, Serialize writes it back, and
 * every lookup is a linear scan of the current list. Each field has a pair of lookups: the single
 * form returns the first match or null, and the list form returns a new list with all matches,
 * which is empty when none match.
 */
using System.Collections.Generic;
using Utility.Export;

namespace Game
{
	public class DataPlaneManager : IDynamicData
	{
		#region attribute
		private static readonly DataPlaneManager instance;

		/// <summary>
		/// The static constructor builds the single instance before the type is first used, so
		/// Instance never returns null.
		/// </summary>
		static DataPlaneManager()
		{
			instance = new DataPlaneManager();
		}

		public static DataPlaneManager Instance
		{
			get
			{
				return instance;
			}
		}

		private List<DataPlane> dataList = new List<DataPlane>();

		/// <summary>
		/// Returns the live list, so changes made by callers affect the table. After a Deserialize,
		/// a reference taken earlier still points to the old list.
		/// </summary>
		public List<DataPlane> DataList
		{
			get
			{
				return dataList;
			}
		}

		public int Count
		{
			get
			{
				return dataList.Count;
			}
		}

		public void Clear()
		{
			dataList.Clear();
		}

		#endregion

		#region operation

		public void Serialize(IDynamicPacket packet)
		{
			packet.Write<DataPlane>(dataList);
		}

		public void Deserialize(IDynamicPacket packet)
		{
			// Assigns a new list rather than filling the old one, so records loaded earlier are
			// dropped, not merged.
			dataList = packet.ReadList<DataPlane>();
		}

		public void CorrectString(StringFileReader reader)
		{
			foreach (DataPlane data in dataList)
			{
				data.CorrectString(reader);
			}
		}

		/// <summary>
		/// Returns the first plane with this Id in list order. If Ids repeat, the later ones are
		/// only reachable through GetDataListById.
		/// </summary>
		public DataPlane GetDataById(int id)
		{
			foreach (DataPlane data in dataList)
			{
				if (data.Id == id)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListById(int id)
		{
			// A fresh list is built on each call, so modifying it does not touch the table.
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Id == id)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataByName(string name)
		{
			foreach (DataPlane data in dataList)
			{
				// String == compares contents, so a null argument matches only planes whose Name
				// is null.
				if (data.Name == name)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListByName(string name)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Name == name)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataBySpeed(float speed)
		{
			foreach (DataPlane data in dataList)
			{
				// This is an exact float comparison. A speed computed by arithmetic may differ in
				// the last bit from the loaded value, and then nothing is found.
				if (data.Speed == speed)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListBySpeed(float speed)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Speed == speed)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataByHp(int hp)
		{
			foreach (DataPlane data in dataList)
			{
				if (data.Hp == hp)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListByHp(int hp)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Hp == hp)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataByBullet(int bullet)
		{
			foreach (DataPlane data in dataList)
			{
				if (data.Bullet == bullet)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListByBullet(int bullet)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Bullet == bullet)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataByRank(int rank)
		{
			foreach (DataPlane data in dataList)
			{
				if (data.Rank == rank)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListByRank(int rank)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Rank == rank)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataByModelFile(string modelFile)
		{
			foreach (DataPlane data in dataList)
			{
				if (data.ModelFile == modelFile)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListByModelFile(string modelFile)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.ModelFile == modelFile)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		public DataPlane GetDataByUnlocktype(int unlocktype)
		{
			foreach (DataPlane data in dataList)
			{
				if (data.Unlocktype == unlocktype)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataPlane> GetDataListByUnlocktype(int unlocktype)
		{
			List<DataPlane> targetDataList = new List<DataPlane>();
			foreach (DataPlane data in dataList)
			{
				if (data.Unlocktype == unlocktype)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		#endregion
	}
}
