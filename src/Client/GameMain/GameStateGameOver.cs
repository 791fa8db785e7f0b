/*
 * Game-over state: shows the game-over dialog, stops the warning sound and sets the main camera's
 * orthographic size to 1. Leaving closes the dialogs tagged for this exit.
 */
namespace Client.GameMain
{
	using Client.UI;
	using Client.UI.UICommon;
    using norleTia.Audio;

    /// <summary>
    /// GameStateGameOver
    /// </summary>
    class GameStateGameOver : GameStateBase
	{
		public override void OnEnter()
		{
			base.OnEnter();
			DlgBase<DlgGameOver, DlgGameOverBehaviour>.singleton.SetVisible(true);


			AudioManager.singleton.StopWarn();
			CameraManager.singleton.SetSize(1);
		}
		public override void OnLeave()
		{
			base.OnLeave();
			UIManager.singleton.CloseAllDlg((uint)EnumCloseDlgTag.CDT_GAME_STATE_GAMEOVER_LEAVE);
		}
	}
}
