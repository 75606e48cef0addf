/*
 * Hurts the owner with DmgType and DmgValue through Hurt, with the owner as the source, but only
 * when CheckIfCauseDeathByAHurt reports that the hurt would not kill it.
 */
using UnityEngine;

public class AbActHurtSelfAvatar : BasicAbAction
{
    [Tooltip("")]
    public BasicAvatar.TypeOfDmgOrHeal DmgType;
    [Tooltip("")]
    public int DmgValue = 1;

    protected override bool CheckSpecificExtraCond()
    {
        bool flag = false;
        if (MyAvaOwner && !MyAvaOwner.CheckIfCauseDeathByAHurt(DmgType, DmgValue))
        {
            flag = true;
        }
        return flag;
    }

    protected override void ExecuteAction()
    {
        MyAvaOwner.Hurt(MyAvaOwner, DmgType, DmgValue, MyAvaOwner.transform.position, true);
    }



}
