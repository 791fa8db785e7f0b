/*
 * One row of the item table: id, type, range, speed, rate, count, damage, model file name and
 * icon. The fields have private setters, so outside code fills them only through Deserialize,
 * which reads them from a packet in the same order that Serialize writes them.
 */
using Utility.Export;

namespace Game
{
	public class DataItem : IDynamicData
	{
		/// <summary>
		/// Item ids of the weapons, the Id column of the item table.
		/// </summary>
		public enum DataItem_ID
		{
			BULLET = 101,
			MISSILE = 102,
			LASER = 103,
			CANISTER = 104,
			BOMB = 105,
			IMPULSE = 106,
			/// <summary>
			/// SuperLaserController.TypeId returns this value cast to uint.
			/// </summary>
			SUPERLASER = 107,
		}

		/// <summary>
		/// What an item is, the Type column of the item table.
		/// </summary>
		public enum DataItem_SubType
		{
			WEAPON = 1,
			DRUG = 2,
		}

		private int _id;
		public int Id { get { return _id; } private set { _id = value; } }

		private int _type;
		public int Type { get { return _type; } private set { _type = value; } }

		private int _range;
		public int Range { get { return _range; } private set { _range = value; } }

		private int _speed;
		public int Speed { get { return _speed; } private set { _speed = value; } }

		private float _rate;
		public float Rate { get { return _rate; } private set { _rate = value; } }

		private int _count;
		public int Count { get { return _count; } private set { _count = value; } }

		private int _damage;
		public int Damage { get { return _damage; } private set { _damage = value; } }

		private string _filename;
		public string Filename { get { return _filename; } private set { _filename = value; } }

		private string _icon;
		public string Icon { get { return _icon; } private set { _icon = value; } }

		/// <summary>
		/// The write order here must match the read order in Deserialize field for field. Swapping
		/// two lines would make every later field read the wrong bytes.
		/// </summary>
		public void Serialize(IDynamicPacket packet)
		{
			packet.Write(this.Id);
			packet.Write(this.Type);
			packet.Write(this.Range);
			packet.Write(this.Speed);
			packet.Write(this.Rate);
			packet.Write(this.Count);
			packet.Write(this.Damage);
			packet.Write(this.Filename);
			packet.Write(this.Icon);
		}

		/// <summary>
		/// Each field is read in turn: six ints and one float, in the order Serialize writes them,
		/// then the two strings last.
		/// </summary>
		public void Deserialize(IDynamicPacket packet)
		{
			this.Id = packet.ReadInt32();
			this.Type = packet.ReadInt32();
			this.Range = packet.ReadInt32();
			this.Speed = packet.ReadInt32();
			this.Rate = packet.ReadFloat();
			this.Count = packet.ReadInt32();
			this.Damage = packet.ReadInt32();
			this.Filename = packet.ReadString();
			this.Icon = packet.ReadString();
		}

		public void CorrectString(StringFileReader reader)
		{
		}

	}
}
