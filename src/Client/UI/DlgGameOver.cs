/*
 * Runs the game-over screen: kills, score, level and experience bar, and a list of planes to pick
 * for the next round. Each show counts toward ads through CheckAds, and OnShow calls Refresh.
 * OnRefresh builds or reuses one plane row and one sign row per plane definition and restores the
 * selection. Selecting a row remembers its index and updates the Play and Unlock buttons. Play
 * saves that plane as the user's choice, respawns the player in it and hides the screen. Other
 * buttons hand off to the platform wrapper or the Game Center leaderboard.
 */
using System;
using System.Collections.Generic;
using Client.UI.UICommon;
using UnityEngine;
using Client.Plane;
using norleTia;
using Common;
using norleTia.Platform;
using norleTia.Audio;
using Config;
using GameAnalyticsSDK;
using Game;
using Utility.Export;
using Client.Common;

namespace Client.UI
{
	public class DlgGameOver : Client.UI.UICommon.DlgBase<DlgGameOver, DlgGameOverBehaviour>
	{
		public override string fileName
		{
			get { return "DlgGameOver"; }
		}
		
		public override int layer
		{
			get { return -1; }
		}
		
		
		public override uint Type
		{
			get
			{
				return (uint)(E_DLG_GROUP.TYPE_DETAIL);
			}
		}
		public override void Init()
		{
			// The checkbox starts from the saved MuteSound option; toggling it later sets
			// AudioManager.IsMuted directly.
			uiBehaviour.m_Checkbox_Sound.bChecked = UserOptions.Singleton.MuteSound;
			if (Application.platform == RuntimePlatform.Android)
			{
				// Game Center is not available on Android, so the leaderboard button is hidden
				// there.
				uiBehaviour.m_Button_GameCenter.SetVisible(false);
			}
		}
		
		public override void Reset()
		{
		}
		
		public override void SetVisible(bool bIsVisible)
		{
			base.SetVisible(bIsVisible);
			// Only showing the screen counts toward ads; hiding it does not call CheckAds.
			if(bIsVisible)
			{
				CheckAds();
			}
		}
		
		public override void RegisterEvent()
		{
			uiBehaviour.m_Button_Play.RegisterClickEventHandler(OnButtonPlayClick);
			uiBehaviour.m_Button_Like.RegisterClickEventHandler(OnButtonLikeClick);
			uiBehaviour.m_Checkbox_Sound.RegisterOnCheckEventHandler(OnCheckboxSoundCheck);
			uiBehaviour.m_List_Planes.RegisterListSelectEventHandler(OnListPlaneSelect);
			uiBehaviour.m_Button_GameCenter.RegisterClickEventHandler(OnButtonGameCenterClick);
			uiBehaviour.m_Button_Share.RegisterClickEventHandler(OnButtonShareClick);
			uiBehaviour.m_Button_Unlock.RegisterClickEventHandler(OnButtonUnlockClick);
			uiBehaviour.m_Button_Invite.RegisterClickEventHandler(OnButtonUnlockClick);
			uiBehaviour.m_Button_Appraise.RegisterClickEventHandler(OnButtonAppraiseClick);
		}
		protected override void OnShow()
		{
			base.OnShow();
			Refresh();
			PluginToolWrapper.singleton.LogBehaviour(GABehaviour.GABehaviourDidShowGameOverContent);
		}
		
