/*
 * Scales a bite launch action's damage with the owner's ability strength and, per ability level,
 * swaps the skeleton's skill animation name and the projectile prefab the bite action launches.
 * Each hook only writes these values; nothing in this class calls the hooks itself.
 */
using UnityEngine;

namespace BodyEqAAb
{
    //【预制体eq】我生从汝，谁汝噬之（巨口，在半径内持续吸取物质并吞食，伤害动态恒定）
    public class AAb_Gluttony : BasicBEActiveAb
    {
        protected float BiteProDmgIncRate;
        [Header("暴食")]
        [Tooltip("咬合伤害随强度提升比率")]
        public float BiteDmgUpRateByPoint = 0.0030f;
        [Tooltip("咬合ACt")]
        public AbActBodyEqLaunchPro BiteAct;
        [Tooltip("Lv1Pro")]
        public GameObject BiteLv1Pre;
        [Tooltip("Lv2Pro")]
        public GameObject BiteLv2Pre;

        //根据自身强度 改变增伤率
        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Linear scale: a strength of 100 at the default 0.0030 gives 0.3, which the next line
            // hands to the bite action as an Increase-type rate.
            BiteProDmgIncRate = MyPlayerOwner.CurAAbStrength * BiteDmgUpRateByPoint;
            //更新咬合的伤害率
            BiteAct.UpdateDmgRateByAAb(AbActBodyEqLaunchPro.TypeOfPropRateByAAb.Increase, BiteProDmgIncRate);
        }

        protected override void ChangeAAbFuncByLv1()
        {
            ReplaceSkillBodyAnimSName("BiteLv1");//改变骨骼的技能动画名字
            BiteAct.TheProPre = BiteLv1Pre;//更换咬合PRO预制体
        }

        protected override void ChangeAAbFuncByLv2()
        {
            ReplaceSkillBodyAnimSName("BiteLv1");
            BiteAct.TheProPre = BiteLv2Pre;//更换咬合PRO预制体
        }

        protected override void ChangeAAbFuncByLv3()
        {
            ReplaceSkillBodyAnimSName("BiteLv3");
            // Level 3 keeps the level 2 prefab and differs from level 2 only in the animation
            // name.
            BiteAct.TheProPre = BiteLv2Pre;//更换咬合PRO预制体
        }
    }
}
