/*
 * Loot box holding IDs copied from LootPAbIDList: an empty list blocks interaction, opening shows
 * them in LootManager's list UI with this box, and despawning clears the list and the info box in
 * MachineLabUI's TalentPoolManager.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PAbLootBox : RoomLootBox
{
    [Header("被动loot箱子")]
    protected List<int> PAbIDList = new List<int>();

    public override void InitLootBox(RActSpawnLoot lootAct)
    {
        base.InitLootBox(lootAct);
        PAbIDList.Clear();
        for (int i = 0; i < LootAction.LootPAbIDList.Count; i++)
        {
            PAbIDList.Add(LootAction.LootPAbIDList[i]);
        }
    }

    public override void OnBeInteracted()
    {
        if (PAbIDList.Count == 0)
        {
            return;
        }
        base.OnBeInteracted();
    }
    public override void OnBoxOpened()
    {
        base.OnBoxOpened();
        LootManager.LootMngIns.OpenPAbLootListUI(PAbIDList, this);
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        PAbIDList.Clear();
        MachineLabUI.Instance.TalentPoolManager.PAbInfoBox.ClearAllBoxInfo();
    }
}
