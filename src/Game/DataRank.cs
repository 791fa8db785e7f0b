/*
 * Holds one level and its experience value, set only by Deserialize, which must read the two ints
 * in the order Serialize writes them.
 */
using Utility.Export;

namespace Game
{
	public class DataRank : IDynamicData
	{
		public int Level
		{
			get;
			private set;
		}

		public int Exp
		{
			get;
			private set;
		}

		#region IDynamicData

		public void Serialize(IDynamicPacket packet)
		{
			packet.Write(Level);
			packet.Write(Exp);
		}

		public void Deserialize(IDynamicPacket packet)
		{
			Level = packet.ReadInt32();
			Exp = packet.ReadInt32();
		}

		public void CorrectString(StringFileReader reader)
		{
		}

		#endregion IDynamicData
	}
}
