/*
 * Loot box that pays out currency. InitLootBox copies the currency entries from the loot action
 * and enables the trigger; an empty list blocks interaction. Opening plays Disappear instead of
 * OpenBox, and CallBackTheBox runs inside the interaction itself, so the player is released right
 * away. OnBoxOpened, reached through LootBoxAnimEvent, grants each entry with floating text and a
 * sound, then fires OnActInterFunEvent once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurrencyLootBox : RoomLootBox
{
    public delegate void OnActInterFunHandle();
    [Header("货币loot箱子")]
    [Tooltip("合成金属 特效")]
    public GameObject SynMetalEffect;
    [Tooltip("机密数据 特效")]
    public GameObject SecDataEffect;
    [Tooltip("哈蒙德徽章 特效")]
    public GameObject HmdEmblemEffect;
    protected List<RActSpawnLoot.LootCurrencyInfo> CurrencyList = new List<RActSpawnLoot.LootCurrencyInfo>();
    public event OnActInterFunHandle OnActInterFunEvent;

    public override void InitLootBox(RActSpawnLoot lootAct)
    {
        base.InitLootBox(lootAct);
        // Cleared first so a reused box does not keep entries from an earlier init.
        CurrencyList.Clear();
        for (int i = 0; i < LootAction.LootCurrencyList.Count; i++)
        {
            CurrencyList.Add(LootAction.LootCurrencyList[i]);
        }
        MainTrigger.enabled = true;
    }

    public override void OnBeInteracted()
    {
        if (CurrencyList.Count == 0)
        {
            return;
        }
        base.OnBeInteracted();
    }
    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
        MetalMindGameManager.PlayerSc.RemoveInteractObj(this);
        CallBackTheBox();
        MainTrigger.enabled = false;
    }
    protected override void EffectWhenOpenBox()
    {
        if (MainSpAnimator)
        {
            MainSpAnimator.SetBool(DisappearAnimName, true);
        }
    }
    public override void OnBoxOpened()
    {
        base.OnBoxOpened();
        for (int i = 0; i < CurrencyList.Count; i++)
        {
            CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyList[i].CurrencyType, CurrencyList[i].CurrencyNum);
            // Each floating amount lands up to 1 unit left or right and 0.5 to 1 unit above the
            // box, so several entries do not sit on one spot.
            Vector3 ranPos = transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.5f, 1f), 0f);
            BattleInfoShowMng.BIMInstance.SpawnCurrencyChangeInfo(CurrencyList[i].CurrencyType, CurrencyList[i].CurrencyNum, ranPos);
            AudioManager.AudioMngIns.PlayGetCurrencySE(CurrencyList[i].CurrencyType, transform.position);
        }
        if (OnActInterFunEvent != null)
        {
            OnActInterFunEvent();
            // Subscribers are dropped after firing, so each subscription fires at most once.
            OnActInterFunEvent = null;
        }
    }
}
