/*
 * Runs ActWork items: each is started when it is added, updated once per frame, and ended and
 * dropped on the frame it reports IsFinished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client.Act
{
    public class ActWorkManager
    {
        public void Add(ActWork actWork)
        {
            if (null == actWork)
            {
                return;
            }

            m_listActWork.Add(actWork);
            actWork.Start();
        }

        public void Update()
        {
            // Walking backwards lets RemoveAt drop a finished item without skipping the one after
            // it; items added during the loop wait until the next frame.
            for (int index = (m_listActWork.Count - 1); index >= 0;index--)
            {
                ActWork actWork = m_listActWork[index];
                if(null == actWork)
                {
                    continue;
                }

                actWork.Update();
                if(actWork.IsFinished)
                {
                    actWork.End();
                    m_listActWork.RemoveAt(index);
                }
            }
        }



        List<ActWork> m_listActWork = new List<ActWork>();
    }
}
