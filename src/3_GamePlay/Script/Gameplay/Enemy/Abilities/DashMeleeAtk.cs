/*
 * Enemy ability that dashes and launches an attack projectile. Both actions are initialised
 * against this ability when it is assigned to an owner. Executing readies the dash, and ending or
 * suspending stops the dash before the base call. Execution does not start the projectile launch
 * here; SpawnAtkPro does, and it also attaches an optional effect.
 */
using UnityEngine;

namespace EnemyAbility
{
    public class DashMeleeAtk : BasicEnemyAbility
    {
        [Header("DashMelee")]

        [Tooltip("附着于enemy身上的特效(若有)")]
        public GameObject AttachedEffectPre;

        [Tooltip("dash Action")]
        public AbActDashOnce DashAbAction;

        [Tooltip("释放发射物Action")]
        public AbActEnemyLaunchPro LaunchProAct;

        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj(abOwner);
            DashAbAction.TotalInitAbAction(this);
            LaunchProAct.TotalInitAbAction(this);
        }

        protected override void ExeAbilityFunc()
        {
            base.ExeAbilityFunc();
            DashAbAction.ReadyToExeAction();
        }

        public override void EndAbility()
        {
            DashAbAction.FailureAction();
            base.EndAbility();
        }

        public override void SuspendAbility()
        {
            DashAbAction.SuspendAction();
            base.SuspendAbility();
        }

        public void SpawnAtkPro()
        {
            LaunchProAct.ReadyToExeAction();
            if (AttachedEffectPre)
            {
                var tempAdd = MyEnemyOwner.SpawnEffectAtSpecificPos(AttachedEffectPre, transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner);
                // Parented to this ability so the effect follows it.
                tempAdd.transform.parent = transform;
            }
        }

    }
}
