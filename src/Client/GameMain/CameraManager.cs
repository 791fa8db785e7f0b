namespace Client.GameMain
{
	using Effect;
	using global::Common;
	using UnityEngine;

	/// <summary>
	/// CameraManager
	/// </summary>
	public class CameraManager : Singleton<CameraManager>
	{
		/// <summary>
		/// Shake
		/// </summary>
		private CameraShake m_shake;
		/// <summary>
		/// Shake
		/// </summary>
		public CameraShake Shake
		{
			get
			{
				return m_shake;
			}
		}

		/// <summary>
		/// MainCameraTransform
		/// </summary>
		private Transform m_tranMainCamera = null;
		/// <summary>
		/// CameraManager
		/// </summary>
		public CameraManager()
		{

		}
		/// <summary>
		/// Init
		/// </summary>
		public void Init()
		{
			if (null == m_tranMainCamera)
			{
				m_tranMainCamera = Camera.main.transform;
			}

			// Every call to Init adds a new CameraShake component to the camera object; Shake
			// returns the one added last.
			m_shake = m_tranMainCamera.gameObject.AddComponent<CameraShake>();
		}

		/// <summary>
		/// UpdatePosition
		/// </summary>
		/// <param name="pos">pos</param>
		public void UpdatePosition(Vector2 pos)
		{
			if (null == m_tranMainCamera)
			{
				m_tranMainCamera = Camera.main.transform;
			}
			// Z is always 0; only x and y come from pos, and the position is local to the camera's
			// parent.
			m_tranMainCamera.localPosition = new Vector3(pos.x, pos.y, 0);
		}

		public void SetSize(int size)
		{
			// Orthographic size is the half-height of the view in world units.
			Camera.main.orthographicSize = size;
		}
	}
}
