/*
 * Tests whether the active ability of the player's armor or engine is in its Origin
 * switch-animation state or in any other state. The flag is first computed as "is Origin", then
 * inverted when StateType asks for Transformed.
 */
using UnityEngine;

namespace AbActCondt
{
    public class CheckTrasformEState : AbActCondition
    {
        public enum TypeOfTargetEqupiment { Engine,Armor }
        [Tooltip("需要检测状态的目标装备类型")]
        public TypeOfTargetEqupiment TargetEquip;

        public enum TypeOfState { Origin, Transformed }
        [Tooltip("变形状态")]
        public TypeOfState StateType;

        public override void CheckCondition()
        {
            BasicBEActiveAb m_activeAbThisTime = null;
            // Resetting first means a non-player owner, or a missing active ability, leaves the
            // condition failed.
            IfPassCond = false;
            if (MyPAb.MyPlayerOwner)
            {
                switch (TargetEquip)
                {
                    case TypeOfTargetEqupiment.Armor:
                        m_activeAbThisTime = MyPAb.MyPlayerOwner.ArmorMode.MyActiveAbility;
                        break;

                    case TypeOfTargetEqupiment.Engine:
                        m_activeAbThisTime = MyPAb.MyPlayerOwner.EngineMode.MyActiveAbility;
                        break;
                }
                if (m_activeAbThisTime)
                {
                    // Any switch state other than Origin counts as transformed.
                    IfPassCond = m_activeAbThisTime.SwitchAnimState == BasicBEActiveAb.StateOfSwitchAnim.Origin ? true : false;
                }
                else
                {
                    return;
                }

                switch (StateType)
                {
                    case TypeOfState.Origin:
                        break;

                    case TypeOfState.Transformed:
                        // Example: an ability in Origin gives true here, and with StateType
                        // Transformed it is inverted to false.
                        IfPassCond = !IfPassCond;
                        break;
                }
            }
        }
    }
}
