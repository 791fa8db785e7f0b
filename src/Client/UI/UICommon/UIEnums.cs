namespace Client.UI.UICommon
{
    /// <summary>
    /// Why UIManager.CloseAllDlg is called: the game state that is being left.
    /// </summary>
    public enum EnumCloseDlgTag : uint
    {
        CDT_GAME_STATE_LOGIN_LEAVE = 1,
        CDT_GAME_STATE_GAMEMAINE_LEAVE = 2,
        CDT_GAME_STATE_GAMEOVER_LEAVE = 3,
    }

    /// <summary>
    /// Named dialog layers; a lower layer is drawn in front.
    /// </summary>
    public enum EnumDlgLayer : int
    {
        Toplayer = -10,
    }

    /// <summary>
    /// Dialog groups a dialog can report as its Type.
    /// </summary>
    public enum E_DLG_GROUP : uint
    {
        TYPE_DETAIL = 0x02000000,
    }
}
