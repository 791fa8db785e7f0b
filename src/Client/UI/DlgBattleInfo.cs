/*
 * Shows the top-right leaderboard during a battle: the player's name, score and rank, plus one row
 * per top-scoring plane. Update runs at most once a second and asks PlaneManager for as many top
 * plane ids as the list has rows. It fills and shows those rows, hides the rest, and marks the
 * player's own row in orange with an arrow beside it. OnShow calls Update so the board fills when
 * it appears, subject to the same one-second limit.
 */
using System;
using System.Collections.Generic;
using Client.UI.UICommon;
using UnityEngine;
using Common;
using Client.Plane;

namespace Client.UI
{
    public class DlgBattleInfo: DlgBase<DlgBattleInfo, DlgBattleInfoBehaviour>
    {
        public override string fileName
        {
            get { return "DlgBattleInfo"; }
        }

        public override void Init()
        {
           
        }

        public override void Reset()
        {

        }

        protected override void OnShow()
        {
            base.OnShow();
            Update();
        }

        public override void RegisterEvent()
        {
            
        }

        public override void Update()
        {
            base.Update();
            // Limits refreshes to one per second; since the last time starts at 0, nothing is
            // drawn until Time.time reaches 1.
            if (Time.time - m_fLastUpdateTime < 1)
            {
                return;
            }
            m_fLastUpdateTime = Time.time;
            
            // Passed by ref so GetTopPointPlane can write the player's rank; 100 is what the rank
            // label shows if it is left unchanged.
            int selfRank = 100;
            
            uiBehaviour.m_Label_MyInfo.SetText(PlaneRole.singleton.Name);
            uiBehaviour.m_Label_MyScore.SetText(PlaneRole.singleton.Point.ToString());
            List<uint> listPlaneId = PlaneManager.singleton.GetTopPointPlane(uiBehaviour.m_List_Info.Count, ref selfRank);
            int count = 0;
            for (; count < uiBehaviour.m_List_Info.Count; count++)
            {
                IXUIListItem listItem = uiBehaviour.m_List_Info.GetItemByIndex(count);
                if (count < listPlaneId.Count)
                {
                    uint id = listPlaneId[count];
                    PlaneBase plane = PlaneManager.singleton.GetPlane(id);
                    listItem.SetText("Label", plane.Name);
                    listItem.SetText("Label_Score", plane.Point.ToString());
                    listItem.SetVisible(true);
                    if (plane.Role)
                    {
                        IXUILabel uiLabelName = listItem.GetUIObject("Label") as IXUILabel;
                        uiLabelName.Color = colorOrange;

                        IXUILabel uiLabelScore = listItem.GetUIObject("Label_Score") as IXUILabel;
                        uiLabelScore.Color = colorOrange;

                        if (!uiBehaviour.m_Sprite_Arrow.IsVisible())
                            uiBehaviour.m_Sprite_Arrow.SetVisible(true);

                        // The arrow is placed 0.12 world units left of the player's name label, so
                        // it follows the player's row as the order changes.
                        uiBehaviour.m_Sprite_Arrow.CachedTransform.position = uiLabelName.CachedTransform.position - Vector3.right * 0.12f;
                    }
                    else
                    {
                        IXUILabel uiLabelName = listItem.GetUIObject("Label") as IXUILabel;
                        uiLabelName.Color = color;

                        IXUILabel uiLabelScore = listItem.GetUIObject("Label_Score") as IXUILabel;
                        uiLabelScore.Color = color;
                    }
                }
                else
                {
                    listItem.SetVisible(false);
                }
            }
            uiBehaviour.m_Label_MyRank.SetText(selfRank.ToString());
            // Within this method the arrow is hidden only by this check: for ranks 1 to 7 it stays
            // where the loop put it, and a rank of 8 or more hides it.
            if (selfRank > 7) uiBehaviour.m_Sprite_Arrow.SetVisible(false);
        }
        private float m_fLastUpdateTime = 0;
        private Color colorOrange = new Color(255.0f / 255.0f, 111.0f / 255.0f, 0);
        private Color color = new Color(1.0f, 1.0f, 1.0f);
    }
}
