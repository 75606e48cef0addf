/*
 * NPC of the ER101 underground room that runs a research sequence and then either rewards the
 * player or takes one piece of their equipment. StartResearchAnim walks the player to a fixed
 * point, locks their actions and plays the facility's work animation. DecideBonusOrRob then sets
 * DecideActType and the dialogue start node. RobTheEquipment, or TalkAboutReward followed by
 * GiveReward, carries out the chosen branch, and Leave announces any stolen item and hides the
 * NPC. ER101Facility reads DecideActType and sinks the device on the rob path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ER101房间的神秘工程师NPC
/// 具备 两种二次交互
/// 未交互前 具备旁边售卖器
/// </summary>
public class NPCStrangeEngineer : BasicNPC {
    [HeaderAttribute("StrangeEngineer")]
    [Tooltip("研究时玩家站定的位置")]
    public Transform PlayerStandTrans;
    [Tooltip("设备")]
    public ER101Facility MyFacility;
    [Tooltip("生成装备位置")]
    public Transform ESpawnPos;

    [Tooltip("生成装备特效")]
    public GameObject SpawnEffectPre;
    [Tooltip("传送特效")]
    public GameObject TransportEffectPre;
    [Tooltip("售卖器图片01")]
    public GameObject SaleMachineSprite01;
    [Tooltip("售卖器图片02")]
    public GameObject SaleMachineSprite02;

    //评估后 选择行动类型
    [HideInInspector]
    public TypeOfDecidedAct DecideActType;
    /// <summary>
    /// Equipment slot chosen for robbing: 0 is armor, 1 core, 2 Weapon01 and 3 Weapon02. It is set
    /// only on the rob path.
    /// </summary>
    protected int DecidedRobEIndex;

    [Tooltip("玩家自动移动时间")]
    public float PlayerMoveTime = 1f;
    
    //被掠夺的装备
    protected Equipment StolenEquipment;


    /// <summary>
    /// 评估选择类型
    /// </summary>
    public enum TypeOfDecidedAct {
        Null = 0,
        GiveReward = 1,
        RobEquipment = 2
    }
    [Tooltip("掠夺装备的概率")]
    public float RobEquipChance = 0.5f;

    /// <summary>
    /// Camera following stays off until GiveReward or Leave turns it back on.
    /// </summary>
    public void StartResearchAnim() {
        StartCoroutine(StartResearch());
        ExitTalkingAnim();
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, this.gameObject);
    }

    IEnumerator StartResearch() {
        // The wait equals the auto-move duration, so the player is locked only after reaching
        // PlayerStandTrans.
        MyPlayer.AutoMove(PlayerStandTrans.position, PlayerMoveTime,BasicAvatar.CharacterToward.Left);
        yield return new WaitForSeconds(PlayerMoveTime);
        MyPlayer.TogglePlayerActionPermit(false,this.gameObject);
        MyPlayer.AssignAvaToward(BasicAvatar.CharacterToward.Left);
        MyFacility.PlayWorkAnim();
        //评估选择二次交互类型
        DecideBonusOrRob();

    }
    /// <summary>
    /// 评估和决定 是给奖励还是掠夺
    /// </summary>
    void DecideBonusOrRob() {
        //清除信息
        StolenEquipment = null;
        //重置状态
        LittleMapManager.ChangeMapIcon(RelativeDungRoom.URPortal.LinkedRoom, LittleMapManager.RoomIconType.UnderRoom_Complete, LittleMapManager.ActionType.Add);

        // A roll equal to RobEquipChance still robs; with 0.5, every roll up to and including 0.5
        // takes the rob branch.
        float tempChance = Random.Range(0f, 1f);
        if(tempChance <= RobEquipChance) {
            //掠夺装备
            DecideActType = TypeOfDecidedAct.RobEquipment;
            //评估是哪种装备
            MyDialogue.overrideStartNode = 12;
            // All four slots start as candidates, and each slot the player has empty is dropped.
            // For example, a player with only Weapon01 and non-default armor leaves {0, 2}, and
            // one of them is picked at random.
            List<int> indexList = new List<int>{ 0, 1, 2, 3 };
            //可用评估(-1):玩家没有任何装备
            if(MyPlayer.ArmorMode.EquipmentID == 20000) {
                //玩家的Armor为默认废铁装甲
                indexList.Remove(0);
            }
            if (!MyPlayer.CoreMode) {
                indexList.Remove(1);
            }
            if (!MyPlayer.Weapon01) {
                indexList.Remove(2);
            }
            if (!MyPlayer.Weapon02) {
                indexList.Remove(3);
            }
            // If no candidate is left, the rob roll falls back to the reward branch and its
            // dialogue node.
            if (indexList.Count > 0) {
                //可以抢夺
                DecidedRobEIndex = indexList[Random.Range(0, indexList.Count)];
            } else {
                //无法抢夺 还是发奖励
                DecideActType = TypeOfDecidedAct.GiveReward;
                MyDialogue.overrideStartNode = 11;
            }            
        }else {
            //发放奖励
            DecideActType = TypeOfDecidedAct.GiveReward;
            MyDialogue.overrideStartNode = 11;
        }
    }

    public void RobTheEquipment() {
        // Maps the stored slot index to the equipment the player currently has in that slot.
        switch (DecidedRobEIndex) {
            case 0:                
                StolenEquipment = MyPlayer.ArmorMode;
                break;
            case 1:
                StolenEquipment = MyPlayer.CoreMode;
                break;
            case 2:
                StolenEquipment = MyPlayer.Weapon01;
                break;
            case 3:
                StolenEquipment = MyPlayer.Weapon02; 
                break;
        }
        //移除玩家装备
        MyPlayer.TakenAwayEquipment(StolenEquipment);
        //抢夺装备后 允许玩家行动
        MyPlayer.TogglePlayerActionPermit(true, this.gameObject);
        //播放叙事
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);
        //招披风 没办法 必须得保证Sprite同步
        MyAnimator.SetBool("Laugh", true);
    }

    /// <summary>
    /// 特定时机开始 发放奖励
    /// </summary>
    public void TalkAboutReward() {
        //播放叙事
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);
        //招披风 没办法 必须得保证Sprite同步
        EnterTalkingAnim();

    }

    /// <summary>
    /// Releases the player and the camera, then decides and spawns the loot of the room's first
    /// loot action.
    /// </summary>
    public void GiveReward() {
        //允许玩家行动
        MyPlayer.TogglePlayerActionPermit(true, this.gameObject);
        //摄像机进行跟随                
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, this.gameObject);

        //发放装备道具
        RelativeDungRoom.RoomLootActList[0].DecideTheLoot();
        RelativeDungRoom.RoomLootActList[0].SpawnDecidedLoot();
    }

    public void Leave() {
        //掠夺装备
        string tempS = string.Empty;
        // The announcement text is built only when something was stolen: the type's box name, the
        // equipment name and a UI text entry.
        if (StolenEquipment) {
            switch (StolenEquipment.TypeOfEquipment) {
                case Equipment.EquipmentType.Weapon:
                    tempS += UITextManager.WeaponBox;
                    break;
                case Equipment.EquipmentType.Armor:
                    tempS += UITextManager.ArmorBox;
                    break;
                case Equipment.EquipmentType.Engine:
                    tempS += UITextManager.EngineBox;
                    break;
                case Equipment.EquipmentType.Core:
                    tempS += UITextManager.CoreBox;
                    break;
            }
            tempS += " " + StolenEquipment.EquipmentName + " " + UITextManager.UITextDefIns.GetUITextDataByID(310101)[2];
        }

        // The announcement is shown as a warning after a 1.3 s delay.
        UIManager.UIMInstance.AnnBoardMng.DelayShowASimpleAnnBox(1.3f,tempS, AnnouncementBoardMng.TypeOfSimpleAnnBox.Warning);
        // The transport effect is optional; without a prefab the NPC simply hides.
        if (TransportEffectPre) {
            Transform tempTrans = EffectPool.Spawn(TransportEffectPre);
            tempTrans.position = transform.position;
        }

        //执行隐身
        HideNPC();
        //摄像机进行跟随        
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, this.gameObject);
    }
}
