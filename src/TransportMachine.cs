/*
 * Teleporter placed in a dungeon room, with a Closed, Opening, Idle, Approaching and Arrived
 * lifecycle played on its base and pillar animators. A FixedTarget machine sends the player to
 * FixedTargetTPM, stores the departure point and room on itself, and makes the target play its
 * arrival animation. An AnyTarget machine is only usable when Arrived and sends the player back to
 * its LastPosition, which RecordLastPosAndRoom fills. Both transport coroutines lock input, camera
 * follow and interaction for three 0.5 s steps.
 */
using System.Collections;
using UnityEngine;

public class TransportMachine : InteractiveObj
{
    public enum StateOfTP
    {
        Closed,
        Opening,
        Idle,
        Approaching,
        Arrived,
    }
    public enum TypeOfTPMachine
    {
        AnyTarget,
        FixedTarget,
    }

    [Header("传送器相关")]
    [Tooltip("底座动画器")]
    public Animator BottomAnim;
    [Tooltip("柱子动画器")]
    public Animator PillarAnim;
    [Tooltip("柱子整体")]
    public GameObject PillarPart;
    [Tooltip("踩踏部分")]
    public Animator StepOnPart;
    [Tooltip("传送到的位置")]
    public Transform TransportTrans;
    [Tooltip("传送器类型")]
    public TypeOfTPMachine TPMachineType;
    [Tooltip("1对1时对应传送器（若存在）")]
    public TransportMachine FixedTargetTPM;
    /// <summary>
    /// Gates interaction: CheckInteractCondition only allows the Idle and Arrived states.
    /// </summary>
    public StateOfTP TPState;


    /// <summary>
    /// Return point for an AnyTarget machine, set by RecordLastPosAndRoom or by this machine's own
    /// FixedTarget transport.
    /// </summary>
    protected Vector3 LastPosition;
    /// <summary>
    /// Room the return point belongs to; RecordLastPosAndRoom never overwrites it with null.
    /// </summary>
    protected DungeonRoom LastDungRoom;

    protected void Awake()
    {
        // Starts non-interactive; ActiveTPMachine or a finished transport turns interaction on.
        CanInteract = false;
    }
    public override void Initial()
    {
        base.Initial();

        BottomAnim.gameObject.GetComponent<TPMachineAnimEvent>().MyTPM = this;
    }

    public override void AssignRelativeRoom(DungeonRoom room)
    {
        base.AssignRelativeRoom(room);

        // Registers the pillar with the room for render sorting; this relies on the base call
        // having set RelativeDungRoom.
        RelativeDungRoom.NeedSortRenderObjList.Add(PillarPart.GetComponent<BasicObj>());

        // An AnyTarget machine is left non-interactive after room assignment.
        if (TPMachineType == TypeOfTPMachine.AnyTarget)
            CanInteract = false;
    }
    protected override bool CheckInteractCondition()
    {
        if (TPState == StateOfTP.Idle || TPState == StateOfTP.Arrived)
            return true;

        return false;
    }
    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();

