/*
 * Takes a target enemy and a damage type and value from an AbActSpawnEffectToDmg in ReadyForDmg,
 * then applies that damage when NoneParaFun01 runs and raises AfterDealDmgEvent. Detaching raises
 * the same event without dealing damage. Despawning drops all subscribers.
 */
using UnityEngine;

/// <summary>
/// 伤害敌人的效果，单方向持续攻击，且可以创建分歧
/// </summary>
public class DmgEnemyEffect : EffectAnimObj
{
    protected BasicAvatar.TypeOfDmgOrHeal DmgType;
    protected int DmgValue;
    protected Enemy TargetEnemy;
    protected AbActSpawnEffectToDmg TheAct;
    //伤害的击退方向
    protected Vector3 HitBackVec;

    /// <summary>
    /// 造成伤害（表现上）后触发的事件
    /// </summary>
    public event AfterDealDmgHandle AfterDealDmgEvent;
    public delegate void AfterDealDmgHandle();

    public override void OnDespawned()
    {
        base.OnDespawned();
        // The pooled instance is reused, so stale handlers would otherwise fire on its next use.
        AfterDealDmgEvent = null;
    }

    //创建分歧时分离效果的父对象，使其独立进行，避免影响其他情况
    public override void DetachFromTargetAva()
    {
        // Subscribers still get notified on detach, so anything waiting on this effect carries on
        // even though no damage is applied here.
        if (AfterDealDmgEvent != null)
        {
            AfterDealDmgEvent();
        }      
        base.DetachFromTargetAva();
    }

    public void ReadyForDmg(Enemy targetE, AbActSpawnEffectToDmg act)
    {
        TargetEnemy = targetE;
        TheAct = act;
        DmgType = act.DmgType;
        // FinalDmgV is read once here, so later changes to the action do not alter this hit.
        DmgValue = act.FinalDmgV;
    }

    /// <summary>
    /// 伤害敌人模块
    /// </summary>
    protected void DealDmgAtAnimPoint()
    {
        TargetEnemy.GetHittedJudgement<Player>(TheAct.MyPlayer, DmgType, DmgValue, TargetEnemy.transform.position);
    }

    /// <summary>
    /// 效果命中时触发
    /// </summary>
    public override void NoneParaFun01()
    {
        DealDmgAtAnimPoint();
        if (AfterDealDmgEvent != null)
        {
            AfterDealDmgEvent();
        }
    }
}
