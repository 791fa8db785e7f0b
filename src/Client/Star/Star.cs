/*
 * Spawns collectible stars at random positions, credits a plane that touches one, and recycles
 * star objects through a cache. StarManager.Update spawns at most one star per second while fewer
 * than 80 are shown. CreateNewStar takes a hidden cached star or instantiates the prefab. On
 * contact, ProcessPlaneStar credits the plane, and DeleteStar drops the star from the shown set
 * and queues it in the cache. Meanwhile the StarBehaviour coroutine shrinks the star toward
 * PlaneRole's plane and then deactivates it. A cached star is only reused after that deactivation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Utility.Export;
using Client.Plane;


namespace Client.Star
{
	class StarBehaviour : MonoBehaviour
	{
		/// <summary>
		/// 物品位置
		/// </summary>
        public UnityEngine.Transform TransformCached
        {
            get { return m_transformCached; }
        }
        public UnityEngine.GameObject GameObjectCached
        {
            get { return m_gameObjectCached; }
        }

        private Transform m_transformCached = null;
        private GameObject m_gameObjectCached = null;

		/// <summary>
		/// GetNewStarBehaviour reads these cached references right after AddComponent, which runs
		/// Awake on an active object.
		/// </summary>
		void Awake()
		{
			m_gameObjectCached = this.gameObject;
			m_transformCached = transform;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			// Only colliders whose object has a PlaneBehaviour count; whether a pickup is accepted
			// is decided in ProcessPlaneStar.
			PlaneBehaviour planeBehav = other.gameObject.GetComponent<PlaneBehaviour>();
			if (null == planeBehav)
				return;

			StarManager.singleton.ProcessPlaneStar(this, planeBehav.PlaneBase);
		}

		public void SetGameObjectDisappear()
		{
            // Any running shrink is stopped so two never run at once; an already inactive star is
            // left alone, since a coroutine cannot start on it.
            StopAllCoroutines();
		    if(gameObject.activeSelf)
                StartCoroutine(ResetStarObject());
		}

        IEnumerator ResetStarObject()
		{
			Transform trans = gameObject.transform;
			Vector3 scaleTemp;
			float offset;

			while (trans.localScale.x > 0)
			{
				scaleTemp = trans.localScale;
				// Both axes shrink by deltaTime*10 each frame. At 60 fps that is about 0.167 per
				// frame, so a star at scale 1 takes about six frames.
				offset = Time.deltaTime * 10;
				scaleTemp.x -= offset;
				scaleTemp.y -= offset;

				// Leaves the loop before a zero or negative scale is written.
				if(scaleTemp.x <= 0)
					break;

				trans.localScale = scaleTemp;

				Vector3 targetPos = PlaneRole.singleton.PlaneBase.RealPos3D;
				Vector3 currPos = m_transformCached.position;
				// Moves the star a fifth of its remaining distance toward the plane each frame.
				m_transformCached.position += (targetPos - currPos) / 5;

				yield return new WaitForEndOfFrame();
			}

			// Scale is reset to one before hiding, so a reused star appears at full size.
			trans.localScale = Vector3.one;
			gameObject.SetActive(false);
		}
	}

	class StarManager : Singleton<StarManager>
	{
		/// <summary>
		/// Resources path of the star prefab.
		/// </summary>
		private string m_strStarModelPath = @"Model/Star/Star";

		/// <summary>
		/// 已经设置为不显示的
		/// </summary>
		LinkedList<StarBehaviour> m_linkedListCachedStarBehaviour = new LinkedList<StarBehaviour>();

		/// <summary>
		/// 所有显示的物品
		/// </summary>
		HashSet<StarBehaviour> m_setAllStar = new HashSet<StarBehaviour>();

		/// <summary>
		/// Time.time of the last spawn, used for the one-second throttle.
		/// </summary>
		private float m_fSpawnStarLastTime = 0.0f;

        IXLog m_log = XLog.GetLog<StarManager>();

		public void Update()
		{
			// Example: after a spawn at 10.0 s, nothing spawns before 11.0 s. The timer only
			// resets when a star is actually created, so at the cap of 80 a new star comes as soon
			// as one is freed.
			if (Time.time - m_fSpawnStarLastTime < 1.0f)
				return;

			if (m_setAllStar.Count < 80)
			{
				RandomCreateStar();
                m_fSpawnStarLastTime = Time.time;
			}
		}

		/// <summary>
		/// 随机生成一个物品
		/// </summary>
		public void RandomCreateStar()
		{
			Vector2 localPos = Vector2.zero;
			// The int overload of Random.Range excludes its maximum, so each coordinate is a whole
			// number from -1400 to 1399.
			localPos.x = UnityEngine.Random.Range(-1400, 1400);
			localPos.y = UnityEngine.Random.Range(-1400, 1400);

			CreateNewStar(localPos);
		}

		public void DeleteAll()
		{
			foreach (StarBehaviour starBehaviour in m_setAllStar)
			{
				// These stars are hidden at once with no shrink, so the cache can reuse them
				// straight away.
				starBehaviour.gameObject.SetActive(false);
				m_linkedListCachedStarBehaviour.AddLast(starBehaviour);
			}
            m_setAllStar.Clear();
		}

		public void DeleteStar(StarBehaviour starBehaviour)
		{
			if(null == starBehaviour)
				return ;

			// Once removed, the star fails the Contains check in ProcessPlaneStar, so triggers
			// during its shrink give nothing.
			m_setAllStar.Remove(starBehaviour);

			starBehaviour.SetGameObjectDisappear();
			m_linkedListCachedStarBehaviour.AddLast(starBehaviour);

			return ;
		}

		public void CreateNewStar(Vector2 localPos)
		{
			// 创建物品
			StarBehaviour starBehaviour = GetNewStarBehaviour();

			// The position is local to the star's parent, which is ItemsRoot for stars made here.
			starBehaviour.TransformCached.localPosition = new Vector3(localPos.x, localPos.y, 0);
			starBehaviour.GameObjectCached.SetActive(true);

			m_setAllStar.Add(starBehaviour);
		}

		public void ProcessPlaneStar(StarBehaviour starBehaviour, PlaneBase plane)
		{
			// A star already taken and still shrinking gives nothing more.
			if (null == starBehaviour || plane == null || !m_setAllStar.Contains(starBehaviour))
				return;

			plane.AddStar();

			DeleteStar(starBehaviour);
		}

		private StarBehaviour GetNewStarBehaviour()
		{
			StarBehaviour starBehaviour = null;

            // Cached stars are reused oldest first, once their shrink has hidden them. Otherwise a
            // new one is made from the prefab under ItemsRoot.
            if (m_linkedListCachedStarBehaviour.Count > 0 && !m_linkedListCachedStarBehaviour.First.Value.GameObjectCached.activeSelf)
			{
				starBehaviour = m_linkedListCachedStarBehaviour.First.Value;
				m_linkedListCachedStarBehaviour.RemoveFirst();

                starBehaviour.GameObjectCached.SetActive(true);
                return starBehaviour;
            }

			GameObject starPrefab = Resources.Load(m_strStarModelPath) as GameObject;
			if (null == starPrefab)
			{
				m_log.Error(string.Format("null == starPrefab:{0}", m_strStarModelPath));
			}

			GameObject go = GameObject.Instantiate(starPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			Transform trans = go.transform;
			trans.parent = UnityGameEntry.Instance.ItemsRoot;
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
			trans.localEulerAngles = Vector3.zero;

			// The component is added at runtime rather than expected on the prefab.
			starBehaviour = go.AddComponent<StarBehaviour>();

			return starBehaviour;
		}
	}
}
