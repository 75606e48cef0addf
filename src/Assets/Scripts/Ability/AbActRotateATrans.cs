/*
 * Spins a target transform about its local Z axis every frame while the action state is Running,
 * at RotateSpd degrees per second signed by a clockwise setting. On execution the direction is
 * re-chosen from the owner's facing; failure or suspension returns the state to ReadyOrFinished
 * and can restore the rotation captured at initialisation.
 */
using UnityEngine;

using Pixeye.Unity;
public class AbActRotateATrans : BasicAbAction
{
    [Header("按Z轴持续旋转一个transform")]
    [Tooltip("目标物体")]
    public Transform TargetTrans;

    [Tooltip("旋转速度")]
    public float RotateSpd;

    [Tooltip("顺逆时针")]
    public TowardOfClock ClockToward;
    /// <summary>
    /// Direction set in the inspector, kept so a right-facing owner can return to it after a
    /// left-facing flip.
    /// </summary>
    protected TowardOfClock OriClockToward;
    public enum TowardOfClock
    {
        [InspectorName("顺时针")]
        ClockWise,
        [InspectorName("逆时针")]
        NegClockWise
    }

    protected Quaternion OriginLocRotQuat;
    [Tooltip("Fail或中断时 是否恢复到初始旋转")]
    public bool IfRecoverOriRotationOnFail = true;

    [Tooltip("若有ava主人，面向改变后是否改变顺逆时针")]
    public bool IfChangeClockTowardByAvaFace = true;


    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        OriClockToward = ClockToward;
        // Captured once here, so the fail and suspend paths reset to this local rotation, not to
        // the rotation at the time of execution.
        OriginLocRotQuat = TargetTrans.localRotation;
    }

    protected override bool CheckSpecificExtraCond()
    {
        //保证有合法目标
        bool IfPassCheck = false;
        if (TargetTrans)
        {
            IfPassCheck = true;
        }
        return IfPassCheck;
    }

    protected override void ExecuteAction()
    {
        AbActionState = StateOfAbAction.Running;
        CheckClockToward();
    }


    protected void CheckClockToward()
    {
        int OriData = (int)ClockToward;
        if (MyAvaOwner && IfChangeClockTowardByAvaFace)
        {
            //根据owner面向改变旋转方向
            switch (MyAvaOwner.CharaToward)
            {
                case BasicAvatar.CharacterToward.Right:
                    ClockToward = OriClockToward;
                    break;
                // Left facing flips the original direction only while the current one still equals
                // it, so repeated left-facing executions do not flip it back.
                case BasicAvatar.CharacterToward.Left:
                    //和原始方向相对
                    if (ClockToward == OriClockToward)
                    {
                        switch (OriClockToward)
                        {
                            case TowardOfClock.ClockWise:
                                ClockToward = TowardOfClock.NegClockWise;
                                break;
                            case TowardOfClock.NegClockWise:
                                ClockToward = TowardOfClock.ClockWise;
                                break;
                        }
                    }
                    break;
            }
        }
    }//角色面朝方向改变，影响旋转方向


    protected void RotateTargetTrans()
    {
        int clockFactor = 1;
        switch (ClockToward)
        {
            case TowardOfClock.ClockWise:
                // Clockwise gives factor +1 and the other direction -1; with RotateSpd 90 and a
                // deltaTime of 1/60 each frame turns by 1.5 or -1.5 degrees.
                clockFactor = 1;
                break;
            case TowardOfClock.NegClockWise:
                clockFactor = -1;
                break;
        }
        TargetTrans.Rotate(new Vector3(0, 0, RotateSpd * clockFactor * Time.deltaTime), Space.Self);
    }//旋转Trans


    protected override void Update()
    {
        base.Update();
        switch (AbActionState)
        {
            case StateOfAbAction.Running:
                RotateTargetTrans();
                break;
        }
    }//按状态触发旋转





    protected void RecoverOriginRotaion() {
        TargetTrans.localRotation = OriginLocRotQuat;
    }
    public override void FailureAction()
    {
        AbActionState = StateOfAbAction.ReadyOrFinished;
        if (IfRecoverOriRotationOnFail)
        {
            RecoverOriginRotaion();
        }
        

    }


    public override void SuspendAction()
    {
        AbActionState = StateOfAbAction.ReadyOrFinished;
        if (IfRecoverOriRotationOnFail)
        {
            RecoverOriginRotaion();
        }
    }
}
