/*
 * Shows the plane selection screen with the player's level, an experience bar and one list entry
 * per configured plane. OnRefresh rebuilds two parallel lists by index, m_List_Planes and
 * m_List_PlaneSign: it marks each plane locked or usable, chooses textures and labels, then
 * restores the selection. m_nIndexSelected is shared state. It is -1 until the first selection,
 * OnListPlaneSelect sets it, and OnButtonPlayClick reads it to store the chosen plane id before
 * switching to the main game state. Selecting an entry shows Play only for usable planes, and
 * Unlock only for locked planes that unlock by sharing.
 */
using System.Collections.Generic;
using UnityEngine;

using Client.Common;
using Client.Plane;
using Client.UI;
using Client.UI.UICommon;
using Utility.Export;
using Config;
using Common;
using Dynamic;
using Game;
using norleTia;
using norleTia.Audio;
using norleTia.Platform;
using UnityPlugin.Export;

namespace Client.UI
{
    public class DlgLoginSecond : DlgBase<DlgLoginSecond, DlgLoginSecondBehaviour>
    {
        public override string fileName { get { return "DlgLoginSecond"; } }
        public override uint Type { get { return (uint)EnumDlgType.Hide; } }

        /// <summary>
        /// Multiplier applied to each plane texture's pixel size to get the picture's local scale.
        /// </summary>
        private readonly float kPlaneScale = 0.8f;
        /// <summary>
        /// -1 means no entry has been selected yet, so OnRefresh falls back to the saved plane id.
        /// </summary>
        private int m_nIndexSelected = -1;
        private IXLog m_log = XLog.GetLog<DlgLoginSecond>();

        public override void Init()
        {
            uiBehaviour.m_Checkbox_Sound.bChecked = UserOptions.Singleton.MuteSound;
        }

        public override void Reset()
        {
        }

