/*
 * Straight-line move for the mini AC jet that also turns the jet toward its travel direction on
 * each update. On arrival, a normal flight switches the jet to Surrounding and ends the move. A
 * return flight, flagged by RTBAction, switches the jet to Locked and does not end the move here.
 */
using UnityEngine;

public class AmMoveAction_MinACJet_Linear : AmMoveAction_LineToTarget
{
    [Tooltip("返回时触发回收操作的最大距离")]
    public float DisForRTB;

    protected MiniACFlyingVehicle MiniACJet;

    [HideInInspector]
    public bool RTBAction;


    //修改数据记录
    protected float m_CheckDisBackup;

    //修改记录
    protected void OnSpawned()
    {
        m_CheckDisBackup = MaxDisBTTarget;
    }

    protected void OnDespawned()
    {
        MaxDisBTTarget = m_CheckDisBackup;
    }




    public override void OnInitFunction()
    {
        base.OnInitFunction();

        RTBAction = false;
        MiniACJet = RelativeAutomata as MiniACFlyingVehicle;
        if (WorkOnInit)
        {
            MiniACJet.RelativePlayer.AMManager.AddUpdatingAct(this);
        }
    }

    public override void OnExecute()
    {
        // For a return flight, the arrival distance is swapped to DisForRTB after the old value is
        // backed up. OnDespawned restores it.
        if (RTBAction)
        {
            m_CheckDisBackup = MaxDisBTTarget;
            MaxDisBTTarget = DisForRTB;
        }


        base.OnExecute();
    }

    public override void OnUpdateFunction( float deltaTime)
    {
        
        base.OnUpdateFunction(deltaTime);
        //调整朝向
        ChangeAMTowardVec(ToTargetDir);
    }

    public override void OnNearTarget()
    {

        MiniACFlyingVehicle.FlyVehicleState checkState = MiniACFlyingVehicle.FlyVehicleState.Surrounding;
        if (!RTBAction)
        {
            MiniACJet.ChangeJetState(checkState);
            OnEndFunction();
        }
        else
        {
            MiniACJet.ChangeJetState(MiniACFlyingVehicle.FlyVehicleState.Locked);
        }

    }




}
