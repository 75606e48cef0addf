/*
 * Base loot box tied to a room and a RActSpawnLoot action. Interaction is off from spawn until
 * OnAppearEnd, called by the animation relay, turns it on when CanInteractAfterAppear is set.
 * ActualInteractFunc plays the open animation, locks player actions, can make the player
 * invincible and immune to forced movement, and hides the map. CallBackTheBox reverses each of
 * these, removes the loot icon and plays Disappear. OnRecycled and DespawnBoxByEffect return the
 * box to LootManager, and the lock helpers drive an optional lock effect.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RoomLootBox : InteractiveObj
{
    [Header("Loot箱")]
    [Tooltip("Loot箱类别")]
    public LootManager.ClassOfLoot LootBoxClass;
    [HideInInspector]
    public RActSpawnLoot LootAction;
    protected Buff InviBuff;
    protected Buff IgnoreFMBuff;
    [Tooltip("")]
    public GameObject RecycleTransportEffect;
    [Tooltip("全息锁特效 pre")]
    public GameObject LockEffectPre;
    [Tooltip("全息锁特效的位置")]
    public Transform LockEffectPos;
    protected EffectAnimObj MyLockEffect;
    [Tooltip("出现动画完成后是否可交互")]
    public bool CanInteractAfterAppear = true;
    [Tooltip("交互过程是否无敌")]
    public bool IfPlayerInvincibleDuringOpen = true;
    protected string OpenBoxAnimName = "OpenBox";
    protected string DisappearAnimName = "Disappear";

    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Interaction stays off until OnAppearEnd turns it back on.
        ToggleActionPermit(false);
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // The animator bools and CanInteractAfterAppear are reset so a reused box starts closed.
        if (MainSpAnimator)
        {
            MainSpAnimator.SetBool(OpenBoxAnimName, false);
            MainSpAnimator.SetBool(DisappearAnimName, false);
        }
        ToggleActionPermit(false);
        CanInteractAfterAppear = true;
    }

    public virtual void InitLootBox(RActSpawnLoot lootAct)
    {
        ToggleActionPermit(false);
        LootAction = lootAct;
        // The class comes from the action's final loot class and replaces the inspector value.
        LootBoxClass = LootAction.FinalLootClass;
        AssignRelativeRoom(lootAct.RelativeRoom);
    }

    public override void OnBeInteracted()
    {
        // A box not yet given a loot action ignores interaction.
        if (LootAction == null) return;
        base.OnBeInteracted();
    }

    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
        // Interaction is turned off at once so the box cannot be opened twice.
        ToggleActionPermit(false);
        EffectWhenOpenBox();
        // Player actions are locked with this GameObject as the key; CallBackTheBox unlocks with
        // the same key.
        TogglePlayerActPermitAtBegin(false);
        if (IfPlayerInvincibleDuringOpen)
        {
            // The buffs are kept so CallBackTheBox can remove exactly these instances.
            InviBuff = RelativePlayer.MakeMeInvincible();
            IgnoreFMBuff = RelativePlayer.MakeMeIgnoreForeceMove();
        }
        // The map closes with this GameObject as the key; CallBackTheBox restores permission with
        // the same key.
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);
    }
    protected virtual void EffectWhenOpenBox()
    {
        if (MainSpAnimator)
        {
            MainSpAnimator.SetBool(OpenBoxAnimName, true);
        }
    }
    protected void TogglePlayerActPermitAtBegin(bool toggle)
    {
        RelativePlayer.TogglePlayerActionPermit(toggle, gameObject);
    }

    public virtual void CallBackTheBox()
    {
        TogglePlayerActPermitAtBegin(true);
        ToggleActionPermit(false);
        // In an UnderRoom the icon is removed from the room its URPortal links to; otherwise it is
        // removed from the player's current room.
        if (RelativePlayer.RelativeDungRoom.RoomClass == DungeonRoom.ClassOfRoom.UnderRoom)
        {
            LittleMapManager.ChangeMapIcon(RelativePlayer.RelativeDungRoom.URPortal.LinkedRoom, LittleMapManager.RoomIconType.LootBox, LittleMapManager.ActionType.Remove);
        }
        else
        {
            LittleMapManager.ChangeMapIcon(RelativePlayer.RelativeDungRoom, LittleMapManager.RoomIconType.LootBox, LittleMapManager.ActionType.Remove);
        }
        MainSpAnimator.SetBool(DisappearAnimName, true);
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
        ToggleOutLine(false);
        // Each buff is removed only if one was granted and then cleared, so a second call leaves
        // the player's buffs alone.
        if (InviBuff)
        {
            RelativePlayer.RemoveBuffByIns(InviBuff, Buff.TypeOfEnding.NaturalEnding);
            InviBuff = null;
        }
        if (IgnoreFMBuff)
        {
            RelativePlayer.RemoveBuffByIns(IgnoreFMBuff, Buff.TypeOfEnding.NaturalEnding);
            IgnoreFMBuff = null;
        }
    }
    public void OnAppearEnd()
    {
        if (CanInteractAfterAppear)
        {
            ToggleActionPermit(true);
        }
    }
    public void OnExactlyOpened()
    {

    }
    public virtual void OnBoxOpened()
    {
        // Subclasses call this first so the player stops targeting the box before the payout or
        // loot UI.
        RelativePlayer.RemoveInteractObj(this);
    }

    public virtual void OnRecycled()
    {
        // Returns the box to LootManager, hides the outline and makes any lock effect disappear.
        LootManager.LootMngIns.RecycleLootBox(this);
        ToggleOutLine(false);
        RemoveLockEffect();
    }
    public void DespawnBoxByEffect()
    {
        if (RecycleTransportEffect)
        {
            // The transport effect comes from the room's effect pool and is placed at the box
            // before it is recycled.
            Transform go = RelativeDungRoom.EffectPool.Spawn(RecycleTransportEffect);
            go.position = transform.position;
        }
        LootManager.LootMngIns.RecycleLootBox(this);
    }

    public void SpawnMyLockEffect()
    {
        // Skipped when the prefab or the position is missing; otherwise the effect is drawn over
        // the box.
        if (LockEffectPre == null || LockEffectPos == null)
        {
            return;
        }
        MyLockEffect = RelativeDungRoom.EffectPool.Spawn(LockEffectPre).GetComponent<EffectAnimObj>();
        MyLockEffect.transform.position = LockEffectPos.position;
        MyLockEffect.SyncRenderSortWithAnObj(this, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
    }

    /// <summary>
    /// This and the helpers below do nothing until SpawnMyLockEffect has run.
    /// </summary>
    public void SetLockEffectUnlocking(bool toggle)
    {
        if (MyLockEffect == null) return;
        MyLockEffect.MyAnimator.SetBool("Unlocking", toggle);
    }

    public void SetLockEffectUnlocked()
    {
        if (MyLockEffect == null) return;
        MyLockEffect.MyAnimator.SetBool("Unlocked", true);
    }

    public void RemoveLockEffect()
    {
        if (MyLockEffect == null) return;
        MyLockEffect.DisappearSelf();
    }
}
