/*
 * Queues kill announcements and plays them one at a time in the first slot of a list widget.
 * AddKillShow enqueues a type stamped with the current time. Update shows the sprite of the entry
 * at the head of the queue for two seconds from its start time, raising the sprite's alpha as time
 * passes, then hides the slot, drops the head and restarts the clock on the next entry.
 * GetSpriteName maps each announcement type to its sprite name.
 */
using Client.UI.UICommon;
using UnityEngine;
using System.Collections.Generic;

namespace Client.UI
{
    public class DlgKillShow : UICommon.DlgBase<DlgKillShow, DlgKillShowBehaviour>
    {
        public enum EKillShowType
        {
            eKillShowType_KillCrown = 0,
            eKillShowType_RevengeKill,
            eKillShowType_DoubleKill,
            eKillShowType_TripleKill,
            eKillShowType_QuadraKill,
            eKillShowType_PentaKill,
            eKillShowType_6KillStreak

        }
        /// <summary>
        /// One queued announcement, where StartTime is the moment its two-second display window
        /// begins.
        /// </summary>
        private class KillShow
        {
            private EKillShowType m_eKillShowType;
            private float m_StartTime;

            public EKillShowType KillShowType
            {
                set { m_eKillShowType = value; }
                get { return m_eKillShowType; }
            }

            public float StartTime
            {
                set { m_StartTime = value; }
                get { return m_StartTime; }
            }
        }
        private Queue<KillShow> m_queue = new Queue<KillShow>();

        public override string fileName
        {
            get { return "DlgKillShow"; }
        }

        public override void Init()
        {
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Every list slot is hidden on show, so no stale announcement stays visible.
            for (int i = 0; i < uiBehaviour.m_List_Show.Count; ++i)
            {
                IXUIListItem item = uiBehaviour.m_List_Show.GetItemByIndex(i);
                item.SetVisible(false);
            }	
        }

        public override void Reset()
        {
        }

        public override void RegisterEvent()
        {
        }

        public void AddKillShow(EKillShowType eKillShowType)
        {
            KillShow kKillShow = new KillShow();
            kKillShow.KillShowType = eKillShowType;
            // This stamp only counts for an entry added while the queue is empty. Later entries
            // get a new start time when the entry before them is removed.
            kKillShow.StartTime = Time.time;
            m_queue.Enqueue(kKillShow);
        }   

    public override void Update()
	{
        base.Update();
        // Only the first list item is used as the display slot. If there is no such item, nothing
        // is shown or dequeued.
        IXUIListItem item = uiBehaviour.m_List_Show.GetItemByIndex(0);
        if (item != null)
        {
            if (m_queue.Count == 0)
            {
                return;
            }
            KillShow kKillShow = m_queue.Peek();
            if (kKillShow != null)
            {
                if (Time.time - kKillShow.StartTime < 2)
                {
                    string strSpriteName = GetSpriteName(kKillShow.KillShowType);
                    IXUISprite spriteShow = item.GetUIObject("Sprite_Show") as IXUISprite;
                    item.SetVisible(true);
                    if (spriteShow != null)
                    {
                        spriteShow.SetSprite(strSpriteName);
                        // Alpha equals the seconds since the start, so it is 0 when an entry
                        // appears and 0.5 half a second later.
                        spriteShow.Alpha = Time.time - kKillShow.StartTime;
                    }
                }else
                {
                    item.SetVisible(false);
                    m_queue.Dequeue();
                    if (m_queue.Count > 0)
                    {
                        // Restarting the next entry's clock gives it a full two seconds even if it
                        // was queued long ago. For example, entries added at 10.0 s and 10.5 s
                        // show until about 12 s and then until about 14 s.
                        m_queue.Peek().StartTime = Time.time;
                    }
                 
                }

            }else
            {
                item.SetVisible(false);
            }
        }
	}

    public static string GetSpriteName(EKillShowType eKillShowType)
    {
        string strResult = string.Empty;
        switch (eKillShowType)
        {
            case EKillShowType.eKillShowType_KillCrown:
                strResult = "";
                break;
            case EKillShowType.eKillShowType_RevengeKill:    
                strResult = "revengekill";
                break;
            case EKillShowType.eKillShowType_DoubleKill:
                strResult = "doublekill";
                break;
            case EKillShowType.eKillShowType_TripleKill:
                strResult = "triplekill";
                break;
            case EKillShowType.eKillShowType_QuadraKill:
                strResult = "quadrakill";
                break;
            case EKillShowType.eKillShowType_PentaKill:
                strResult = "pentakill";
                break;
            case EKillShowType.eKillShowType_6KillStreak:
                strResult = "6killstreak";
                break;

        }
        return strResult;
    }
   
}
}
