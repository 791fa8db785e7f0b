namespace Client.GameMain
{
	using Client.Plane;
	using Common;
	using UnityEngine;

	/// <summary>
	/// Trail
	/// </summary>
	class Trail
	{
		/// <summary>
		/// Plane
		/// </summary>
		private PlaneBase m_plane;
		/// <summary>
		/// Plane
		/// </summary>
		public PlaneBase Plane { get => m_plane; set => m_plane = value; }

		/// <summary>
		/// Pos
		/// </summary>
		private Vector3 m_pos;
		/// <summary>
		/// Pos
		/// </summary>
		public Vector3 Pos { get => m_pos; set => m_pos = value; }
	}
	/// <summary>
	/// TrailManager
	/// </summary>
	class TrailManager
	{
		public void AddTrail()
		{
		}

	}
}