        switch (TPMachineType)
        {
            case TypeOfTPMachine.AnyTarget:
                // For AnyTarget, Idle does nothing and Arrived returns the player to LastPosition.
                switch (TPState)
                {
                    case StateOfTP.Idle:
                        //不做操作
                        break;
                    case StateOfTP.Arrived:
                        StartCoroutine(Transport(LastPosition));
                        break;
                    default:
                        break;
                }                
                break;
            case TypeOfTPMachine.FixedTarget:
                // FixedTargetTPM is dereferenced in the coroutine, so a FixedTarget machine needs
                // it assigned.
                StartCoroutine(Transport(FixedTargetTPM));               
                break;
            default:
                break;
        }
    }

    public IEnumerator Transport(Vector3 targetPos)
    {

        // Hides the mask of the room being returned to, if one is recorded.
        if (LastDungRoom && LastDungRoom.RoomMask)
        {
            LastDungRoom.RoomMask.SetActive(false);
        }

        //传送之前打断Player当前的枪械行为
        if (RelativePlayer.CurrentWeapon)
        {
            RelativePlayer.CurrentWeapon.InterruptFire();
        }

        // Timeline: at 0 s the departure effect and lockouts; at 0.5 s the camera jumps; at 1.0 s
        // the player is placed with the arrival effect; at 1.5 s control comes back.
        CanInteract = false;
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(this.gameObject);
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);
        RelativePlayer.MoveOutRenderSort();
        MetalMindGameManager.GMInstance.SpawnPlayerTransportEffect(TransportTrans.position);
        AudioManager.AudioMngIns.PlayTransportAwaySE(RelativePlayer.transform.position);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);
        yield return new WaitForSeconds(0.5f);
        // The camera moves half a second before the player, so the view is already at the
        // destination when the arrival effect spawns.
        RelativePlayer.ResetMyCameraPos(targetPos);

        yield return new WaitForSeconds(0.5f);        
        MetalMindGameManager.GMInstance.SpawnPlayerTransportEffect(targetPos);
        AudioManager.AudioMngIns.PlayTransportArriveSE(targetPos);
        // z is forced to 0 whatever the stored z is; for example, (3, 4, -2) places the player at
        // (3, 4, 0).
        RelativePlayer.AssignNewPosition(new Vector3(targetPos.x, targetPos.y, 0));
        RelativePlayer.MoveInRenderSort();
        if (LastDungRoom)
            LastDungRoom.OnPlayerEnterRoom();
        // Moves this machine from Arrived to Idle; in any other state nothing happens.
        ReturnIdleState();

        yield return new WaitForSeconds(0.5f);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
        CanInteract = true;
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);
        // Lifts the map ban that CloseMapAndBanShow set at the start with this object as owner.
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, this.gameObject);
    }

    public IEnumerator Transport(TransportMachine targetTP)
    {
        CanInteract = false;
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);
        RelativePlayer.MoveOutRenderSort();
        if (RelativePlayer.CurrentWeapon)
        {
            RelativePlayer.CurrentWeapon.InterruptFire();
        }
        MetalMindGameManager.GMInstance.SpawnPlayerTransportEffect(TransportTrans.position);
        AudioManager.AudioMngIns.PlayTransportAwaySE(RelativePlayer.transform.position);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);
        // The departure point and room are stored on this sending machine before the jump.
        LastPosition = RelativePlayer.transform.position;
        LastDungRoom = RelativePlayer.RelativeDungRoom;
        yield return new WaitForSeconds(0.5f);
        RelativePlayer.ResetMyCameraPos(targetTP.TransportTrans.position);
        // The target plays its arrival animation only if it is Idle; an Arrived target is left as
        // it is.
        targetTP.Approaching();


        yield return new WaitForSeconds(0.5f);
        MetalMindGameManager.GMInstance.SpawnPlayerTransportEffect(targetTP.TransportTrans.position);
        // The sound uses the target machine's position, while the effect and the player use its
        // TransportTrans.
        AudioManager.AudioMngIns.PlayTransportArriveSE(targetTP.transform.position);
        RelativePlayer.AssignNewPosition(new Vector3(targetTP.TransportTrans.position.x,
            targetTP.TransportTrans.position.y, 0));
        RelativePlayer.MoveInRenderSort();
        if(targetTP.RelativeDungRoom)
            targetTP.RelativeDungRoom.OnPlayerEnterRoom();
        ReturnIdleState();

        yield return new WaitForSeconds(0.5f);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
        CanInteract = true;
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);
    }

    public override void ToggleInterTip(bool toggle)
    {
        if(toggle)
        {
            // A tip only spawns for an Arrived, interactable machine that has a tip anchor and no
            // tip out, so repeated calls never stack tips.
            if(TPState==StateOfTP.Arrived && InterTipPos && CanInteract
                && !m_SpawnedTip)
            {
                m_SpawnedTip = BattleInfoShowMng.BIMInstance.SpawnInteractionKeyTip(InterTipPos.position);
             
            }
            else
            {
                return;
            }
        }   
        else
        {
            if (m_SpawnedTip)
            {
                BattleInfoShowMng.BIMInstance.RecyleKeyTip(m_SpawnedTip);
                m_SpawnedTip = null;
            }
        }
    }
    public void TogglePillarRenderSort(bool toggle)
    {
        PillarPart.GetComponent<BasicObj>().ToggleRenderSort(toggle);
    }
    public void RecordLastPosAndRoom(Vector3 pos, DungeonRoom room)
    {
        LastPosition = pos;
        if (room != null)
            LastDungRoom = room;
    }
    public void ActiveTPMachine()
    {
        // Only a Closed machine opens; repeated calls are ignored.
        if (TPState != StateOfTP.Closed)
            return;

        BottomAnim.SetBool("Open", true);
        PillarAnim.SetBool("Open", true);
        TPState = StateOfTP.Opening;

        CanInteract = true;
    }
    public void Approaching()
    {
        // Only Idle starts the arrive animation; EnterArrivedState later clears the Arrive bools
        // and sets Arrived.
        if (TPState == StateOfTP.Idle)
        {
            BottomAnim.SetBool("Arrive", true);
            PillarAnim.SetBool("Arrive", true);
            TPState = StateOfTP.Approaching;
        }
        else if(TPState==StateOfTP.Arrived)
        {
            //不做操作
        }
    }
    public void ReturnIdleState()
    {
        // Goes from Arrived to Idle through the Idle trigger; other states are left untouched.
        if(TPState==StateOfTP.Arrived)
        {
            BottomAnim.SetTrigger("Idle");
            PillarAnim.SetTrigger("Idle");
            TPState = StateOfTP.Idle;
        }       
    }
    public void CloseTPMachine()
    {
        // Play jumps straight into the Closed state on layer 0, and TPState is set without any
        // check.
        BottomAnim.Play("Closed", 0);
        PillarAnim.Play("Closed", 0);
        TPState = StateOfTP.Closed;
    }
    public override void ToggleOutLine(bool toggle)
    {
        base.ToggleOutLine(toggle);
        //此处根据传送器状态叠加SetBool("Up/Down","Player_Enter")的组合状态
        if (toggle)
        {
            //只有在不是正在传送的情况下
            //若是从下往上,反转上移动画;
            if (PillarAnim.GetCurrentAnimatorStateInfo(0).IsTag("Down") &&
                TPState != StateOfTP.Approaching)
            {
                // Mid-way through a Down animation, the matching Up clip starts at the mirrored
                // point. For example, 0.3 through Down begins Up at 0.7, so the pillar turns back
                // from where it is.
                switch (TPState)
                {
                    case StateOfTP.Arrived:
                        PillarAnim.Play("PillarUp_Arrived", 0, 1 - PillarAnim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        break;
                    case StateOfTP.Idle:
                        PillarAnim.Play("PillarUp_Normal", 0, 1 - PillarAnim.GetCurrentAnimatorStateInfo(0).normalizedTime);                      
                        break;
                    default:
                        break;
                }
            }


            PillarAnim.SetBool("PlayerEnter", true);
            // StepOnPart is optional; without it only the pillar reacts to the player.
            if (StepOnPart)
                StepOnPart.SetBool("PlayerEnter", true);
        }
        else
        {
            //只有在不是正在传送的情况下
            //若是从上往下，反转下移动画
            if (PillarAnim.GetCurrentAnimatorStateInfo(0).IsTag("Up")&&
                TPState != StateOfTP.Approaching)
            {
                // The same mirroring on exit: an Up animation switches to the Down clip for
                // Arrived or Idle.
                switch (TPState)
                {
                    case StateOfTP.Arrived:
                        PillarAnim.Play("PillarDown_Arrived", 0, 1 - PillarAnim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        break;
                    case StateOfTP.Idle:
                        PillarAnim.Play("PillarDown_Normal", 0, 1 - PillarAnim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        break;
                    default:
                        break;
                }
            }
            PillarAnim.SetBool("PlayerEnter", false);
            if (StepOnPart)
                StepOnPart.SetBool("PlayerEnter", false);
        }
    }

    public void EnterIdleState()
    {
        // Clears the Open bools set in ActiveTPMachine and marks the machine Idle.
        BottomAnim.SetBool("Open", false);
        PillarAnim.SetBool("Open", false);
        TPState = StateOfTP.Idle;
    }
    public void EnterArrivedState()
    {
        // Clears the Arrive bools set in Approaching and marks the machine Arrived, which makes it
        // usable again.
        BottomAnim.SetBool("Arrive", false);
        PillarAnim.SetBool("Arrive", false);
        TPState = StateOfTP.Arrived;
    }
}
