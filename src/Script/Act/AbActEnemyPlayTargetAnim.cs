/*
 * Makes an enemy play body and independent-weapon animation states at given progress values, and
 * sets animator bool parameters. Each step is skipped when its name is empty, and the action can
 * run only when the owner is an enemy.
 */
using UnityEngine;

// 播放目标动画的状态名
public class AbActEnemyPlayTargetAnim : BasicAbAction
{
    // ------------部分 

    // 目标状态动画
    [Header("Enemy播放目标状态的动画")]
    [Tooltip("enemy身体 目标动画状态名")]
    public string BodyTargetStateName;
    [Tooltip("enemy身体 播放进程值")]
    public float TargetProcess_Body;
    [Tooltip("enemy武器 目标动画状态名")]
    public string IndieWTargetStateName;
    [Tooltip("enemy武器 播放进程值")]
    public float TargetProcess_IndieW;

    // 一些额外需要指定的bool动画切换条件 
    [Header("一些需要额外指定的bool动画条件")]
    [Tooltip("身体 bool动画条件名")]
    public string BodyAnimBoolName;
    [Tooltip("")]
    public bool BodyAnimTargetBool;
    [Tooltip("武器 bool动画条件名")]
    public string IndieAnimBoolName;
    [Tooltip("")]
    public bool IWAnimTargetBool;


    // method ----------- 部分

    protected override bool CheckSpecificExtraCond()
    {
        bool ifPass = true;

        // 必须是enemy
        if (!MyEnemy)
        {
            ifPass = false;
        }

        return ifPass;
    }

    protected override void ExecuteAction()
    {
        // Only an empty string skips a step. A null name is not equal to string.Empty and is still
        // passed on.
        if (BodyTargetStateName != string.Empty)
        {
            MyEnemy.PlayBodyTargetAnimState(BodyTargetStateName, TargetProcess_Body);
        }

        if (IndieWTargetStateName != string.Empty)
        {
            MyEnemy.PlayIndieWeaponTargetAnimState(IndieWTargetStateName, TargetProcess_IndieW);
        }

        if (BodyAnimBoolName != string.Empty)
        {
            MyEnemy.SetTargetAnimBool(BodyAnimBoolName, BodyAnimTargetBool);
        }

        if (IndieAnimBoolName != string.Empty)
        {
            MyEnemy.SetWeaponTargetAnimBool(IndieAnimBoolName, IWAnimTargetBool);
        }
    }
}