		protected override void OnRefresh()
		{
			base.OnRefresh();
			uiBehaviour.m_Label_killValue.SetText(PlaneRole.singleton.KillCount.ToString() + ";");
			uiBehaviour.m_Label_PointValue.SetText(PlaneRole.singleton.Point.ToString());
			int expNum = 0;
			int level = PlaneRole.GetLevel((int)PlaneRole.singleton.Exp, out expNum);
			uiBehaviour.m_Label_Level.SetText(level.ToString());
			
			Game.DataRank dataRank = Game.DataRankManager.Instance.GetDataByLevel(level);
			float percent = 0.0f;
			// The bar is expNum divided by the Exp of the level's rank row, for example 30 over
			// 120 gives 0.25. A missing row or an Exp of 0 leaves the bar empty instead of
			// dividing by zero.
			if(dataRank != null && dataRank.Exp > 0)
			{
				percent = (float)expNum/ dataRank.Exp;
			}
			
			uiBehaviour.m_ProgressBar_Exp.value = percent;
			
			List<int> listPlaneId = PlaneRole.singleton.GetCanUsePlaneIds();
			
			if( listPlaneId.Count == 0)
			{
				m_log.Error("listPlaneId.Count == 0");
			}

			// Each plane definition gets a row in both lists. Existing rows are reused and missing
			// ones added, so repeated refreshes keep both lists in step with the data.
			for( int i = 0; i < Game.DataPlaneManager.Instance.DataList.Count;i++)
			{
				IXUIListItem uiListItemSign = uiBehaviour.m_List_PlaneSign.GetItemByIndex(i);
				if(uiListItemSign == null)
				{
					uiListItemSign = uiBehaviour.m_List_PlaneSign.AddListItem();
				}

				Game.DataPlane dataPlane = Game.DataPlaneManager.Instance.DataList[i];
				IXUIListItem uiListItem = null;
				if( i < uiBehaviour.m_List_Planes.Count)
				{
					uiListItem = uiBehaviour.m_List_Planes.GetItemByIndex(i);
				}
				else
				{
					uiListItem = uiBehaviour.m_List_Planes.AddListItem();
				}
				
				// The row id holds the plane id. GetItemById, SetSelectedItemById and the Play and
				// select handlers use it to map a row back to its plane.
				uiListItem.id = (uint)dataPlane.Id ;
				
				bool bCanUse = listPlaneId.Contains(dataPlane.Id);

				IXUIPicture uiPicturePlane = uiListItem.GetUIObject("Texture_Plane") as IXUIPicture;
				if (null != uiPicturePlane && null != dataPlane)
				{
					string texturePath = string.Format("Texture/Planes/{0}", dataPlane.ModelFile);
					// Locked planes use the "_lock" texture for both the plane and its mask;
					// usable ones use the plain texture with a "_black" mask.
					if (!bCanUse)
					{
						texturePath = string.Format("Texture/Planes/{0}_lock", dataPlane.ModelFile);
					}
					uiPicturePlane.SetTexture(texturePath);
					Texture t = uiPicturePlane.MainTexture;
					// Each texture is scaled to its own pixel size times kPlaneScale, so a 200 by
					// 100 texture shows at 160 by 80.
					uiPicturePlane.CachedTransform.localScale = new Vector3(t.width * kPlaneScale, t.height * kPlaneScale);
					IXUIPicture planeMask = uiListItem.GetUIObject("Texture_PlaneMask") as IXUIPicture;
					if (null != planeMask)
					{
						texturePath = string.Format("Texture/Planes/{0}_black", dataPlane.ModelFile);
						if (!bCanUse)
						{
							texturePath = string.Format("Texture/Planes/{0}_lock", dataPlane.ModelFile);
						}
						planeMask.SetTexture(texturePath);
						t = planeMask.MainTexture;
						planeMask.CachedTransform.localScale = new Vector3(t.width * kPlaneScale, t.height * kPlaneScale);
					}
				}

				uiListItem.SetVisible("Sprite_Lock", !bCanUse);
				
				string levelInfo = string.Format("Lv.{0}", dataPlane.Rank);
				// Usable planes show their name. Locked ones show the required level, coloured by
				// markup when kills unlock them, or a share prompt when sharing does; any other
				// unlock type keeps the plain "Lv." text.
				if(!bCanUse)
				{
					if (dataPlane.Unlocktype == (int)EnumPlaneUnlockType.Kill)
					{
						levelInfo = string.Format("Lv.[ff0000]{0}", dataPlane.Rank);
					}
					else if (dataPlane.Unlocktype == (int)EnumPlaneUnlockType.Share)
					{
						levelInfo = "Share to unlock!";
					}
				}
				else
				{
					levelInfo = dataPlane.Name;
				}
				uiListItem.SetText("Label_Level", levelInfo);
			}

			// On the first refresh the selection comes from the saved plane id, replaced by the
			// first usable plane when no row has that id. Later refreshes restore the row index
			// the player last picked.
			if( m_nIndexSelected == -1)
			{
				uint id = (uint)UserOptions.Singleton.PlaneId;
				IXUIListItem item = uiBehaviour.m_List_Planes.GetItemById(id);
				if( null == item)
				{
					UserOptions.Singleton.PlaneId = listPlaneId[0];
				}
				uiBehaviour.m_List_Planes.SetSelectedItemById((uint)UserOptions.Singleton.PlaneId);
			}
			else
			{
				uiBehaviour.m_List_Planes.SetSelectedIndex(m_nIndexSelected);
			}

			int selectedIndex = uiBehaviour.m_List_Planes.GetSelectedIndex();
			uiBehaviour.m_List_PlaneSign.SetSelectedIndex(selectedIndex);
			// Calling the select handler directly makes the sign list and the Play and Unlock
			// buttons match the restored selection.
			OnListPlaneSelect(uiBehaviour.m_List_Planes.GetSelectedItem());
		}
		
		private bool OnButtonPlayClick(IXUIObject uiObject)
		{
			// Uses the index remembered by OnListPlaneSelect; if no row exists there, the saved
			// PlaneId is kept.
			IXUIListItem selectedItem = uiBehaviour.m_List_Planes.GetItemByIndex(m_nIndexSelected);
			if (null != selectedItem)
			{
				UserOptions.Singleton.PlaneId = (int)selectedItem.id;
			}

            AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_Btn);
			
