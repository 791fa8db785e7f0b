/*
 * Owns every plane in play as a singleton. Planes are created with increasing ids and stored in a
 * dictionary, and a list copy of it is rebuilt lazily whenever m_bHasChanged is set. Update spawns
 * AI planes up to TotalCount, updates each plane, revives dead non-player planes after 5 seconds,
 * and moves the top-score mark to the living plane with the most points. GetPlane answers unknown
 * ids with one shared placeholder plane instead of null. GetTopPointPlane sorts the same list in
 * place for ranking, which also changes the order in which Update visits planes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utility.Export;
using Common;

namespace Client.Plane
{

    class PlaneManager : Singleton<PlaneManager>
    {
        public List<PlaneBase> ListAllPlane { get { return m_listAllPlane; } }
        /// <summary>
        /// Starts true so the first Update builds the list; set again by every add or clear.
        /// </summary>
        private bool m_bHasChanged = true;
        private List<PlaneBase> m_listAllPlane = new List<PlaneBase>();
        private Dictionary<uint, PlaneBase> m_dicAllPlanes = new Dictionary<uint, PlaneBase>();
        /// <summary>
        /// Shared placeholder returned by GetPlane for any id not in the dictionary.
        /// </summary>
        private static PlaneBase s_enemyError = new PlaneBase(0, 0);
        /// <summary>
        /// Ids start at 1 and only grow, even across DeleteAll, so 0 never names a created plane.
        /// </summary>
        private uint m_unAllocPlaneId = 1;
        private IXLog m_log = XLog.GetLog<PlaneManager>();
        /// <summary>
        /// Id of the plane last given OnGetTopPoint, or 0.
        /// </summary>
        private UInt32 m_nTopPointPlaneId = 0;//ai飞机积分最高的的敌人
        private UInt32 m_unTotalCount = 5;
        private float m_fLastBornTime = 0f;
        private int m_nItemHpAdd;
        private bool m_bUpdateEnemy = true;

        public uint TopPointPlaneId { get { return m_nTopPointPlaneId; } }

        public uint TotalCount { get { return m_unTotalCount; } set { m_unTotalCount = value; } }

        public int ItemHpAdd
        {
            get { return m_nItemHpAdd; }
            set { m_nItemHpAdd = value; }
        }

        public void BornEnemys()
        {
        }

        public void DeleteAll()
        {
            foreach (var plane in m_dicAllPlanes.Values)
            {
                plane.SetActive(false);
                plane.Reset();
                plane.Dispose();
            }
            // ListAllPlane still holds the removed planes until the next Update rebuilds it.
            m_dicAllPlanes.Clear();
            m_bHasChanged = true;
        }

        public PlaneBase CreatePlaneAI(int nPlaneTypeId)
        {
            PlaneAI AI = new PlaneAI(m_unAllocPlaneId++, nPlaneTypeId);
            AI.SetActive(true);
            // Dictionary.Add throws on a duplicate key; the increasing counter keeps ids distinct.
            m_dicAllPlanes.Add(AI.Id, AI);
            m_bHasChanged = true;
            AI.SetRandomPos();
            AI.SetRandomDir();

            AI.Name = Data.NameConfigMgr.singleton.GetRandomName();
            return AI;
        }

        public PlaneBase CreatePlane(int nPlaneTypeId) 
        {
            PlaneBase plane = new PlaneBase(m_unAllocPlaneId++, nPlaneTypeId);
            plane.SetActive(true);
            m_dicAllPlanes.Add(plane.Id,plane);
            m_bHasChanged = true;
            return plane;
        }

        public void Update()
        {
            try
            {
                // Spawns at most one AI per call, at least 0.5 seconds apart. Setting bUpdateEnemy
                // to false stops spawning but not updating.
                if (m_dicAllPlanes.Count < m_unTotalCount && UnityEngine.Time.time - m_fLastBornTime > 0.5f && this.m_bUpdateEnemy)
                {
                    // Integer Range excludes 5, so the plane type is 1 to 4.
                    int nRand = UnityEngine.Random.Range(1, 5);
                    CreatePlaneAI(nRand);
                    m_fLastBornTime = UnityEngine.Time.time;
                }

                if (m_bHasChanged)
                {
                    m_bHasChanged = false;
                    m_listAllPlane = (from item in m_dicAllPlanes.Values select item).ToList();
                }
                int nTopPoint = 0;
                UInt32 nTopPlaneId = 0;
                for (int i = 0; i < m_listAllPlane.Count; ++i)
                {
                    var plane = this.m_listAllPlane[i];
                    plane.Update();
                    //复活延时  并且保证role不会下线
                    if (plane.HasDeadTime > 5f && !plane.Role)
                    {
                        plane.Reborn();
                    }
                    //取积分最高的
                    if (!plane.IsDead)
                    {
                        // A plane needs strictly more points than the best so far. Planes with 0
                        // points never get the mark, and on a tie the earlier plane in the list
                        // keeps it.
                        if (plane.Point > nTopPoint)
                        {
                            nTopPoint = plane.Point;
                            nTopPlaneId = plane.Id;
                        }
                    }
                }
                //设置一个飞机为积分总最高玩家
                if (nTopPlaneId != m_nTopPointPlaneId)
                {
                    // The old holder loses the mark before the new one gains it. GetPlane(0)
                    // returns the non-null placeholder, which is then notified as well.
                    var preTopPlane = GetPlane(this.m_nTopPointPlaneId);
                    if (null != preTopPlane)
                    {
                        preTopPlane.OnLostTopPoint();
                    }
                    var curTopPlane = GetPlane(nTopPlaneId);
                    if (null != curTopPlane)
                    {
                        curTopPlane.OnGetTopPoint();
                    }
                    m_nTopPointPlaneId = nTopPlaneId;
                }
            }
            catch (Exception ex)
            {
                // Any exception aborts the rest of this pass and is only logged, so later planes
                // miss their update for that frame.
                m_log.Fatal(ex.ToString());
            }
        }

        public PlaneBase GetPlane(uint unId)
        {
            PlaneBase temp = null;
            if (m_dicAllPlanes.TryGetValue(unId, out temp))
            {
                return temp;
            }
            else
                return s_enemyError;
        }

        public List<uint> GetTopPointPlane(int nCount,ref int nRoleRank)
        {
            // An nCount of 0 still sorts and sets the rank, but returns an empty list.
            if (nCount < 0)
            {
                return new List<uint>();
            }

            // Sorts the cached list in place, descending by Point. List.Sort is not stable, so
            // equal scores can swap order between calls.
            m_listAllPlane.Sort(new System.Comparison<PlaneBase>((left, right) =>
            {
                if (left.Point > right.Point)//降序 
                {
                    return -1;
                }
                else if (left.Point < right.Point)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }));
           

            List<UInt32> listTopPoint = new List<UInt32>();
            int i = 0;
            for ( ; i < m_listAllPlane.Count && i < nCount; ++i )
            {
                listTopPoint.Add( m_listAllPlane[i].Id );
            }

            // The rank is 1-based. If no plane has Role set, nRoleRank keeps the caller's value.
            for ( i = 0 ; i < m_listAllPlane.Count ; ++i ) 
            {
                UInt32 unId = m_listAllPlane[i].Id;
                var plane = GetPlane(unId);
                if (plane.Role)
                {
                    nRoleRank = i + 1;
                }
            }

            return listTopPoint;
        }

        public void LoadConfig()
        {
            // Read from config on demand; a lower TotalCount stops spawning but removes no planes.
            TotalCount = Config.ConfigManager.singleton.GetTotalCount();
            ItemHpAdd = Config.ConfigManager.singleton.GetItemHP();
        }

        public bool bUpdateEnemy
        {
            get { return m_bUpdateEnemy; }
            set { m_bUpdateEnemy = value; }
        }
    }
}