        public override void RegisterEvent()
        {
            uiBehaviour.m_Button_Play.RegisterClickEventHandler(OnButtonPlayClick);
            uiBehaviour.m_Button_Appraise.RegisterClickEventHandler(OnButtonAppraiseClick);
            uiBehaviour.m_Checkbox_Sound.RegisterOnCheckEventHandler(OnCheckboxSoundCheck);
            uiBehaviour.m_List_Planes.RegisterListSelectEventHandler(OnListPlaneSelect);
            uiBehaviour.m_Button_GameStore.RegisterClickEventHandler(OnButtonGameStoreClick);
            uiBehaviour.m_Button_Share.RegisterClickEventHandler(OnButtonShareClick);
            uiBehaviour.m_Button_Unlock.RegisterClickEventHandler(OnButtonUnlockClick);
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Refresh is called on every show, so lock states and the level bar reflect the
            // current role data.
            Refresh();
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();

            // 更新经验
            int exp;
            // GetLevel returns the level and puts the experience earned within that level into
            // exp.
            int level = PlaneRole.GetLevel((int)PlaneRole.singleton.Exp, out exp);

            uiBehaviour.m_Label_Level.SetText(level.ToString());
            DataRank dataRank = DataRankManager.Instance.GetDataByLevel(level);
            float fExpPercent = 0;
            // A missing rank row or a zero Exp leaves the bar at 0, which avoids dividing by zero.
            // Example: exp 30 with a rank Exp of 120 gives 0.25.
            if (dataRank != null && dataRank.Exp > 0)
            {
                fExpPercent = exp / (float)dataRank.Exp;
            }

            uiBehaviour.m_ProgressBar_Exp.value = fExpPercent;


            // 更新飞机舵机数据
            List<int> listPlaneId = PlaneRole.singleton.GetCanUsePlaneIds();
            if (listPlaneId.Count == 0)
            {
                m_log.Error("listPlaneId.Count == 0");
            }
            // The loop runs over the plane data, not over the list; list items are reused by index
            // and added only when missing.
            for (int i = 0; i < DataPlaneManager.Instance.DataList.Count; i++)
            {
                IXUIListItem uiListItemSign = uiBehaviour.m_List_PlaneSign.GetItemByIndex(i);
                if (null == uiListItemSign)
                {
                    uiListItemSign = uiBehaviour.m_List_PlaneSign.AddListItem();
                }

                DataPlane dataPlane = DataPlaneManager.Instance.DataList[i];
                IXUIListItem uiListItem = null;
                if (i < uiBehaviour.m_List_Planes.Count)
                {
                    uiListItem = uiBehaviour.m_List_Planes.GetItemByIndex(i);
                }
                else
                {
                    uiListItem = uiBehaviour.m_List_Planes.AddListItem();
                }
                uiListItem.id = (uint)dataPlane.Id;
                // A plane is usable only if its id appears in the role's usable list.
                bool bIsCanUse = listPlaneId.Contains(dataPlane.Id);
                // 舵机模型设定
                IXUIPicture uiPictureModel = uiListItem.GetUIObject("Texture_Plane") as IXUIPicture;
                if (null != uiPictureModel && null !=dataPlane)
                {
                    // Usable planes use their plain model texture; locked ones use the "_lock"
                    // variant.
                    string texturePath = string.Format("Texture/Planes/{0}", dataPlane.ModelFile);
                    if(!bIsCanUse)
                    {
                        texturePath = string.Format("Texture/Planes/{0}_lock", dataPlane.ModelFile);
                    }
                    uiPictureModel.SetTexture(texturePath);
                    Texture mainTexture = uiPictureModel.MainTexture;
                    // Example: a 200x100 texture gives a local scale of 160x80.
                    uiPictureModel.CachedTransform.localScale = new Vector3(mainTexture.width * kPlaneScale, mainTexture.height * kPlaneScale);

                    IXUIPicture uiPictureModelMask = uiListItem.GetUIObject("Texture_PlaneMask") as IXUIPicture;
                    if (null != uiPictureModelMask)
                    {
                        // The mask uses the "_black" variant for usable planes and the same
                        // "_lock" texture as the model for locked ones.
                        texturePath = string.Format("Texture/Planes/{0}_black", dataPlane.ModelFile);
                        if (!bIsCanUse)
                        {
                            texturePath = string.Format("Texture/Planes/{0}_lock", dataPlane.ModelFile);
                        }
                        uiPictureModelMask.SetTexture(texturePath);
                        mainTexture = uiPictureModelMask.MainTexture;
                        uiPictureModelMask.CachedTransform.localScale = new Vector3(mainTexture.width * kPlaneScale, mainTexture.height * kPlaneScale);
                    }
                }
                uiListItem.SetVisible("Sprite_Lock", !bIsCanUse);
                // 文本设定
                string szLabel = string.Format("Lv.{0}", dataPlane.Rank);
                if(!bIsCanUse)
                {
                    if(dataPlane.Unlocktype == (int)EnumPlaneUnlockType.Kill)
                    {
                        // Kill-unlocked planes show the rank inside a red colour tag.
                        szLabel = string.Format("Lv.[ff0000]{0}", dataPlane.Rank);
                    }
                    else if(dataPlane.Unlocktype == (int)EnumPlaneUnlockType.Share)
                    {
                        szLabel = "Share to unlock!";
                    }
                }
                else
                {
                    // Usable planes show their name instead of a level, and the label is moved to
                    // x = 0.
                    szLabel = dataPlane.Name;
                    IXUIObject uiLevelObject = uiListItem.GetUIObject("Label_Level");
                    if(null!=uiLevelObject)
                    {
                        Vector3 v3LocalPosition = uiLevelObject.CachedTransform.localPosition;
                        v3LocalPosition.x = 0;
                        uiLevelObject.CachedTransform.localPosition = v3LocalPosition;
                    }
                }
                uiListItem.SetText("Label_Level", szLabel);
            }

            // On the first refresh the saved plane id picks the entry. If no entry has that id,
            // the first usable plane id replaces the saved one.
            if (-1 == m_nIndexSelected)
            {
                uint id = (uint)UserOptions.Singleton.PlaneId;
                IXUIListItem listItemAssign = uiBehaviour.m_List_Planes.GetItemById(id);
                if (null == listItemAssign)
                {
                    UserOptions.Singleton.PlaneId = listPlaneId[0];
                }
                uiBehaviour.m_List_Planes.SetSelectedItemById((uint)UserOptions.Singleton.PlaneId);
            }
            else
            {
                // Later refreshes keep the entry the player last picked, by index.
                uiBehaviour.m_List_Planes.SetSelectedIndex(m_nIndexSelected);
            }
            int index = uiBehaviour.m_List_Planes.GetSelectedIndex();
            // The sign list follows the same index as the plane list.
            uiBehaviour.m_List_PlaneSign.SetSelectedIndex(index);

            // Calling the select handler directly sets m_nIndexSelected and the button visibility
            // even when the player has not tapped anything.
            OnListPlaneSelect(uiBehaviour.m_List_Planes.GetSelectedItem());
        }

