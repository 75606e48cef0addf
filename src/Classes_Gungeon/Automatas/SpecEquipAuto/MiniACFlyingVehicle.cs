/*
 * Controls a small flying craft launched by a MiniAC ability, run as a four-state machine in
 * ChangeJetState. Initialisation copies the ability's forward vector, flight flag and any target,
 * configures the jet movement, initialises every action and then starts in FlyingToFlag. Each
 * state ends the actions it does not use and starts the ones it does. Surrounding orbits the flag
 * while attacking, and ReceiveNewTargetFromAC sends a surrounding craft back to FlyingToFlag.
 * Locked hands the craft back to the ability through RecycleFV.
 */
using UnityEngine;

public class MiniACFlyingVehicle : Automata
{
    [HideInInspector]
    public BodyEqAAb.AAb_MiniAC MyACAb;
    [HideInInspector]
    public Transform FlightFlag;


    [Header("MiniAC 飞机")]
    [Tooltip("飞行线速度")]
    public float LinearSpeed;
    [Tooltip("环绕转向临界距离")]
    public float SurroundBorderDis = 2f;


    public FlyVehicleState FlyVehState;


    protected float m_CurrentCheckTime;
    protected float m_MaxReturnDistance = 4;
    protected float m_TimeFromLastAtk;

    protected AmMoveAction_MinACJet_Linear m_JetMovement;
    public AmMoveAction_SurroundTarget SurroundMoveAction;
    public BasicAutomataAtkAction RandomBombingAction;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        CanAtk = false;
    }

    public override void InitAutomata<T>(T summoner)
    {
        base.InitAutomata(summoner);
        MyACAb = RelativeAbAct.RelativeBEAAb.GetComponent<BodyEqAAb.AAb_MiniAC>();
        m_ForwardVec = MyACAb.FvForwardVec;
        m_GuideVec = m_ForwardVec;
        FlightFlag = MyACAb.FlightFlag.transform;

        if (MyACAb.TargetObj)
        {
            MyTargetObj = MyACAb.TargetObj;
            CurTargetEnermy = MyTargetObj.GetComponent<Enemy>();
        }

        // The return distance is the flag's search radius plus 0.5; for example, radius 3 gives
        // 3.5.
        m_MaxReturnDistance = FlightFlag.GetComponent<FlightFlagOfAC>().SearchRadius + 0.5f;
        if (MovementAction)
        {
            // m_JetMovement is the same object as MovementAction, cast so the jet's range and
            // speed can be set; ChangeJetState uses it in three of the four states.
            m_JetMovement = MovementAction as AmMoveAction_MinACJet_Linear;
            m_JetMovement.MaxDisBTTarget = SurroundBorderDis;
            m_JetMovement.MoveSpeed = LinearSpeed;
            m_JetMovement.OnInitFunction();
        }
        // These three actions are initialised without null checks, so they must be assigned.
        AtkAction.OnInitFunction();
        SurroundMoveAction.OnInitFunction();
        RandomBombingAction.OnInitFunction();
        ChangeJetState(FlyVehicleState.FlyingToFlag);
    }

    protected override void AdjustToSummonerVec()
    {
        // Flattens z to 0 before the base adjustment runs.
        CorrectValueOfZ();
        base.AdjustToSummonerVec();

    }

    public void ChangeJetState(FlyVehicleState targetState)
    {
        FlyVehState = targetState;
        switch (targetState)
        {
            case FlyVehicleState.FlyingToFlag:
                // Flying to the flag stops attacking and orbiting, then lets the jet head for
                // FlightFlag.
                m_JetMovement.AssignedTarget = FlightFlag;
                if (AtkAction)
                {
                    AtkAction.OnEndFunction();
                }
                if (SurroundMoveAction)
                {
                    SurroundMoveAction.OnEndFunction();
                }
                m_JetMovement.OnExecute();
                break;
            case FlyVehicleState.Locked:
                if (AtkAction)
                {
                    AtkAction.OnEndFunction();
                }
                if (MovementAction)
                {
                    MovementAction.OnEndFunction();
                }
                SurroundMoveAction.OnEndFunction();
                // Locked stops every action and returns the craft to the ability.
                MyACAb.RecycleFV(this);
                break;
            case FlyVehicleState.ReturnToBase:
                SurroundMoveAction.OnEndFunction();
                if (AtkAction)
                {
                    AtkAction.OnEndFunction();
                }
                if (RandomBombingAction)
                {
                    RandomBombingAction.OnEndFunction();
                }
                // Returning reuses the jet movement with RTBAction set and the flag as its target.
                m_JetMovement.RTBAction = true;
                m_JetMovement.AssignedTarget = FlightFlag;
                MovementAction.OnExecute();
                break;
            case FlyVehicleState.Surrounding:
                m_JetMovement.OnEndFunction();
                SurroundMoveAction.SurroundTarget = FlightFlag;
                SurroundMoveAction.OnExecute();
               
                if (AtkAction)
                {
                    AtkAction.OnExecute();
                }
                // Bombing runs only while BombingPermitOfLv3 is set; otherwise it is explicitly
                // ended.
                if (MyACAb.BombingPermitOfLv3)
                {
                    RandomBombingAction.OnExecute();
                }
                else
                {
                    RandomBombingAction.OnEndFunction();
                }
                break;
        }
    }

    protected virtual void CorrectValueOfZ()
    {
        float tempZvalue = transform.position.z;
        // Subtracting the current z sets position.z to exactly 0, so (1,2,-0.3) becomes (1,2,0).
        transform.position += new Vector3(0, 0, -tempZvalue);
    }
    
    public  void ReceiveNewTargetFromAC(GameObject go)
    {
        MyTargetObj = go;
        CurTargetEnermy = MyTargetObj.GetComponent<Enemy>();
        // FireCmd is raised for the new target. A craft orbiting the flag restarts its approach,
        // while craft in other states keep their state.
        FireCmd = true;
        if (FlyVehState == FlyVehicleState.Surrounding)
        {
            ChangeJetState( FlyVehicleState.FlyingToFlag);
        }
    }

    /// <summary>
    /// States handled by ChangeJetState.
    /// </summary>
    public enum FlyVehicleState
    {
        FlyingToFlag,
        Surrounding,
        ReturnToBase,
        Locked
    }
}
