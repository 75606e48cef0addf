/*
 * Drives a machine-lab station. On interaction, an idle or walking player is walked to StandPos,
 * the lab UI opens and the camera moves to CameraPos. PlayTransformWorkAnim and
 * PlayShieldActionAnim start one of two work cycles on the door animator. MlmState records which
 * cycle is running, so the later bracket and door steps set and clear the matching Work01 or
 * Work02 bool. One working sound at a time is held in MyWorkingSE and stopped at each step that
 * ends a phase. Initial hands this object to MyAnimEvent.
 */
using System.Collections;
using UnityEngine;

public class MachineLabMachine : InteractiveObj
{
    public enum StateOfMLM
    {
        Idle,
        Transform,
        ShieldAction,
    }

    [HideInInspector]
    public StateOfMLM MlmState;

    [Header("机械改造台")]
    public Animator BottomAnimator;
    public Animator BracketAnimator;
    public Animator DoorAnimator;
    public SpriteRenderer DoorSprite;
    /// <summary>
    /// The Play methods read this to start a cycle only from the door's Idle state.
    /// </summary>
    protected AnimatorStateInfo DoorAnimInfo;

    [Tooltip("玩家换装站位")]
    public Transform StandPos;
    [Tooltip("相机对准位置")]
    public Transform CameraPos;


    public TFAnimEvent MyAnimEvent;


    /// <summary>
    /// The working sound currently playing, kept so it can be stopped and despawned; null when none
    /// is held.
    /// </summary>
    protected SoundEffectObj MyWorkingSE;


    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        base.UpdateSpriteRenderSort(orderinlayer);

