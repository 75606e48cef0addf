/*
 * Moves an attendant automata toward a follow anchor near its owner, using a small state machine
 * run from LateUpdate. In Chasing it eases the automata toward the anchor, and every 0.15 s it
 * checks for arrival: once it is within 0.3 units and the automata is Idle, the state returns to
 * Normal. In Normal with NeedFollow set it keeps easing toward the anchor. When NeedFollow is off,
 * it checks every 0.25 s whether the summoner is FollowBorderDis or farther away, and if so
 * suspends work and switches to Chasing. Setup happens in OnInitFunction or OnExecute depending on
 * WorkOnInit, and registers with the manager's update list and the player's flip list; end,
 * suspend and pause take those registrations back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutomataAttendantFollowAction : BasicAutomataMoveAction
{
    /// <summary>
    /// Compared squared against a squared distance, so the default 8 becomes a threshold of 64.
    /// </summary>
    [Tooltip("跟随临界距离（与主人超出该距离则停止当前工作并跟随）")]
    public float FollowBorderDis=8;

    [Header("AttendentAm")]
    [Tooltip("跟随形式")]
    public TypeOfAttend AttendType;

    [Tooltip("是否使用自定义锚点（使用则不从AMManager进行分配锚点")]
    public bool CustomAnchor;

    [Tooltip("跟随锚点位置分类")]
    public TypeOfFollowAnchor FollowAnchorType;

    /// <summary>
    /// Interval between owner-distance checks in the Normal state; the anchor check below uses its
    /// own shorter interval.
    /// </summary>
    protected float CheckFollowBreakTime=0.25f;

    protected float CheckAnchorDisBreakTime = 0.15f;

    public StateOfAttendentAm AttendentAmState;

    /// <summary>
    /// Starts at the full interval in OnSpawned, so the first CheckDisBtwOwner call measures at
    /// once instead of waiting 0.25 s.
    /// </summary>
    protected float m_passedCheckFollowTime;

    protected float m_SqrDisBtwAnchor;

    public bool NeedFollow=true;

    /// <summary>
    /// Carried between frames by reference so SmoothDamp keeps a continuous speed instead of
    /// restarting each frame.
    /// </summary>
    protected Vector3 m_velocity = Vector3.zero;

    protected float m_passedCheckAnchorDisTime;

    protected float m_SqrDisBtwOwner;

    [Tooltip("跟随的平滑时间参数")]
    public float AttendSmoothTime;

    [HideInInspector]
    public Transform FollowAnchor;

    /// <summary>
    /// Priming both timers to their intervals makes the first check in each state run on its first
    /// frame. Smooth times under 0.3 are raised, e.g. 0.1 becomes 0.3.
    /// </summary>
    protected void OnSpawned() {
        m_passedCheckFollowTime = CheckFollowBreakTime;
        m_passedCheckAnchorDisTime = CheckAnchorDisBreakTime;

        if (AttendSmoothTime<0.3) {
            AttendSmoothTime = 0.3f;
        }
    }

    #region Updates--------------------------------------------------------------------

    /// <summary>
    /// Left empty because following is driven by LateUpdate rather than the manager's update call.
    /// </summary>
    public override void OnUpdateFunction(float deltaTime) {
    }

    //follow update..
    protected virtual void LateUpdate() {
        // Runs once per frame; the Null state falls through and does nothing.
        switch (AttendentAmState) {
            case StateOfAttendentAm.Chasing:
                AttendOwner();
                
                // Runs right after the move, so arrival is judged on this frame's position.
                CheckDisBtwAnchor();
                break;
            case StateOfAttendentAm.Normal:
                // NeedFollow is false while AssignPosToAnchor waits, so during that pause the
                // owner distance check runs instead of movement.
                if (!NeedFollow)
                {
                    CheckDisBtwOwner();
                }
                else
                {
                    AttendOwner();
                }
                break;
        }
    }
    #endregion


    #region initAndLogic-------------------------------------
    //调整朝向与玩家一致
    public virtual void AdjustAsOwnerToward() {
        // A working automata keeps its current facing so work is not flipped mid-action.
        if (RelativeAutomata.AMTotalState==Automata.TotalStateOfAM.Working) {
            return;
        }

        // Only Left and Right are handled; any other facing value leaves the automata as it is.
        switch (RelativeAutomata.RelativePlayer.CharaToward) {
            case BasicAvatar.CharacterToward.Left:
                RelativeAutomata.FlipAttendant(Automata.FaceOfHorizon.Left);
                break;
            case BasicAvatar.CharacterToward.Right:
                RelativeAutomata.FlipAttendant(Automata.FaceOfHorizon.Right);
                break;
        }
    }

    public virtual void RecieveMyFollowAnchor(Transform anchor) {
        // A null anchor is ignored, leaving state, position and NeedFollow unchanged.
        if (!anchor) {
            return;
        }

        FollowAnchor = anchor;
        AttendentAmState = StateOfAttendentAm.Chasing;
        // Snapping onto the anchor puts the distance at zero, so the next anchor check returns the
        // state to Normal if the automata is Idle.
        RelativeAutomata.transform.position = FollowAnchor.position;
        NeedFollow = true;
        AdjustAsOwnerToward();
    }

    protected void CheckDisBtwOwner() {
        // Uses Time.deltaTime directly, since LateUpdate has no delta parameter.
        m_passedCheckFollowTime += Time.deltaTime;

        if (m_passedCheckFollowTime >= CheckFollowBreakTime) {
            m_passedCheckFollowTime = 0;

            // Squared distance avoids a square root. For example, a summoner 9 units away gives
            // 81, which reaches the default 64 and triggers a chase.
            m_SqrDisBtwOwner = Vector3.SqrMagnitude(RelativeAutomata.Summoner.transform.position - RelativeAutomata.transform.position);

            if (m_SqrDisBtwOwner >= Mathf.Pow(FollowBorderDis, 2)) {
                RelativeAutomata.SuspendWorking();
                AttendentAmState = StateOfAttendentAm.Chasing;
            }

        }
    }

    protected void CheckDisBtwAnchor() {
        // Without an anchor the automata stays in Chasing, because arrival can never be measured.
        if (FollowAnchor==null) {
            return;
        }

        m_passedCheckAnchorDisTime += Time.deltaTime;

        if (m_passedCheckAnchorDisTime >= CheckAnchorDisBreakTime) {
            m_passedCheckAnchorDisTime = 0;
            m_SqrDisBtwAnchor = Vector3.SqrMagnitude(FollowAnchor.transform.position - RelativeAutomata.transform.position);

                // 0.3 units squared is 0.09. Both conditions must hold, so a working automata
                // keeps chasing even after it has reached the anchor.
                if ((m_SqrDisBtwAnchor <= Mathf.Pow(0.3f, 2))
                && (RelativeAutomata.AMTotalState == Automata.TotalStateOfAM.Idle))
                {
                    AttendentAmState = StateOfAttendentAm.Normal;
                }
        }
        
    }

    public virtual void AttendOwner() {
        if (FollowAnchor==null || !NeedFollow) {
            return;
        }

        // SmoothDamp reaches the anchor in roughly AttendSmoothTime seconds and keeps tracking it
        // as it moves.
        RelativeAutomata.transform.position = Vector3.SmoothDamp(RelativeAutomata.transform.position, FollowAnchor.position, ref m_velocity, AttendSmoothTime);

    }

    public virtual void ReAssignOriPos() {
        // Used when work resumes, to snap back onto the anchor after a short delay.
        StartCoroutine(AssignPosToAnchor());
    }

    IEnumerator AssignPosToAnchor() {
        // Clearing NeedFollow stops AttendOwner for 0.1 s. The automata then jumps straight to the
        // anchor and following resumes.
        NeedFollow = false;
        yield return new WaitForSeconds(0.1f);
        RelativeAutomata.transform.position = FollowAnchor.position;
        NeedFollow = true;
    }
    //------------------------------------------------------

    public override void OnInitFunction() {
        // State starts as Normal. Only the custom-anchor path below moves it to Chasing.
        MotionType = TypeOfMotion.Attendant;
        AttendentAmState = StateOfAttendentAm.Normal;
        // With WorkOnInit the setup runs here; otherwise OnExecute runs the same steps, so each
        // one happens only once.
        if (WorkOnInit) {
            if (!CustomAnchor) {
                // The next line reads FollowAnchor.position, so this assignment must leave
                // FollowAnchor set.
                RelativeAutomata.GetManager().RandomAssignAnchorForAm(this);
                RelativeAutomata.transform.position = FollowAnchor.position;
            }
            else {
                // A custom anchor is the inspector-set FollowAnchor. Passing it through
                // RecieveMyFollowAnchor snaps onto it and enters Chasing.
                RecieveMyFollowAnchor(FollowAnchor);
            }

            RelativeAutomata.GetManager().AddUpdatingAct(this);
            RelativeAutomata.RelativePlayer.AddToFilpAutomata(this);
        }
    }

    public override void OnExecute() {
        // Skipped when OnInitFunction already did the setup, which avoids registering twice.
        if (!WorkOnInit) {

            if (!CustomAnchor) {
                RelativeAutomata.GetManager().RandomAssignAnchorForAm(this);
                RelativeAutomata.transform.position = FollowAnchor.position;
            }
            else {
                RecieveMyFollowAnchor(FollowAnchor);
            }

            RelativeAutomata.GetManager().AddUpdatingAct(this);
            RelativeAutomata.RelativePlayer.AddToFilpAutomata(this);

        }

    }

    public override void OnEndFunction() {
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
        RelativeAutomata.RelativePlayer.RemoveFilpAutomata(this);
        // Only anchors handed out by the manager are returned to it. Stopping coroutines first
        // keeps a pending AssignPosToAnchor from reading the anchor after it is cleared.
        if (FollowAnchor && !CustomAnchor) {
            StopAllCoroutines();
            RelativeAutomata.GetManager().DespawnFollowAnchor(FollowAnchor);
            FollowAnchor = null;
        }
        
    }

    /// <summary>
    /// Only the update registration is removed; the flip list entry and the anchor are kept for a
    /// later resume.
    /// </summary>
    public override void OnSuspendFunction() {
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
    }

    public override void OnPauseWork()
    {
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
    }

    /// <summary>
    /// Re-registers, then resnaps to the anchor after the 0.1 s pause.
    /// </summary>
    public override void OnContinueWork()
    {
        RelativeAutomata.GetManager().AddUpdatingAct(this);
        ReAssignOriPos();
    }

    /// <summary>
    /// Null has no case in LateUpdate, so an automata in that state neither moves nor checks
    /// distances.
    /// </summary>
    public enum StateOfAttendentAm
    {
        Null,
        Chasing,
        Normal
    }

    public enum TypeOfAttend
    {
        PetLike
    }

    public enum TypeOfFollowAnchor
    {
        Top,
        Front,
        Back
    }

}
#endregion
