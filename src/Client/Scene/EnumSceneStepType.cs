/*
 * Lists the scene step kinds, with Undefined as the zero default.
 */
using UnityEngine;

using Common;

namespace Client.Scene
{
    enum EnumSceneStepType
    {
        eSceneStepType_Undefined,
        eSceneStepType_EnemyBorn,
        eSceneStepType_GameOver
    }
}
