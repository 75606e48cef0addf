/*
 * Clickable minimap marker that moves the player to the transport machine in its room. InitData
 * links the marker to a minimap room and caches that room's machine, if there is one.
 * Button_OnClick checks the game state, the player's permission and the machine's state, and only
 * then asks the game manager to transport the player there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LMTransfer : MonoBehaviour
{
    protected RectTransform MyRect;

    [Tooltip("轮廓线图")]
    public GameObject OutlineImage;

    [HideInInspector]
    public LittleMapRoom RelativeLMRoom;

    protected TransportMachine MyTPM;

 

    void Start()
    {
        MyRect = GetComponent<RectTransform>();
        // The outline highlight starts hidden.
        OutlineImage.SetActive(false);
    }

    public void InitData(LittleMapRoom lmr)
    {
        RelativeLMRoom = lmr;
        // Cleared first, so re-initialising the marker for a room without a machine does not keep
        // the previous room's machine.
        MyTPM = null;

        if(RelativeLMRoom.RelativeDungRoom.MyTPM)
        {
            MyTPM = RelativeLMRoom.RelativeDungRoom.MyTPM;

        }

    }


    public void Button_OnClick()
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;
        // A full action ban blocks the click unless IsBanActByMap is also set.
        if (MetalMindGameManager.PlayerSc.PlayerTotalActPermitState == Player.PlayerTotalActPermit.BanAll && !MetalMindGameManager.PlayerSc.IsBanActByMap)
        {
            return;
        }
        if (MyTPM == null) return;
        if (MyTPM.CanInteract == false) return;

        if(MyTPM.TPState == TransportMachine.StateOfTP.Arrived || MyTPM.TPState == TransportMachine.StateOfTP.Idle)
        {
            //只有当播放器在运送完毕状态或者空闲状态时才会通知gameManager在两个传送点之间传送角色
            MetalMindGameManager.GMInstance.StartTranspotToTPM(MyTPM);

           //传送未播放之前，关闭轮廓线高亮
            OutlineImage.SetActive(false);
        }

    }

    /// <summary>
    /// Only Idle is written to the machine. Arrived and every other state leave it unchanged.
    /// </summary>
    public void ChangeTPMState(TransportMachine.StateOfTP targetState)
    {
        switch(targetState)
        {
            case TransportMachine.StateOfTP.Arrived:
                break;
            case TransportMachine.StateOfTP.Idle:
                MyTPM.TPState = targetState;
                break;
        }

    }


}
