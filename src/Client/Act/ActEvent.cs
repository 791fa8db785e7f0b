/*
 * Runs timed one-shot callbacks. Each ActEvent holds a trigger time, a parameter and a callback,
 * and ActEventManager keeps the events in a list that its per-frame Update scans in insertion
 * order. Events whose time has come fire and are removed; once the list is empty, the act-finish
 * handlers registered since the last run fire once and are cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.GameMain;
using Client.Data;
using Client.Plane;
using Client.Bullet;
using Random = UnityEngine.Random;
using Client.Common;

namespace Client.Act
{
    #region ActEvent 事件
    public class ActEvent
    {
        /// <summary>
        /// 触发的Timer时间
        /// </summary>
        public float TriggerTime
        {
            set
            {
                m_fTriggerTime = value;
            }
            get
            {
                return m_fTriggerTime;
            }
        }

        object m_Param;
        public object Param { get => m_Param; set => m_Param = value; }

        Action<ActEvent> m_funTriggerCallBack;
        public Action<ActEvent> TriggerCallBack { get => m_funTriggerCallBack; set => m_funTriggerCallBack = value; }

        protected float m_fTriggerTime = 0.0f;
        /// <summary>
        /// 触发
        /// </summary>
        public virtual void Trigger()
        {
            //触发时调用函数
            if (null != TriggerCallBack)
            {
                // The callback is cleared before it runs, so a second Trigger does nothing unless
                // the handler sets a new callback.
                Action<ActEvent> eventHandler = TriggerCallBack;
                TriggerCallBack = null;
                eventHandler(this);
            }
        }

        /// <summary>
        /// Param is left as it is; the default time of 0 makes a reset event fire on the manager's
        /// next Update.
        /// </summary>
        public void Reset()
        {
            m_fTriggerTime = 0.0f;
            TriggerCallBack = null;
        }
    }
    #endregion

    #region 事件管理

    public class ActEventManager:global::Common.Singleton<ActEventManager>
    {
        private LinkedList<ActEvent> m_listActEvent = new LinkedList<ActEvent>();
        private Action m_eventHandlerOnActFinish = null;
        private Utility.Export.IXLog m_log = XLog.GetLog<ActEventManager>();
        public void AddEvent(ActEvent actEvent)
        {
            if (null == actEvent)
                return;

            m_listActEvent.AddLast(actEvent);     
        }

        public void RegisterActFinishEventHandle(Action eventHandler)
        {
            if(null == eventHandler)
            {
                return;
            }

            m_eventHandlerOnActFinish += eventHandler;
        }

        public void Update()
        {
            try
            {
                float curTime = Time.time;
                LinkedListNode<ActEvent> linkedListNode = m_listActEvent.First;
                while (null != linkedListNode)
                {
                    // Next is read before a possible Remove, because a removed node's Next is
                    // null. An event added by a callback while the last node runs is not visited
                    // until the next frame.
                    LinkedListNode<ActEvent> nextNode = linkedListNode.Next;
                    ActEvent actEvent = linkedListNode.Value;
                    if (curTime >= actEvent.TriggerTime)
                    {
                        try
                        {
                            //执行触发
                            actEvent.Trigger();
                        }
                        catch (System.Exception e)
                        {
                            // A callback that throws is logged and its event is still removed, so
                            // it never retries.
                            m_log.Fatal(e.ToString());
                        }

                        //列表中移除
                        m_listActEvent.Remove(linkedListNode);
                    }

                    linkedListNode = nextNode;
                }
                if(null != m_eventHandlerOnActFinish)
                {
                    if(m_listActEvent.Count == 0)
                    {
                        // Handlers combined with += all run once when the list empties and are
                        // then cleared; if the list is already empty, a newly registered handler
                        // runs on the next Update.
                        Action eventHandler = m_eventHandlerOnActFinish;
                        m_eventHandlerOnActFinish = null;
                        eventHandler();
                    }                   
                }
            }
            catch (System.Exception e)
            {
                m_log.Fatal(e.ToString());
            }
        }

    }
    #endregion
}
