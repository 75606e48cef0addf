/*
 * Keeps an enemy's flame damage-over-time display and bookkeeping in step with this timed debuff.
 * On start and on each stack increase, it pushes the current layer count to the enemy's HP bar and
 * hands itself to the enemy. Each tick notifies the owning player. On end, it notifies the player,
 * clears the HP bar's dot tips and tells the enemy the dot is over. Every enemy, HP bar and owner
 * access sits behind a Unity null check, so a destroyed object is skipped.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 玩家造成的离子灼烧debuff
/// </summary>
public class DotFromPlayer : DurationBuff
{
    protected override void ExtraFuncOnStartBuff()
    {
        base.ExtraFuncOnStartBuff();

        if (TargetEnemy)
        {
            if (TargetEnemy.MyHPBar)
            {
                TargetEnemy.MyHPBar.UpdateDotLayerTips(CurSuperposTimes);
            }
            TargetEnemy.UpdateMyFlameDotInfo(this);
        }

    }
    protected override void PerHopEffect()
    {
        base.PerHopEffect();
      
        if (MyPlayerOwner)
        {
            MyPlayerOwner.TriggerOnFlameDotPerHop(TargetEnemy);
        }
    }
    protected override void ExtraFuncOnSuperpos()
    {
        base.ExtraFuncOnSuperpos();
        if (TargetEnemy)
        {
            if (TargetEnemy.MyHPBar)
            {
                TargetEnemy.MyHPBar.UpdateDotLayerTips(CurSuperposTimes);
            }
            TargetEnemy.UpdateMyFlameDotInfo(this);
        }
    }
    public override void EndTheBuffWork(TypeOfEnding endingType)
    {
        base.EndTheBuffWork(endingType);
        if (MyPlayerOwner)
        {
            MyPlayerOwner.TriggerOnFlameDotEnd(TargetEnemy);
        }
        if (TargetEnemy)
        {
            if (TargetEnemy.MyHPBar)
            {
                TargetEnemy.MyHPBar.RemoveAllDotTip();
               
            }
            TargetEnemy.OnMyFlameDotEnd();
        }
    }
}
