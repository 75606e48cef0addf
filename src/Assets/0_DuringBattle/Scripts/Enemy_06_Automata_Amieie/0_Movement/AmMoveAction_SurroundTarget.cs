/*
 * Movement action that makes an automata fly around SurroundTarget. OnExecute registers it with
 * the automata's manager for per-tick updates, and OnEndFunction unregisters it. Each tick
 * measures the distance and direction to the target, steers a forward vector toward a guide vector
 * at a capped turn rate, moves along the forward vector and faces the automata that way. The guide
 * is chosen from the distance measured as a multiple of SurroundBorderDis. At two or more
 * multiples the guide points straight at the target. From one to two multiples the automata takes
 * random outer turns, and at half a multiple or less it may take random inner turns. Each turn
 * lasts at most m_MaxTurningTime.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class AmMoveAction_SurroundTarget : BasicAutomataMoveAction
{
    public enum FlyVehicleTurningState
    {
        Straightly,
        InTurning
    }

    public enum LastTurnCircleType
    {
        Inner,
        Outer
    }

    public enum LastTurnClockType
    {
        Null,
        Clockwise,
        AntiClockwise
    }

    [HideInInspector]
    public FlyVehicleTurningState FlyVehTurnState;
    [HideInInspector]
    public LastTurnCircleType LastTurnPos;
    [HideInInspector]
    public LastTurnClockType LastTurnClock;

    [TooltipAttribute("外圈转向角度绝对值")]
    public float OuterRotateAngle;
    [TooltipAttribute("内圈转向角度绝对值")]
    public float InnerRotateAngle;
    /// <summary>
    /// Whether a new inner turn may start on this tick; it is rolled again on every tick within the
    /// inner band.
    /// </summary>
    protected bool ContinuityInnrtTurn = false;
    /// <summary>
    /// Seconds spent in the current turn. It only accumulates while InTurning and is reset when a
    /// turn times out.
    /// </summary>
    protected float m_PassedTuringTime = 0f;

    /// <summary>
    /// Used as the maximum angle in radians per second passed to Vector3.RotateTowards.
    /// </summary>
    [TooltipAttribute("无人机自身朝向旋转速度（弧度）")]
    public float AmSelfRotateSpd;

    [TooltipAttribute("饶旋中心点")]
    public Vector3 TargetPos;
    [TooltipAttribute("绕旋中心目标")]
    public Transform SurroundTarget;
    protected float m_DisBtwTarget;
    [TooltipAttribute("移动速度")]
    public float MoveSpeed;
    [TooltipAttribute("环绕转向临界距离")]
    public float SurroundBorderDis = 2f;
    /// <summary>
    /// Absolute distance used by CheckDistance; it is not scaled by SurroundBorderDis.
    /// </summary>
    protected float ChaseFlagBorderDis = 3.5f;

    /// <summary>
    /// Both chances are percentages compared against a roll of 1 to 100.
    /// </summary>
    protected int ContinuityInnerTurnChance = 30;
    protected int InnerTurnChance = 50;

    protected Vector3 m_ForwardVec;
    protected Vector3 m_GuideVec;
    protected float m_RotateAngle;
    protected Vector3 m_ToTargetVec;

    protected float m_MaxTurningTime = 1.2f;

    public override void OnExecute()
    {
        base.OnExecute();

        // Forward and guide both start at the automata's up vector, so the first tick does not
        // turn.
        m_ForwardVec = RelativeAutomata.transform.up;
        m_GuideVec = m_ForwardVec;

        RelativeAutomata.GetManager().AddUpdatingAct(this);
    }

    public override void OnUpdateFunction(float deltaTime)
    {
        m_DisBtwTarget = Vector3.Distance(RelativeAutomata.transform.position, SurroundTarget.position);
        m_ToTargetVec = (SurroundTarget.transform.position - RelativeAutomata.transform.position).normalized;

        AdjustForward(deltaTime);

        RelativeAutomata.transform.position += m_ForwardVec * deltaTime * MoveSpeed;

        ChangeAMTowardVec(m_ForwardVec);
    }

    public override void OnEndFunction()
    {
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
    }

    protected virtual void AdjustForward(float deltaTime)
    {
        // Distance expressed in multiples of SurroundBorderDis. With SurroundBorderDis 2, a
        // distance of 5 gives 2.5 and the automata heads straight in. A distance of 3 gives 1.5
        // and an outer turn. A distance of 0.8 gives 0.4 and a possible inner turn. Distances from
        // 1 up to but not including 2 give 0.5 to 1, which starts no new turn.
        float dis = m_DisBtwTarget / SurroundBorderDis;

        float offsetAngle = Vector3.Angle(m_ForwardVec, m_GuideVec);
        // Once forward is within 0.5 degrees of the guide, it snaps onto the guide and the state
        // becomes Straightly, which allows a new turn to start.
        if (offsetAngle <= 0.5f)
        {
            m_ForwardVec = m_GuideVec;
            FlyVehTurnState = FlyVehicleTurningState.Straightly;
        }

        if (dis >= 1f)
        {
            if (dis < 2f)
            {
                if (FlyVehTurnState == FlyVehicleTurningState.Straightly)
                {
                    FlyVehTurnState = FlyVehicleTurningState.InTurning;
                    LastTurnPos = LastTurnCircleType.Outer;
                    // A random angle in the range ±OuterRotateAngle. Positive angles about -Z are
                    // recorded as Clockwise, all others as AntiClockwise.
                    m_RotateAngle = Random.Range(-OuterRotateAngle, OuterRotateAngle);
                    LastTurnClock = m_RotateAngle > 0 ? LastTurnClockType.Clockwise : LastTurnClockType.AntiClockwise;
                    // The guide is the direction to the target rotated by the angle, so the
                    // automata flies off to one side of the target rather than at it.
                    m_GuideVec = Quaternion.AngleAxis(m_RotateAngle, -Vector3.forward) * m_ToTargetVec;
                }
            }
            else
            {
                // Beyond two multiples, any turn is dropped and the guide points straight at the
                // target.
                FlyVehTurnState = FlyVehicleTurningState.Straightly;
                LastTurnPos = LastTurnCircleType.Outer;
                m_GuideVec = m_ToTargetVec;
            }
        }
        else if (dis <= 0.5f)
        {
            // Integer Random.Range excludes its maximum, so the roll is 1 to 100 and
            // InnerTurnChance 50 means a 50% chance.
            int switchVal = Random.Range(1, 101);
            if (switchVal <= InnerTurnChance)
            {
                int continueInnerTurnVal = Random.Range(1, 101);
                // A turn after an outer turn is always allowed. Right after an inner turn, it
                // needs a second roll of 30 or less, so a repeat inner turn starts with 0.5 × 0.3
                // = 15% chance per tick.
                if (LastTurnPos == LastTurnCircleType.Inner)
                {
                    if (continueInnerTurnVal <= ContinuityInnerTurnChance)
                    {
                        ContinuityInnrtTurn = true;
                    }
                    else
                    {
                        ContinuityInnrtTurn = false;
                    }
                }
                else
                {
                    ContinuityInnrtTurn = true;
                }

                // The rolls happen every tick, but a turn only starts when the automata is flying
                // straight.
                if (FlyVehTurnState == FlyVehicleTurningState.Straightly && ContinuityInnrtTurn)
                {
                    FlyVehTurnState = FlyVehicleTurningState.InTurning;
                    LastTurnPos = LastTurnCircleType.Inner;
                    m_RotateAngle = Random.Range(-InnerRotateAngle, InnerRotateAngle);
                    LastTurnClock = m_RotateAngle > 0 ? LastTurnClockType.Clockwise : LastTurnClockType.AntiClockwise;
                    m_GuideVec = Quaternion.AngleAxis(m_RotateAngle, -Vector3.forward) * m_ToTargetVec;
                }
            }
        }

        if (FlyVehTurnState == FlyVehicleTurningState.InTurning)
        {
            if (m_PassedTuringTime < m_MaxTurningTime)
            {
                m_PassedTuringTime += deltaTime;
                // The guide is rebuilt from the target's current direction on each tick, so the
                // side offset follows a moving target. After 1.2 s the turn ends and the guide
                // becomes the current forward vector.
                m_GuideVec = Quaternion.AngleAxis(m_RotateAngle, -Vector3.forward) * m_ToTargetVec;
            }
            else
            {
                m_PassedTuringTime = 0f;
                FlyVehTurnState = FlyVehicleTurningState.Straightly;
                m_GuideVec = m_ForwardVec;
            }
        }

        // For example, 3 rad/s at a step of 0.02 s allows 0.06 rad, about 3.4 degrees. A magnitude
        // delta of 0 keeps the vector's length unchanged.
        float radCount = AmSelfRotateSpd * deltaTime;

        m_ForwardVec = Vector3.RotateTowards(m_ForwardVec, m_GuideVec, radCount, 0f);
    }

    /// <summary>
    /// Uses the distance from the last update tick and calls OnDistanceTarget when it is at least
    /// 3.5.
    /// </summary>
    public void CheckDistance()
    {
        if (m_DisBtwTarget >= ChaseFlagBorderDis)
        {
            OnDistanceTarget();
        }
    }

    /// <summary>
    /// Hook for subclasses; it does nothing here.
    /// </summary>
    public virtual void OnDistanceTarget() { }
}
