/*
 * Loot button that offers to replace one of the player's equipped chips. It looks up the equipped
 * chip box for its ability ID and passes that box to the info manager when confirmed. It then
 * shows an abandoned icon until it is despawned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class ChipPAbReviewButton : PAbLootButton
{

    //缓存目标的玩家的PAb
    //用于显示玩家的ICON等
    [HideInInspector]
    public BasicTalentPAbBoxUI RelativeChipPAbBox;


    public override void InitLootPAbButton(int ID)
    {
        base.InitLootPAbButton(ID);
        RelativeChipPAbBox = PAbPoolMng.EquipedChipPAbDict[RelativePAbID];

    }

    //玩家玩家同意替换与玩家某个定植芯片的点击事件
    public override void PointerFunc_ConfirmButtonClick()
    {
        MyInfoMng.ChooseChipInsteadPlayersChip(RelativeChipPAbBox);

        AbandonedIcon.gameObject.SetActive(true);
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        if(AbandonedIcon.activeInHierarchy)
        AbandonedIcon.gameObject.SetActive(false);
    }
}
