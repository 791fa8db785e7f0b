using UnityEngine;

namespace Client.UI
{
    /// <summary>
    /// 各种小气泡界面所出现的pivot
    /// </summary>
    public enum EnumTipPivot : int
    {

        /// <summary>
        /// Only the first value is fixed at 0; the rest follow it in order, so inserting a member
        /// shifts them all.
        /// </summary>
        eTipPivot_RightUp = 0,
        eTipPivot_RightDown,
        eTipPivot_LeftUp,
        eTipPivot_LeftDown,
        eTipPivot_Center

    }
    
}

namespace Client.UI.UICommon
{
    /// <summary>
    /// Bit flags that can be combined, so one dialog can be shown in more than one game state.
    /// AllState sets the low 24 bits.
    /// </summary>
    enum EnumDlgType : int
    {
        /// <summary>
        /// 掩码值，用于控制页面是否可以显示于某个状态下的，某个界面可以显示于多个游戏状态下
        /// </summary>
        eDlgType_Login = 1,
        eDlgType_GameMain = 2,
        eDlgType_GameOver = 4,

        // Not bound to a game state: shown and hidden by hand.
        Hide = 0x01000000,

        eDlgType_AllState = 0x00FFFFFF
    }
}
