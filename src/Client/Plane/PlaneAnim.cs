/*
 * Declares the plane animation types and an internal state enum whose four members line up in the
 * same order.
 */
using UnityEngine;

namespace Client.Plane
{
    /// <summary>
    /// 不同飞机的动画类型是通用的
    /// </summary>
    public enum EnumAnimType
    {
        eAnimType_Run,
        eAnimType_BeAttacked,
        eAnimType_Dead,
        eAnimType_Attack
    }

    enum EnumState
    {
        eState_Run,
        eState_BeAttack,
        eState_Dead,
        eState_Attack
    }

}
