/*
 * Declares effect enums: kill display kinds, trace path shapes and whether a trace fixes its time
 * or speed, bind points, and effect instance kinds.
 */
using UnityEngine;

namespace Effect
{
    /// <summary>
    /// 表现类型
    /// </summary>
    public enum EKillShowType : int
    {
        /// <summary>
        /// Values are set explicitly from 9, so casting an int maps only 9 through 15 to named
        /// members.
        /// </summary>
        eKillShowType_KillCrown = 9,   //杀戮皇冠
        eKillShowType_RevengeKill = 10,//复仇
        eKillShowType_DoubleKill = 11,
        eKillShowType_TripleKill = 12,
        eKillShowType_QuadraKill = 13,
        eKillShowType_PentaKill = 14,
        eKillShowType_6KillStreak = 15,
    }  

/// <summary>
/// TraceEffect:
/// 跟踪的关键参数干预
/// </summary>
public enum TraceType
{
    Line = 0,
    Bezier = 1,
    Gravity = 2,
}

public enum TraceMoveType
{
    FixMoveTime = 0,
    FixMoveSpeed = 1,
}
    
}

namespace Effect
{
    /// <summary>
    /// 绑定类型
    /// </summary>
    public enum EffectInstanceBindType
    {
        Body,
        Head,
        Foot,
        LeftHand,
        RightHand,
        Pos,
        LeftWeapon,
        RightWeapon,
        OtherWeapon
    }

    /// <summary>
    /// 特效实例类型(为多态创建服务）
    /// </summary>
    public enum EffectInstanceType
    {
        /// <summary>
        /// Implicit values run 0 to 7 in this order, so reordering changes any stored or cast
        /// number.
        /// </summary>
        UIStand,
        UITrace,
        Stand,
        Follow,
        Trace,
        SpaceLink,
        BindToCamera,
        FollowTarget
    }
}
