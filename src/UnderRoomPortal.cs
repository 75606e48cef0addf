/*
 * Portal pair linking a room with its under room. Each portal finds its counterpart through the
 * linked room's URPortal, and interacting with an Idle portal teleports the player to the
 * counterpart's ArriveTrans. Portals in normal rooms start hidden and closed until OpenThePortal
 * runs; the Open and Close bools plus TPState track Closed, Opening and Idle. Subclasses can
 * override the transport coroutine and the post-transport step.
 */
using System.Collections;
using UnityEngine;


public class UnderRoomPortal : InteractiveObj
{
    public OwnerOfPortal PortalOwnerType;
    public StateOfTP TPState;
    public DungeonRoom LinkedRoom;
    [HideInInspector]
    public UnderRoomPortal LinkedPortal;
    [Tooltip("")]
    public GameObject TransportEffectPre;
    protected EffectAnimObj TransportEffect;
    [Tooltip("玩家被传送到达的位置")]
    public Transform ArriveTrans;
    [HideInInspector]
    public bool IfSetInUse;

    public enum OwnerOfPortal
    {
        NormalRoom,
        UnderRoom,
    }
    public enum StateOfTP
    {
        Closed,
        Opening,
        Idle,
    }

    public override void Initial()
    {
        base.Initial();

        MainSpAnimator.GetComponent<URPortalAnimEvent>().MyPortal = this;
    }
    public override void AssignRelativeRoom(DungeonRoom room)
    {
        base.AssignRelativeRoom(room);

        // The owner type follows the room class. A normal-room portal is hidden at once, an
        // under-room portal keeps its state, and other room classes change nothing.
        switch (RelativeDungRoom.RoomClass)
        {
            case DungeonRoom.ClassOfRoom.Normal:
                PortalOwnerType = OwnerOfPortal.NormalRoom;
                SetPortalInactive();
                break;
            case DungeonRoom.ClassOfRoom.UnderRoom:
                PortalOwnerType = OwnerOfPortal.UnderRoom;
                break;
        }
    }

    public void SetPortalInactive()
    {
        // Deactivating the GameObject also stops its running coroutines; the animator is disabled
        // as well.
        gameObject.SetActive(false);
        ToggleActionPermit(false);
        MainSpAnimator.enabled = false;
        TPState = StateOfTP.Closed;
    }

    public void OpenThePortal()
    {
        // An Idle portal is already open and is skipped; a Closed or Opening portal restarts the
        // open animation.
        if (TPState == StateOfTP.Idle)
            return;

        MainSpAnimator.enabled = true;
        gameObject.SetActive(true);
        MainSpAnimator.SetBool("Open",true);
        MainSpAnimator.SetBool("Close",false);
        TPState = StateOfTP.Opening;
    }

    public virtual void BuildLinkWithRelativeRoom(DungeonRoom linkedRoom)
    {
        LinkedRoom = linkedRoom;
        // Reads the counterpart from the linked room. If that room has none, LinkedPortal stays
        // null and CheckInteractCondition refuses use.
        LinkedPortal = LinkedRoom.URPortal;       
    }

    protected override bool CheckInteractCondition()
    {
        if(TPState==StateOfTP.Idle && LinkedPortal)
        {
            return true;           
        }
        return false;
    }
    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();

        StartCoroutine(DelayTransportPlayer());
    }
    protected virtual IEnumerator DelayTransportPlayer()
    {
        // Unmasks the destination room first, then locks camera follow and player actions until
        // the end.
        LinkedRoom.ToggleRoomMask(false);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false,this.gameObject);
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);


        SpawnTPEffect();
        RelativePlayer.MoveOutRenderSort();
        AudioManager.AudioMngIns.PlayTransportAwaySE(this.transform.position);
        yield return new WaitForSeconds(0.5f);
        // The camera jumps and the counterpart opens half a second before the player is placed at
        // its ArriveTrans.
        RelativePlayer.ResetMyCameraPos(LinkedPortal.transform.position);
        LinkedPortal.OpenThePortal();
        yield return new WaitForSeconds(0.5f);
        RelativePlayer.AssignNewPosition(LinkedPortal.ArriveTrans.position);
        yield return null;
        // SpawnTPEffect reads the player's position, which is now the destination, so this arrival
        // effect appears there.
        SpawnTPEffect();
        RelativePlayer.MoveInRenderSort();
        AudioManager.AudioMngIns.PlayTransportArriveSE(transform.position);  
        yield return new WaitForSeconds(0.2f);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);
        FuncAfterTransport();
    }
    protected void SpawnTPEffect()
    {
        if (TransportEffectPre)
        {
            // The effect comes from this portal's room pool; with no prefab assigned nothing
            // spawns.
            TransportEffect = RelativeDungRoom.EffectPool.Spawn(TransportEffectPre).GetComponent<EffectAnimObj>();
            TransportEffect.transform.position = RelativePlayer.transform.position;

        }
    }
    protected virtual void FuncAfterTransport()
    {
        // The default post-transport step tells the destination room that the player entered.
        LinkedRoom.OnPlayerEnterRoom();
    }
    public virtual void ClosePortal()
    {
        // Interaction stops at once; EnterClosedState clears the Close bool later.
        ToggleActionPermit(false);
        MainSpAnimator.SetBool("Close", true);
        TPState = StateOfTP.Closed;
    }

    public virtual void ClosePosTip() { }

    public void EnterIdleState()
    {
        ToggleActionPermit(true);
        MainSpAnimator.SetBool("Open", false);
        TPState = StateOfTP.Idle;
    }
    public void EnterClosedState()
    {
        MainSpAnimator.SetBool("Close", false);
    }
}