        // The door sorts one order above orderinlayer, so it draws in front of anything placed at
        // that order.
        DoorSprite.sortingOrder = orderinlayer + 1;


    }
    public override void Initial()
    {
        base.Initial();

        // Gives the animation-event component a back-reference to this machine.
        MyAnimEvent.MyMachineLabM = this;


    }
    protected override void Update()
    {
        base.Update();

        // The state info is only read while the door animator is active and enabled; otherwise
        // DoorAnimInfo keeps its last value.
        if (DoorAnimator.isActiveAndEnabled)
        {
            DoorAnimInfo = DoorAnimator.GetCurrentAnimatorStateInfo(0);
        }      
    }

    /// <summary>
    /// Refuses interaction during dialogue, while a skill is being released, or while the current
    /// weapon is busy.
    /// </summary>
    protected override bool CheckInteractCondition()
    {
        //---此处为当前界面中的激活条件-----

        if(DialogueUIManager.DialogueMng.IsInDialogue)
        {
            return false;
        }

        if (RelativePlayer.ReleaseAAbState == Player.StateOfReleaseAAb.ReleasingSkill)
            return false;

        // Busy means the weapon is not in an Idle-tagged state, and for weapons that are
        // AbleToTransInChargeIdle, not in ChargeIdle either. A charge-capable weapon in ChargeIdle
        // passes, while a weapon without that ability in ChargeIdle is blocked. Having no weapon
        // never blocks.
        bool checkWeapon = RelativePlayer.CurrentWeapon != null && 
            ((!RelativePlayer.CurrentWeapon.AbleToTransInChargeIdle 
            && !RelativePlayer.CurrentWeapon.AnimStateInfo.IsTag("Idle")) ||
            (RelativePlayer.CurrentWeapon.AbleToTransInChargeIdle
            && !RelativePlayer.CurrentWeapon.AnimStateInfo.IsTag("Idle")
            && !RelativePlayer.CurrentWeapon.AnimStateInfo.IsTag("ChargeIdle")));
        if (checkWeapon)
            return false;




        return true;
    }
    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();

        //上前强制玩家进入互动
        if (RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Idle|| 
            RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Walk)
        {         
            // Only an idle or walking player is pulled in; in any other move state the base
            // interaction runs but the lab does not open.
            StartCoroutine(ForcePlayerEnterFacility());
        }  
    }

    public IEnumerator ForcePlayerEnterFacility()
    {
        // Behaviour is suspended first so the player's own actions don't interfere with the 0.6 s
        // auto-move; the wait below matches that duration.
        RelativePlayer.SuspendAllBehaviour();
        RelativePlayer.AutoMove(StandPos.position, 0.6f, BasicAvatar.CharacterToward.Left);
        yield return new WaitForSeconds(0.6f);
        OpenMachineLab();
        // The outline is turned off once the lab is open, then the camera glides to CameraPos over
        // 0.3 s.
        ToggleOutLine(false);
        RelativePlayer.MyCamera.MoveToAssignedPos(CameraPos.position, 0.3f);
    }

    public void OpenMachineLab()
    {      
        RelativePlayer.EnterEquipmentActionMode(this.gameObject);
        UIManager.UIMInstance.ActiveMachineLab(this);
    }

    public void PlayTransformWorkAnim()
    {
        // A cycle only starts from the door's Idle state, so repeated calls while a cycle is
        // running are ignored.
        if (DoorAnimInfo.IsName("Idle"))
        {
            DoorAnimator.SetBool("Work01", true);
            MlmState = StateOfMLM.Transform;


            AudioManager.AudioMngIns.PlayMLabDoorCloseSE(transform.position);


            // GearMaskRoot stays visible for the whole cycle and is hidden again in OnWorkAnimEnd.
            MachineLabUI.Instance.GearMaskRoot.SetActive(true);
        }      
    }
    public void PlayShieldActionAnim()
    {
        if (DoorAnimInfo.IsName("Idle"))
        {
            DoorAnimator.SetBool("Work02", true);
            MlmState = StateOfMLM.ShieldAction;


            AudioManager.AudioMngIns.PlayMLabDoorCloseSE(transform.position);
            


            MachineLabUI.Instance.GearMaskRoot.SetActive(true);
        }
    }

    protected void StopWorkingSE()
    {
        if(MyWorkingSE)
        {
            MyWorkingSE.StopAndDespawnSFX();
            MyWorkingSE = null;
        }
    }

    public void PlayBracketWorkAnim()
    {
        switch (MlmState)
        {
            case StateOfMLM.Transform:
                BracketAnimator.SetBool("Work01", true);
                break;
            case StateOfMLM.ShieldAction:
                BracketAnimator.SetBool("Work02", true);
                break;
            default:
                break;
        }


        // Any previous working sound is stopped before a new one starts, so at most one is held.
        StopWorkingSE();
        MyWorkingSE = AudioManager.AudioMngIns.PlayMLabWorkingSE(transform.position);
    }

    public void OperateTheEquipment()
    {
        MachineLabUI.Instance.OperateTheEquipment();
        // Clears only Work01, the transform-cycle bracket bool; FinishShieldAction does the same
        // for Work02 in the shield cycle.
        BracketAnimator.SetBool("Work01", false);


        StopWorkingSE();
    }
    public void FinishShieldAction()
    {
        MachineLabUI.Instance.ShieldActManager.CallActualShieldAction();
        BracketAnimator.SetBool("Work02", false);


        StopWorkingSE();
    }

    public void PlayDoorOpenSE()
    {
        AudioManager.AudioMngIns.PlayMLabDoorOpenSE(transform.position);
        
    }

    //此循环每次后都需要将两个动画设置为false
    public void OnWorkAnimEnd()
    {
        BottomAnimator.SetBool("Static", false);
        // Only the door bool for the current MlmState is cleared here; OperateTheEquipment or
        // FinishShieldAction clears the bracket bool.
        switch (MlmState)
        {
            case StateOfMLM.Transform:
                DoorAnimator.SetBool("Work01", false);              
                break;
            case StateOfMLM.ShieldAction:
                DoorAnimator.SetBool("Work02", false);
                break;
            default:
                break;
        }




        // Restores act permission on the lab UI, with the UI object passed as the permission
        // owner.
        MachineLabUI.Instance.ToggleActPermission(true, MachineLabUI.Instance.gameObject);

        StopWorkingSE();
        MachineLabUI.Instance.GearMaskRoot.SetActive(false);

        //教程新手引导
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
        {
            // In the three machine-lab tutorial phases, each finished cycle asks the tutorial
            // manager to check whether all gears are now equipped.
            switch (TutorialManager.TutorialMngIns.TutorialPhase)
            {
                case TutorialManager.PhaseOfTutorial.MLab_W:
                case TutorialManager.PhaseOfTutorial.MLab_AC:
                case TutorialManager.PhaseOfTutorial.MLab_E:
                    TutorialManager.TutorialMngIns.CheckIfEquippedAllGearsWhenInstall();
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Waits one second, then turns the UI camera back on and restores the main camera's
    /// orthographic size.
    /// </summary>
    IEnumerator DelayRecoverCam()
    {
        yield return new WaitForSeconds(1);
        UIManager.UIMInstance.ToggleUICamera(true);
        MetalMindGameManager.GMInstance.MainCamControl.RecoverOrthoCamSize();
    }
}
