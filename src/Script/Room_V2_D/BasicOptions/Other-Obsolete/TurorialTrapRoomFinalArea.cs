/*
 * Trigger area at the end of the tutorial trap room: when a layer-10 collider enters during the
 * tutorial's Combat03 phase, it notifies the tutorial manager that the player reached the final
 * area.
 */
using UnityEngine;

/// <summary>
/// 作为地牢教学中 陷阱挑战房间 完成挑战房间结尾部分的检测区域
/// 作为触发TutorialPhase 转变条件
/// </summary>
public class TurorialTrapRoomFinalArea : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other) {
        if(other.gameObject.layer == 10) {
            if (MetalMindGameManager.GMInstance.GamePart != MetalMindGameManager.PartOfGame.InTutorial) {
                return;
            }
            if (TutorialManager.TutorialMngIns.TutorialPhase == TutorialManager.PhaseOfTutorial.Combat03) {
                // Assumes the entering object carries AvaSelfCollDetecter, and notifies only when
                // that component references a player.
                Player tempP = other.gameObject.GetComponent<AvaSelfCollDetecter>().MyPlayer;
                if(tempP == null) {
                    return;
                }
                TutorialManager.TutorialMngIns.OnPlayerReachFinalInTrapRoom();
            }
        }
    }
}
