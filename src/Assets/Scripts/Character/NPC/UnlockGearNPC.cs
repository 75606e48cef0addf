/*
 * NPC whose extra action opens the gear unlock panel.
 */
using UnityEngine;

/// <summary>
/// 解锁装备NPC
/// </summary>
public class UnlockGearNPC : BasicNPC
{
    public void ShowUnlockPanel()
    {
        LootManager.LootMngIns.LootInfoMng.EUnlockPanel.OpenUnlockPanel();
    }
}
