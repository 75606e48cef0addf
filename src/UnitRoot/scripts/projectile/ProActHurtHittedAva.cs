/*
 * Applies damage, force movement and the owner's hit passives in that order. All values are read
 * from RelativePro, so InitProAction must have run first.
 */
using UnityEngine;

namespace Projectile
{
    /// <summary>
    /// 发射物击中角色时对其造成本发射物的当前伤害（有击退的将其击退），并触发持有者的击中被动；不可穿透的子弹随即结束
    /// </summary>
    public class ProActHurtHittedAva : BasicProAction
    {
        [Tooltip("伤害类型")]
        public BasicAvatar.TypeOfDmgOrHeal DmgType = BasicAvatar.TypeOfDmgOrHeal.Normal;

        public override void HitAvatarFunction(BasicAvatar ba, Vector3 hitPos)
        {
            ba.GetHittedJudgement(RelativePro, DmgType, RelativePro.CurProDmg, hitPos);
            RelativePro.ExecuteOnceForceMove(ba);
            RelativePro.TriggerOwnerProHitAvaPAb(ba, hitPos);
            // Non-bullet projectiles are never ended by this action.
            if (!RelativePro.CanThrough && !RelativePro.ThroughPermitByOutside && RelativePro.ProjectileType == BasicProjectile.TypeOfProjectile.Bullet)
            {
                RelativePro.EnterTheEndOfPro(BasicProjectile.TypeOfProEndLife.Naturally);
            }
        }
    }
}