        private bool OnButtonPlayClick(IXUIObject uiObject)
        {
            // When no item exists at m_nIndexSelected, the previously stored PlaneId is kept.
            IXUIListItem uiListItem = uiBehaviour.m_List_Planes.GetItemByIndex(m_nIndexSelected);
            if(null!=uiListItem)
            {
                // The id is stored in UserOptions; SaveUserConfig is not called in this method.
                UserOptions.Singleton.PlaneId = (int)uiListItem.id;
            }
            
            AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_Btn);
            // The role name comes from UserId, which DlgLogin stores when the player first logs
            // in.
            PlaneRole.singleton.Name = UserOptions.Singleton.UserId;
            ClientMain.singleton.ChangeGameState(EnumGameState.EGS_GAMEMAIN);
            return true;
        }

        private bool OnButtonUnlockClick(IXUIObject uiObject)
        {
            PluginToolWrapper.singleton.ShowFaceBookInvite();
            // The invite flag is set as soon as the invite is shown, without waiting for any
            // result from it.
            UserOptions.Singleton.HasInvitedByFB = true;
            PluginTool.Singleton.PushEvent(EnumPluginEventType.EventFBInvited);
            return true;
        }
        private bool OnButtonAppraiseClick(IXUIObject uiObject)
        {
            PluginToolWrapper.singleton.AppraiseInStore();
            return true;
        }

        private bool OnButtonGameStoreClick(IXUIObject uiObject)
        {
            GameCenterManager.GetInstance().ShowLeaderboard();
            return true;
        }
        private bool OnButtonShareClick(IXUIObject uiObject)
        {
            PluginToolWrapper.singleton.ShowSharePlatformList();
            return true;
        }

        private bool OnCheckboxSoundCheck(IXUICheckBox uiCheckbox)
        {
            if (null == uiCheckbox)
                return false;
            AudioManager.singleton.IsMuted = uiCheckbox.bChecked;
            return true;
        }

        private bool OnListPlaneSelect(IXUIListItem uiListItem)
        {
            // A null item returns false and leaves the selection and buttons unchanged.
            if (null == uiListItem)
                return false;
            m_nIndexSelected = uiListItem.Index;
            uiBehaviour.m_List_PlaneSign.SetSelectedIndex(uiBehaviour.m_List_Planes.GetSelectedIndex());
            // 切换按钮可见性
            bool bIsCanUse = PlaneRole.singleton.IsCanUsePlane((int)uiListItem.id);
            uiBehaviour.m_Button_Play.SetVisible(bIsCanUse);
            DataPlane dataPlane = DataPlaneManager.Instance.GetDataById((int)uiListItem.id);
            // Unlock shows only for a locked plane whose unlock type is Share; a usable plane, a
            // missing data row or another unlock type hides it.
            if(!bIsCanUse && dataPlane!=null && dataPlane.Unlocktype==(int)EnumPlaneUnlockType.Share)
            {
                uiBehaviour.m_Button_Unlock.SetVisible(true);
            }
            else
            {
                uiBehaviour.m_Button_Unlock.SetVisible(false);
            }
            return true;
        }
    }
}
