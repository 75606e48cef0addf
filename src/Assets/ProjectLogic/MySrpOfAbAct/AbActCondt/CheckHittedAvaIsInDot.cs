/*
 * Passes the condition when the avatar the owning action last attacked is an enemy carrying a
 * flame damage-over-time buff; otherwise IfPassCond keeps whatever value it already had.
 */
using UnityEngine;

namespace AbActCondt
{
    public class CheckHittedAvaIsInDot : AbActCondition
    {

        public override void CheckCondition()
        {
            if (MyAbAct.AvaOwnerAtked)
            {
                if (MyAbAct.AvaOwnerAtked.ClassType == BasicAvatar.TypeOfClass.Enemy)
                {
                    Enemy hittedEnemy = MyAbAct.AvaOwnerAtked.GetComponent<Enemy>();
                    if (hittedEnemy.FlameDotBuff)
                    {
                        IfPassCond = true;
                    }
                }
            }
        }
    }
}
