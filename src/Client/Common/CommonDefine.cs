using UnityEngine;

namespace Client.Common
{
    /// <summary>
    /// The game states GameStateManager registers; EGS_INITIAL is the state before the first switch.
    /// </summary>
    public enum EnumGameState
    {
        EGS_INITIAL,
        EGS_LOGIN,
        EGS_GAMEMAIN,
        EGS_GAMEOVER
    }

    /// <summary>
    /// How a locked plane is unlocked, the Unlocktype column of the plane table.
    /// </summary>
    public enum EnumPlaneUnlockType
    {
        Kill = 0,
        Share = 1
    }

    /// <summary>
    /// A hit handed to a plane state: how far the shot came and where it pushes.
    /// </summary>
    public class ParamShot
    {
        public float Distance { get; set; }
        public Vector2 Direction { get; set; }
    }
}
