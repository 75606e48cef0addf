/*
 * Basic enemy attack. When the owner has a separate weapon, the weapon is told when the attack
 * starts and ends. The projectile launch happens only through the animation-called judgement
 * method. End notifies the weapon before the base call, and suspend notifies it after.
 */
using UnityEngine;


namespace EnemyAbility
{
    public class EnemyNormalAtk : BasicEnemyAbility
    {
        [Header("NormalAtk")]
        [Tooltip("发射Pro 行为")]
        public AbActEnemyLaunchPro LaunchProAct;

        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj(abOwner);
        }


        protected override void ExeAbilityFunc()
        {
            base.ExeAbilityFunc();
            // Only bodies with a separate weapon have one to notify; other bodies skip the call.
            if (MyEnemyOwner.BodyStruct == BasicAvatar.StructOfBody.WithIndieWeapon)
            {
                MyEnemyOwner.IndieWeaponObj.OnNormalAtkStart();
            }
        }

        public override void EndAbility()
        {
            if (MyEnemyOwner.BodyStruct == BasicAvatar.StructOfBody.WithIndieWeapon)
            {
                MyEnemyOwner.IndieWeaponObj.OnNormalAtkEnd();
            }
            base.EndAbility();
        }

        public override void SuspendAbility()
        {
            base.SuspendAbility();
            if (MyEnemyOwner.BodyStruct == BasicAvatar.StructOfBody.WithIndieWeapon)
            {
                MyEnemyOwner.IndieWeaponObj.OnNormalAtkEnd();
            }
        }

        /// <summary>
        /// 在技能动画中手动refer的 技能 检测事件
        /// </summary>
        public void OnAtkJudgement()
        {
            LaunchProAct.ReadyToExeAction();
        }
    }
}
