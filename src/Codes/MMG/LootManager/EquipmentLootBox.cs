/*
 * Loot box holding equipment IDs copied from the loot action: an empty list blocks interaction,
 * opening passes the IDs and this box to LootManager's equipment list UI, and despawning clears
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EquipmentLootBox : RoomLootBox
{

    [Header("装备loot箱子")]
    protected List<int> EIDList = new List<int>();

    public override void InitLootBox(RActSpawnLoot lootAct)
    {
        base.InitLootBox(lootAct);
        EIDList.Clear();
        for (int i = 0; i < LootAction.LootEquipmentIDList.Count; i++)
        {
            EIDList.Add(LootAction.LootEquipmentIDList[i]);
        }
    }

    public override void OnBeInteracted()
    {
        if (EIDList.Count == 0)
        {
            return;
        }
        base.OnBeInteracted();
    }

    public override void OnBoxOpened()
    {
        base.OnBoxOpened();
        LootManager.LootMngIns.OpenELootListUI(EIDList, this);
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        EIDList.Clear();
    }
}
