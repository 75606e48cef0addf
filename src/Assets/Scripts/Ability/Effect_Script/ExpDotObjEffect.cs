/*
 * Turns an enemy's remaining flame DoT into one burst of damage plus a random knockback.
 * ReadyForDotExplosion snapshots the DoT value and removes the buff. NoneParaFun01 later deals the
 * damage and raises AfterExplosionEvent. Detaching raises the event without damage, and despawning
 * clears the subscribers.
 */
using System;
using UnityEngine;

/// <summary>
/// 引爆Dot层数的特效，会附带击退效果
/// </summary>
public class ExpDotObjEffect : EffectAnimObj
{
    [Header("引爆燃烧状态敌人的特效")]
    protected Enemy TargetEnemy;
    protected int DmgValue;
    protected AbActExplodeDotObj TheAct;

    protected Vector3 HitBackVec;
    protected float HitBackV = 8f;
    protected float HitBackT = 0.3f;

    /// <summary>
    /// 爆炸（表现上）造成后触发的事件
    /// </summary>
    public event AfterrExplosionHandle AfterExplosionEvent;
    public delegate void AfterrExplosionHandle();

    public override void OnDespawned()
    {
        base.OnDespawned();
        AfterExplosionEvent = null;
    }

    //创建分歧时分离效果的父对象，使其独立进行，避免影响其他情况
    public override void DetachFromTargetAva()
    {
        if (AfterExplosionEvent != null)
        {
            AfterExplosionEvent();
        }      
        base.DetachFromTargetAva();
    }

    public virtual void ReadyForDotExplosion(Enemy targetE, AbActExplodeDotObj act)
    {
        TargetEnemy = targetE;
        TheAct = act;
        // The value must be read before the buff is removed on the next line, e.g. a RemainValue
        // of 12.6 becomes 13 damage.
        DmgValue = Mathf.RoundToInt(TargetEnemy.FlameDotBuff.RemainValue);
        // Removing the buff at preparation stops further ticks before the visible explosion lands.
        TargetEnemy.RemoveBuffByIns(TargetEnemy.FlameDotBuff, Buff.TypeOfEnding.BeSuspended);
    }

    protected virtual void DealDmgByDotLayers()
    {
        // The Unity null check skips both damage and knockback if the enemy object has been
        // destroyed meanwhile.
        if (TargetEnemy)
        {
            //伤害
            TargetEnemy.GetHittedJudgement<Player>(TheAct.MyPlayer, BasicAvatar.TypeOfDmgOrHeal.Normal, DmgValue, TargetEnemy.transform.position);
            //击退
            HitBackVec = new Vector3(UnityEngine.Random.insideUnitCircle.x, UnityEngine.Random.insideUnitCircle.y, 0);
            // The push uses speed 8 for 0.3 seconds with a Lv2 behaviour limit, credited to the
            // player.
            TargetEnemy.StartHitBackForceMove<Player>(TheAct.MyPlayer, HitBackVec, HitBackV, HitBackT, BehavLimitDebuff.TypeOfBehavLimit.Lv2);
        }
    }

    public override void NoneParaFun01()
    {
        DealDmgByDotLayers();
        if (AfterExplosionEvent != null)
        {
            AfterExplosionEvent();
        }
    }
}
