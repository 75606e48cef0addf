/*
 * Dash-and-ram ability. Ability strength raises the launched hit projectile's damage rate, and
 * each level sets both the dash top speed and which melee prefab is launched. Level 1 restores the
 * original speed and prefab. Level 2 raises the speed by the configured rate, and level 3 also
 * switches to the level-3 prefab.
 */
using UnityEngine;

namespace BodyEqAAb
{
    public class AAb_WildRush : BasicBEActiveAb
    {
        [Header("Wild Rusher")]
        [Tooltip("每一点强度提升的撞击伤害比率")]
        public float DmgUpRateByStrength = 0.003f;

        [Tooltip("Lv2时提升的最大冲刺速度")]
        public float MaxDashSpdUpRate = 0.2f;

        protected float HitProDmgExtraRate;

        [Tooltip("")]
        public AbAct_EngineTurningDash DashAct;

        [Tooltip("")]
        public AbActBodyEqLaunchPro LaunchProAct;

        protected GameObject OriMeleePro;

        [Tooltip("")]
        public GameObject Lv3MeleePro;

        protected override void InitOriginProp()
        {
            base.InitOriginProp();

            // Recorded once so that levels 1 and 2 can switch back from the level-3 prefab.
            OriMeleePro = LaunchProAct.TheProPre;

        }

        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            HitProDmgExtraRate = MyPlayerOwner.CurAAbStrength * DmgUpRateByStrength;

            LaunchProAct.UpdateDmgRateByAAb(AbActBodyEqLaunchPro.TypeOfPropRateByAAb.Increase, HitProDmgExtraRate);
        }

        protected override void ChangeAAbFuncByLv1()
        {
            DashAct.RecoverDashMaxSpdToOrigin();
            LaunchProAct.TheProPre = OriMeleePro;
        }

        protected override void ChangeAAbFuncByLv2()
        {
            // The default 0.2 gives a factor of 1.2.
            DashAct.UpdateDashMaxSpdByRate(1+MaxDashSpdUpRate);
            LaunchProAct.TheProPre = OriMeleePro;
        }

        protected override void ChangeAAbFuncByLv3()
        {
            DashAct.UpdateDashMaxSpdByRate(1 + MaxDashSpdUpRate);
            LaunchProAct.TheProPre = Lv3MeleePro;
        }
    }
}
