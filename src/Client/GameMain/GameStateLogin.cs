/*
 * Login state: shows the first-time login dialog, or the second login dialog once user options are
 * set. It starts the configured background music and loads the dialogs the main state later makes
 * visible. Leaving closes the dialogs tagged for the login exit.
 */
namespace Client.GameMain
{
	using Client.UI;
	using Client.UI.UICommon;
	using Common;
	using Config;
	using norleTia.Audio;
	using UnityAssetEx;

	/// <summary>
	/// GameStateLogin
	/// </summary>
	class GameStateLogin : GameStateBase
	{
		public override void OnEnter()
		{
			base.OnEnter();
			if (!norleTia.UserOptions.Singleton.HasSet)
			{
				DlgBase<DlgLogin, DlgLoginBehaviour>.singleton.SetVisible(true);
			}
			else
			{
				DlgBase<DlgLoginSecond, DlgLoginSecondBehaviour>.singleton.SetVisible(true);
			}
			//播放背景音乐
			AudioManager.singleton.PlayMusic(ConfigManager.singleton.MyConfigData.Music_BGM);
			// These are the dialogs GameStateGameMain.OnEnter later shows; here they are only
			// loaded, not made visible.
			DlgBase<DlgControl, DlgControlBehaviour>.singleton.Load();
			DlgBase<DlgJoyStick, DlgJoyStickBehaviour>.singleton.Load();
			DlgBase<DlgBackGround, DlgBackGroundBehaviour>.singleton.Load();
			DlgBase<DlgAnchor, DlgAnchorBehaviour>.singleton.Load();
			DlgBase<DlgItemInfo, DlgItemInfoBehaviour>.singleton.Load();
			DlgBase<DlgBattleInfo, DlgBattleInfoBehaviour>.singleton.Load();
			DlgBase<DlgSign, DlgSignBehaviour>.singleton.Load();
			DlgBase<DlgKillShow, DlgKillShowBehaviour>.singleton.Load();
			DlgBase<DlgGuide, DlgGuideBehaviour>.singleton.Load();
		}
		public override void OnLeave()
		{
			base.OnLeave();
			UIManager.singleton.CloseAllDlg((uint)EnumCloseDlgTag.CDT_GAME_STATE_LOGIN_LEAVE);
		}
	}
}