			PlaneRole.singleton.Reborn();
			PlaneRole.singleton.ChangePlaneType(UserOptions.Singleton.PlaneId);
			SetVisible(false);
			
			return true;
		}

		private readonly float kPlaneScale = 0.8f;
		
		/// <summary>
		/// Both the Unlock and Invite buttons use this handler, so each opens the Facebook invite.
		/// </summary>
		private bool OnButtonUnlockClick(IXUIObject uiObject)
		{
			PluginToolWrapper.singleton.ShowFaceBookInvite();
			return true;
		}

		private bool OnButtonAppraiseClick(IXUIObject uiObject)
		{
			PluginToolWrapper.singleton.AppraiseInStore();
			return true;
		}
		
		private bool OnButtonShareClick(IXUIObject uiObject)
		{
			PluginToolWrapper.singleton.ShowSharePlatformList();
			return true;
		}
		private bool OnButtonLikeClick(IXUIObject uiObject)
		{
			PluginToolWrapper.singleton.AppraiseFaceBook();
			return true;
		}
		
		private bool OnButtonGameCenterClick(IXUIObject uiObject)
		{
			GameCenterManager.GetInstance().ShowLeaderboard();
			return true;
		}
		
		private bool OnCheckboxSoundCheck(IXUICheckBox uiCheckbox)
		{
			if (null == uiCheckbox)
			{
				return false;
			}
			AudioManager.singleton.IsMuted = uiCheckbox.bChecked;
			return true;
		}
		
		private bool OnListPlaneSelect(IXUIListItem uiListItem)
		{
			if (null == uiListItem)
			{
				return false;
			}
			
			// Remembered so that OnButtonPlayClick and later refreshes work on the same row.
			m_nIndexSelected = uiListItem.Index;
			uiBehaviour.m_List_PlaneSign.SetSelectedIndex(uiBehaviour.m_List_Planes.GetSelectedIndex());

			// Play is shown only for usable planes, and Unlock only for locked planes whose unlock
			// type is Share; any other locked plane shows neither.
			bool bCanUse = PlaneRole.singleton.IsCanUsePlane((int)uiListItem.id);
			uiBehaviour.m_Button_Play.SetVisible(bCanUse);

			DataPlane dataPlane = DataPlaneManager.Instance.GetDataById((int)uiListItem.id);
			if (!bCanUse && dataPlane != null && dataPlane.Unlocktype == (int)EnumPlaneUnlockType.Share)
			{
				uiBehaviour.m_Button_Unlock.SetVisible(true);
			}
			else
			{
				uiBehaviour.m_Button_Unlock.SetVisible(false);
			}
			return true;
		}

		private void CheckAds()
		{
			// The count lives on UserOptions rather than on this dialog, and every tenth show (10,
			// 20, 30...) tries to show an ad.
			UserOptions.Singleton.ShowCount += 1;

			if (UserOptions.Singleton.ShowCount % 10 == 0)
			{
				// Range(0, 2) yields 0 or 1, so each ad kind is tried first half the time, with
				// the other as fallback. If neither is ready, no ad is shown.
				int r = UnityEngine.Random.Range(0, 2);
				// 随机显示全屏广告或插页广告
				if (0 == r)
				{
					if (PluginToolWrapper.singleton.HasPreloadedInterstitial())
					{
						PluginToolWrapper.singleton.ShowInterstitial();
						Debug.Log("PluginToolWrapper.singleton.ShowInterstitial()");
					}
					else if (PluginToolWrapper.singleton.IsCrossAdPageReady())
					{
						PluginToolWrapper.singleton.ShowCrossAdPage();
						Debug.Log("PluginToolWrapper.singleton.ShowCrossAdPage();");
					}

				}
				else
				{
					if (PluginToolWrapper.singleton.IsCrossAdPageReady())
					{
						PluginToolWrapper.singleton.ShowCrossAdPage();
						Debug.Log("PluginToolWrapper.singleton.ShowCrossAdPage();");
					}
					else if (PluginToolWrapper.singleton.HasPreloadedInterstitial())
					{
						PluginToolWrapper.singleton.ShowInterstitial();
						Debug.Log("PluginToolWrapper.singleton.ShowInterstitial()");
					}
				}
			}

			// Runs on every show, so an interstitial is requested whenever none is loaded, ready
			// for a later tenth show.
			if (!PluginToolWrapper.singleton.HasPreloadedInterstitial())
			{
				PluginToolWrapper.singleton.PreloadInterstitial();
			}
		}

		private int m_nCountForAds = 0;

		/// <summary>
		/// -1 means no row has been picked since this dialog was created, which makes OnRefresh
		/// select from the saved plane id.
		/// </summary>
		private int m_nIndexSelected = -1;

		private Utility.Export.IXLog m_log = Utility.Export.XLog.GetLog<DlgGameOver>();
	}
}
