/*
 * Holds one plane's configuration record, filled only through Deserialize because every setter is
 * private.
 */
using Utility.Export;

namespace Game
{
	public class DataPlane : IDynamicData
	{
		public int Id
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			private set;
		}

		public float Speed
		{
			get;
			private set;
		}

		public int Hp
		{
			get;
			private set;
		}

		public int Bullet
		{
			get;
			private set;
		}

		public int Rank
		{
			get;
			private set;
		}

		public string ModelFile
		{
			get;
			private set;
		}

		public int Unlocktype
		{
			get;
			private set;
		}

		#region IDynamicData

		public void Serialize(IDynamicPacket packet)
		{
			// Fields are written in the same order that Deserialize reads them. Adding or
			// reordering a field means changing both methods, or later fields read mismatched
			// data.
			packet.Write(Id);
			packet.Write(Name);
			packet.Write(Speed);
			packet.Write(Hp);
			packet.Write(Bullet);
			packet.Write(Rank);
			packet.Write(ModelFile);
			packet.Write(Unlocktype);
		}

		public void Deserialize(IDynamicPacket packet)
		{
			Id = packet.ReadInt32();
			Name = packet.ReadString();
			Speed = packet.ReadFloat();
			Hp = packet.ReadInt32();
			Bullet = packet.ReadInt32();
			Rank = packet.ReadInt32();
			ModelFile = packet.ReadString();
			Unlocktype = packet.ReadInt32();
		}

		/// <summary>
		/// Does nothing; the manager still calls it for each plane.
		/// </summary>
		public void CorrectString(StringFileReader reader)
		{
		}

		#endregion IDynamicData
	}
}
