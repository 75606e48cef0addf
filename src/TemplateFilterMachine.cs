/*
 * Interactive station that opens the template filter module. After the base interaction it returns
 * early while a skill is being released or while the current weapon is outside an Idle-tagged
 * state. Otherwise an idle or walking player is walked to StandPos over 0.6 s, then put into
 * equipment action mode and shown the module UI.
 */
using System.Collections;
using UnityEngine;


public class TemplateFilterMachine : InteractiveObj
{
    [Header("机械改造台")]
    public Animator BottomAnimator;

    [Tooltip("玩家换装站位")]
    public Transform StandPos;

    public override void OnBeInteracted()
    {
        base.OnBeInteracted();
        if (RelativePlayer.ReleaseAAbState == Player.StateOfReleaseAAb.ReleasingSkill)
            return;

        //---此处为当前界面中的激活条件-----
        if (RelativePlayer.CurrentWeapon
            && !RelativePlayer.CurrentWeapon.AnimStateInfo.IsTag("Idle"))
            return;



        //上前强制玩家进入互动
        if (RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Idle || 
            RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Walk)
        {
            StartCoroutine(ForcePlayerEnterFacility());
        }
    }

    protected IEnumerator ForcePlayerEnterFacility()
    {
        RelativePlayer.AutoMove(StandPos.position, 0.6f, BasicAvatar.CharacterToward.Left);
        yield return new WaitForSeconds(0.6f);
        OpenTemplateMoudle();
        ToggleOutLine(false);
        // The camera moves to the player's position after the walk, since this class has no
        // separate camera point.
        RelativePlayer.MyCamera.MoveToAssignedPos(RelativePlayer.transform.position, 0.6f);
    }

    protected void OpenTemplateMoudle()
    {      
        RelativePlayer.EnterEquipmentActionMode(this.gameObject);
        UIManager.UIMInstance.EnterTemplateFilterMoudle(gameObject);
    }


}
