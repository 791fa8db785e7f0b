/*
 * Keeps the process-wide list of DataRank records, replaced whole by Deserialize. Lookups by Level
 * or Exp scan the list linearly and return either the first match or null, or a new list of all
 * matches.
 */
using System.Collections.Generic;
using Utility.Export;

namespace Game
{
	public class DataRankManager : IDynamicData
	{
		#region attribute
		private static readonly DataRankManager instance;

		static DataRankManager()
		{
			instance = new DataRankManager();
		}

		public static DataRankManager Instance
		{
			get
			{
				return instance;
			}
		}

		private List<DataRank> dataList = new List<DataRank>();

		public List<DataRank> DataList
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
			packet.Write<DataRank>(dataList);
		}

		public void Deserialize(IDynamicPacket packet)
		{
			// The old list is discarded, so a DataList reference taken before this call no longer
			// reflects the table.
			dataList = packet.ReadList<DataRank>();
		}

		public void CorrectString(StringFileReader reader)
		{
			foreach (DataRank data in dataList)
			{
				data.CorrectString(reader);
			}
		}

		/// <summary>
		/// If several ranks share a level, only the first in list order is returned.
		/// </summary>
		public DataRank GetDataByLevel(int level)
		{
			foreach (DataRank data in dataList)
			{
				if (data.Level == level)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataRank> GetDataListByLevel(int level)
		{
			List<DataRank> targetDataList = new List<DataRank>();
			foreach (DataRank data in dataList)
			{
				if (data.Level == level)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		/// <summary>
		/// Matches exact Exp values only. There is no range search, so an experience total that
		/// falls between two entries finds nothing.
		/// </summary>
		public DataRank GetDataByExp(int exp)
		{
			foreach (DataRank data in dataList)
			{
				if (data.Exp == exp)
				{
					return data;
				}
			}
			return null;
		}

		public List<DataRank> GetDataListByExp(int exp)
		{
			List<DataRank> targetDataList = new List<DataRank>();
			foreach (DataRank data in dataList)
			{
				if (data.Exp == exp)
				{
					targetDataList.Add(data);
				}
			}
			return targetDataList;
		}

		#endregion
	}
}
