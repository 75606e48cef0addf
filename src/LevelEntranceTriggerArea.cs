/*
 * Runs a doorway sequence. On interaction the player is auto-moved to AutoMoveTrans over
 * AutoMoveTime, facing left. Once that time has passed, the chosen target level is entered, but
 * only when the game's current part allows that transition.
 */
using System.Collections;
using UnityEngine;

//设计此区域为门口、通道，需要玩家自动移动通过，完毕后触发进入关卡事件
public class LevelEntranceTriggerArea : InteractiveObj
{
    /// <summary>
    /// Null is the default value; with it the walk still plays, but the switch below does nothing
    /// afterwards.
    /// </summary>
    public enum TargetLevelOfEnter
    {
        Null,
        Dungeon,
        TutorialLevel,
        BornPlace,
    }

    [Header("关卡入口触发区域")]
    [Tooltip("进入的目标关卡")]
    public TargetLevelOfEnter TargetEnterLevel;
    [Tooltip("玩家自动移动到的位置")]
    public Transform AutoMoveTrans;
    [Tooltip("玩家自动移动时间")]
    public float AutoMoveTime = 1.2f;


    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
        StartCoroutine(TriggerEnterTargetLevel());
    }
    public IEnumerator TriggerEnterTargetLevel()
    {
        RelativePlayer.AutoMove(AutoMoveTrans.position, AutoMoveTime, BasicAvatar.CharacterToward.Left);
        // AutoMoveTime sets both the walk duration and this wait, so the level change starts when
        // the walk should be finished.
        yield return new WaitForSeconds(AutoMoveTime);

        switch (TargetEnterLevel)
        {
            case TargetLevelOfEnter.Dungeon:
                // Dungeon entry is only wired from the born place. In any other game part the
                // player walks through and nothing follows.
                switch (MetalMindGameManager.GMInstance.GamePart)
                {
                    case MetalMindGameManager.PartOfGame.AtBornPlace:
                        BornPlaceManager.BornPlaceMIns.TheBornPlace.LaunchRocketAndEnterDungeon();
                        break;
                    default:
                        break;
                }
                break;
            case TargetLevelOfEnter.TutorialLevel:
                StartCoroutine(MetalMindGameManager.GMInstance.EnterTutorialLevel());
                break;
            case TargetLevelOfEnter.BornPlace:
                // A return to the born place only happens from the tutorial part, through the
                // tutorial manager.
                switch(MetalMindGameManager.GMInstance.GamePart)
                {
                    case MetalMindGameManager.PartOfGame.InTutorial:
                        TutorialManager.TutorialMngIns.LeaveTutorialLevel();
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

    }
}
