/*
 * NPC of the ER102 underground room whose machine runs an overload sequence. EnterOverloadAnim
 * locks the player and starts the facility. The facility's WhenExplode calls
 * CheckIfSpawnEquipment, which rolls for equipment loot and picks the dialogue start node.
 * TalkAfterOverload later reopens the dialogue and releases the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ER102房间的菜鸟许程师
/// </summary>
public class NPCRookieEngineer : BasicNPC {
    [Tooltip("装备生成位置")]
    public Transform EquipmentPos;
    public ER102Facility MyFacility;
    
    [Tooltip("电流特效")]
    public GameObject CurrentEffectPre;
    
    [Tooltip("管道位置")]
    public Transform PipeTrans;
    [Tooltip("烟尘特效")]
    public GameObject SmokeEffectPre;

    [HeaderAttribute("NPCRookieEngineer")]
    [Tooltip("成功几率")]
    public float SuccessChance = 0.5f;

    /// <summary>
    /// The talking animation no longer starts on its own, and the NPC does not face the player
    /// until TowardPlayerAndTalk turns facing back on.
    /// </summary>
    public override void InitTheNPC() {
        base.InitTheNPC();
        IfAutoEnterTalkAnim = false;
        AlwaysFaceToPlayer = false;
    }

    public void TowardPlayerAndTalk() {
        AlwaysFaceToPlayer = true;
        EnterTalkingAnim();
    }

    public void EnterOverloadAnim() {
        IfAutoEnterTalkAnim = false;
        AlwaysFaceToPlayer = false;
        // The player stays locked until TalkAfterOverload releases them one second after it
        // starts.
        FlipNPCBody(1);
        MyPlayer.TogglePlayerActionPermit(false,this.gameObject);
        MyAnimator.SetBool("Work", true);
        MyFacility.EnterWorkAnim();
        //此时同步地图被通关的图标
        LittleMapManager.ChangeMapIcon(RelativeDungRoom.URPortal.LinkedRoom, LittleMapManager.RoomIconType.UnderRoom_Complete,
            LittleMapManager.ActionType.Add);
    }

    public void SpawnCurrentEffect() {
        Transform tempTrans = EffectPool.Spawn(CurrentEffectPre);
        tempTrans.position = PipeTrans.position;
    }

    public void CheckIfSpawnEquipment() {
        Transform tempTrans = EffectPool.Spawn(SmokeEffectPre);
        tempTrans.position = EquipmentPos.position;
        //按成功几率 生成武器 或失败
        float tempChance = Random.Range(0f, 1f);
        // Only a roll strictly below SuccessChance spawns loot; with 0.5, a roll of 0.49 succeeds
        // and 0.5 fails.
        if(tempChance < SuccessChance) {
            // The room needs at least one loot action here, and GiveCurrencyReward also needs a
            // second one at index 1.
            RelativeDungRoom.RoomLootActList[0].DecideTheLoot();
            RelativeDungRoom.RoomLootActList[0].SpawnDecidedLoot();
            MyDialogue.overrideStartNode = 6;
        }else {
            MyDialogue.overrideStartNode = 5;
        }
    }

    /// <summary>
    /// Runs as a coroutine, so the caller must start it with StartCoroutine for the one-second wait
    /// to happen.
    /// </summary>
    public IEnumerator TalkAfterOverload() {
        yield return new WaitForSeconds(1f);
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);
        MyPlayer.TogglePlayerActionPermit(true, this.gameObject);
    }

    public void GiveCurrencyReward() {
        RelativeDungRoom.RoomLootActList[1].DecideTheLoot();
        RelativeDungRoom.RoomLootActList[1].SpawnDecidedLoot();
        MyDialogue.overrideStartNode = 14;

        //此时同步地图被通关的图标
        LittleMapManager.ChangeMapIcon(RelativeDungRoom.URPortal.LinkedRoom, LittleMapManager.RoomIconType.UnderRoom_Complete,
            LittleMapManager.ActionType.Add);
    }
}
