/*
 * Talent box whose install step only defers to the base install.
 */
using UnityEngine;

public class SDTalentBoxUI : BasicTalentPAbBoxUI
{
    #region 实现接口
    public override void InstallMyPAbToPlayer()
    {
        base.InstallMyPAbToPlayer();
    }
    #endregion
}
