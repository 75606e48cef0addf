/*
 * Stands in for the normal enemy HUD bar when the enemy is a boss. It registers with the boss like
 * any enemy bar but draws nothing itself, and forwards every shield, structure and hit-down update
 * to the shared BossIndieHPBar taken from BattleInfoShowMng.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Boss状态条类型，新的架构上由BossInfoUI负责主UI部分管理，该脚本负责与通用HUD匹配
/// </summary>
public class BossStateBar : EnemyHPBar
{
    /// <summary>
    /// 初始化条，此处读取相关教的引用，后续逻辑仍交由BossIndieUI部分进行处理
    /// </summary>
    /// <param name="e"></param>
    public override void InitEnemyHPBar(Enemy e)
    {
        // The base call binds the enemy and calls InitAllBar, which is empty here, so this
        // object's own images stay untouched.
        base.InitEnemyHPBar(e);
        // The cast result is dereferenced on the next line, so e has to be a BasicBoss.
        MyBoss = RelativeEnemy as BasicBoss;
        MyBoss.MyBossHPBar = this;
        MyIndieBar = BattleInfoShowMng.BIMInstance.TheBossIndieHPBar;
    }
    /// <summary>
    /// 如果启用Boss状态条，屏蔽常规状态条
    /// </summary>
    protected override void InitAllBar()
    {
    }
    #region 底层逻辑管理，借用同一底层但是相关UI由不同UI脚本负责
    [Header("Boss状态条相关")]
    /// <summary>
    /// 我的Boss，提供统一底层逻辑控制接口
    /// </summary>
    protected BasicBoss MyBoss;
    /// <summary>
    /// 真正负责无中间层的数值传递，相当于UI与Boss主脚本间的桥梁
    /// </summary>
    protected BossIndieHPBar MyIndieBar;
    /// <summary>
    /// These forwards need MyIndieBar, which is set only by InitEnemyHPBar.
    /// </summary>
    public override void UpdateShieldBar(float targetRate)
    {
        MyIndieBar.UpdateShieldBar(targetRate);
    }
    public override void UpdateStructBar(float targetRate)
    {
        MyIndieBar.UpdateStructBar(targetRate);
    }
    /// <summary>
    /// 仅Boss状态条存在击倒条形式
    /// </summary>
    /// <param name="targetRate"></param>
    public void UpdateHitDownBar(float targetRate)
    {
        MyIndieBar.UpdateHiDownBar(targetRate);
    }
    #endregion
}
