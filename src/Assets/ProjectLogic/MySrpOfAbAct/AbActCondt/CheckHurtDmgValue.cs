/*
 * Compares one hit's damage against a fraction of the owner's maximum shield plus maximum
 * structure and sets IfPassCond to true when the damage is at or above (Higher) or at or below
 * (Lower) that threshold. HurtedTarget reads the damage the owner just dealt to an enemy; Owner
 * reads the damage the owner took. A failed comparison or a non-matching trigger leaves the flag
 * unchanged, because only passing sets it.
 */
using UnityEngine;

namespace AbActCondt
{
    public class CheckHurtDmgValue : AbActCondition
    {
        public enum TargetOfCheck { Owner, HurtedTarget}

        [Header("检查受伤害值大小")]
        [Tooltip("")]
        public TargetOfCheck CheckTarget;

        public enum TypeOfCheck { Higher, Lower}
        [Tooltip("比较是大于或小于")]
        public TypeOfCheck CheckType;

        /// <summary>
        /// A fraction, not a percent: with max shield 100, max structure 200 and CompareRate 0.25,
        /// the threshold is (100 + 200) * 0.25 = 75.
        /// </summary>
        [Tooltip("比较的值（总生命值百分比）")]
        public float CompareRate;

        public override void CheckCondition()
        {
            base.CheckCondition();
            switch (CheckTarget)
            {
                case TargetOfCheck.HurtedTarget:
                    // Only applies when the passive ability fires on the owner damaging an avatar
                    // and the main action's attacked avatar is an Enemy, because
                    // FinalHurtVThisTime is read from Enemy.
                    if (MyPAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva
                        && MyPAb.MainAction.AvaOwnerAtked && MyPAb.MainAction.AvaOwnerAtked is Enemy)
                    {
                        float _dmgValue = (MyPAb.MainAction.AvaOwnerAtked as Enemy).FinalHurtVThisTime;
                        // The threshold is always built from the owner's totals, even though the
                        // damage being checked is the one dealt to the target.
                        float _compValue = (MyPAb.MyAvaOwner.MaxShieldValue + MyPAb.MyAvaOwner.MaxStructValue) * CompareRate;

                        switch (CheckType)
                        {
                            case TypeOfCheck.Higher:
                                // Inclusive comparison: damage exactly equal to the threshold
                                // passes both Higher and Lower.
                                if (_dmgValue >= _compValue)
                                {
                                    IfPassCond = true;
                                }
                                break;

                            case TypeOfCheck.Lower:
                                if(_dmgValue <= _compValue)
                                {
                                    IfPassCond = true;
                                }
                                break;
                        }
                    }
                    break;

                case TargetOfCheck.Owner:
                    // For the owner, the damage comes from this condition's action's
                    // DmgValueTaken, and is only checked for hurt or be-hit triggers.
                    if(MyPAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerHurt ||
                        MyPAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnBeHitted)
                    {
                        float _dmgValue = MyAbAct.DmgValueTaken;
                        float _compValue = (MyPAb.MyAvaOwner.MaxShieldValue + MyPAb.MyAvaOwner.MaxStructValue) * CompareRate;

                        switch (CheckType)
                        {
                            case TypeOfCheck.Higher:
                                if (_dmgValue >= _compValue)
                                {
                                    IfPassCond = true;
                                }
                                break;

                            case TypeOfCheck.Lower:
                                if(_dmgValue <= _compValue)
                                {
                                    IfPassCond = true;
                                }
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
