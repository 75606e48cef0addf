/*
 * NPC that opens the tech upgrade unlock panel on each interaction, after the base dialogue has
 * started.
 */
using UnityEngine;

/// <summary>
/// 科技树管理者 / 开启TechUpgradeUI的NPC
/// </summary>
public class TechgradeNPC : BasicNPC
{
    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();

        TechUpgradeManager.TechUpgradeManagerIns.OpenUnlockPanel();
    }
}
