/*
 * Runs the main play state. On entry it makes the in-game dialogs visible and spawns the player's
 * plane. Each frame it ticks the item, star, plane and player managers in that order. On leave it
 * deletes every managed plane, item and star, then closes the dialogs tagged for this state's
 * exit.
 */
using Client.GameMain;
using Client.Item;
using Client.Plane;
using Client.UI;
using Client.UI.UICommon;
using Common;

namespace Client.GameMain
{
	/// <summary>
	/// GameStateGameMain
	/// </summary>
	class GameStateGameMain : GameStateBase
	{
		public override void OnEnter()
		{
			XLog.Log.Debug("GameStateGameMain:OnEnter_Start");
			base.OnEnter();
			// Until the user options report a setting, the guide dialog is shown in place of
			// battle info, and PlaneManager stops updating enemies.
			if (!norleTia.UserOptions.Singleton.HasSet)
			{
				DlgBase<DlgGuide, DlgGuideBehaviour>.singleton.SetVisible(true);
				PlaneManager.singleton.bUpdateEnemy = false;
			}
			else
				DlgBase<DlgBattleInfo, DlgBattleInfoBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgControl, DlgControlBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgJoyStick, DlgJoyStickBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgBackGround, DlgBackGroundBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgAnchor, DlgAnchorBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgItemInfo, DlgItemInfoBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgSign, DlgSignBehaviour>.singleton.SetVisible(true);
			DlgBase<DlgKillShow, DlgKillShowBehaviour>.singleton.SetVisible(true);

			// Spawns the player's plane from the plane id kept in the user options.
			PlaneRole.singleton.Born(norleTia.UserOptions.Singleton.PlaneId);

			XLog.Log.Debug("GameStateGameMain:OnEnter_End");
		}
		public override void OnLeave()
		{
			base.OnLeave();
			PlaneManager.singleton.DeleteAll();
			ItemManager.singleton.DeleteAll();
			Star.StarManager.singleton.DeleteAll();
			UIManager.singleton.CloseAllDlg((uint)EnumCloseDlgTag.CDT_GAME_STATE_GAMEMAINE_LEAVE);
		}
		public override void Update()
		{
			base.Update();
			ItemManager.singleton.Update();
			Star.StarManager.singleton.Update();
			PlaneManager.singleton.Update();
			PlaneRole.singleton.Update();
		}
	}
}
