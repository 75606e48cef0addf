/*
 * Moves a follower automaton after a follow anchor and decides when it should chase or stay put.
 * Update reads AttendentAmState on every frame. In Chasing, the automaton glides toward the anchor
 * and checks whether it has arrived. In Normal, it either keeps gliding or watches its distance to
 * the Summoner. RecieveMyFollowAnchor has to run before chasing starts, because it sets the
 * anchor, snaps the automaton onto it and switches to Chasing. Calling back clears the anchor.
 */
using UnityEngine;

//可移动跟随型基础AM
public class AttendentAm : Automata
{
    /// <summary>
    /// Null makes Update do nothing. Chasing moves toward the anchor until arrival. Normal either
    /// follows or watches the owner distance, depending on NeedFollow.
    /// </summary>
    public enum StateOfAttendentAm
    {
        Null,
        Chasing,
        Normal,
    }
    //
    public enum TypeOfAttend
    {
        PetLike,
    }
    //
    public enum TypeOfFollowAnchor
    {
        Top,
        Front,
        Back,
    }
    //
    [Header("AttendentAm")][Tooltip("跟随形式")]
    public TypeOfAttend AttendType;
    // 跟随锚点位置
    [Tooltip("跟随锚点位置分类")]
    public TypeOfFollowAnchor FollowAnchorType;
    // 当前基础粘连状态Am状态判定
    public StateOfAttendentAm AttendentAmState;
    /// <summary>
    /// This is squared before it is compared, so 8 becomes 64.
    /// </summary>
    [Tooltip("跟随临界距离（与主人超出该距离则停止当前工作并跟随）")]
    public float FollowBorderDis = 8f; 
    //
    protected float m_passedCheckFollowTime;
    /// <summary>
    /// This is the number of seconds between owner-distance checks, counted by
    /// m_passedCheckFollowTime.
    /// </summary>
    protected float CheckFollowBreakTime = 0.25f;
    protected float m_SqrDisBtwAnchor;
    //
    protected float m_passedCheckAnchorDisTime;
    /// <summary>
    /// This is the number of seconds between arrival checks, counted by m_passedCheckAnchorDisTime.
    /// </summary>
    protected float CheckAnchorDisBreakTime = 0.15f;
    //
    [HideInInspector]
    public Transform FollowAnchor;
    [Tooltip("跟随的平滑时间参数")]
    public float AttendSmoothTime;
    //
    [Tooltip("自我移动的速度")]
    public float MoveSpeed = 5f;
    //
    protected bool NeedFollow = true;
    //
    protected Vector3 m_velocity = Vector3.zero;
    //
    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Each timer starts at its interval, so the first check fires on the first frame it runs
        // instead of one interval later.
        m_passedCheckFollowTime = CheckFollowBreakTime;
        m_passedCheckAnchorDisTime = CheckAnchorDisBreakTime;
        // The smoothing time is raised to at least 0.3 seconds, so a value such as 0.1 becomes
        // 0.3.
        if (AttendSmoothTime < 0.3f)
        {
            AttendSmoothTime = 0.3f;
        }
    }
    //
    protected override void OnDespawned()
    {
        base.OnDespawned();
    }
    //
    protected override void Update()
    {
        base.Update();
        switch (AttendentAmState)
        {
            case StateOfAttendentAm.Chasing:
                AttendOwner();
                CheckDisBtwAnchor();
                break;
            case StateOfAttendentAm.Normal:
                if (!NeedFollow)
                {
                    CheckDisBtwOwner();
                }
                else
                {
                    AttendOwner();
                }
                break;
            case StateOfAttendentAm.Null:
                break;
            default:
                break;
        }
    }
    //
    public virtual void AdjustAsOwnerToward()
    {
        // While the automaton is Working, it keeps its current facing instead of copying the
        // owner's.
        if (AMTotalState == TotalStateOfAM.Working)
        {
            return;
        }
        switch (RelativePlayer.CharaToward)
        {
            case BasicAvatar.CharacterToward.Left:
                FlipAttendant(FaceOfHorizon.Left);
                break;
            case BasicAvatar.CharacterToward.Right:
                FlipAttendant(FaceOfHorizon.Right);
                break;
            default:
                break;
        }
    }
    //
    public virtual void RecieveMyFollowAnchor(Transform anchor)
    {
        FollowAnchor = anchor;
        AttendentAmState = StateOfAttendentAm.Chasing;
        // The automaton is snapped onto the anchor so chasing starts from there. The anchor must
        // not be null at this point.
        transform.position = FollowAnchor.position;
        NeedFollow = true;
        AdjustAsOwnerToward();
    }
    //
    protected void CheckDisBtwOwner()
    {
        m_passedCheckFollowTime += Time.deltaTime;
        if (m_passedCheckFollowTime >= CheckFollowBreakTime)
        {
            m_passedCheckFollowTime = 0f;
            // Squared distances skip the square root. For example, an owner 9 units away gives 81,
            // which is at least 8² = 64, so work is suspended and chasing begins.
            m_SqrDisBtwOwner =
                Vector3.SqrMagnitude(Summoner.transform.position - transform.position);
            if (m_SqrDisBtwOwner >= Mathf.Pow(FollowBorderDis, 2))
            {
                SuspendWorking();
                AttendentAmState = StateOfAttendentAm.Chasing;
            }
        }
    }
    //
    protected void CheckDisBtwAnchor()
    {
        m_passedCheckAnchorDisTime += Time.deltaTime;
        if (m_passedCheckAnchorDisTime >= CheckAnchorDisBreakTime)
        {
            m_passedCheckAnchorDisTime = 0f;
            m_SqrDisBtwAnchor =
                Vector3.SqrMagnitude(FollowAnchor.transform.position - transform.position);
            // The automaton has arrived when it is within 0.3 units, which is 0.09 squared. It
            // must also be Idle, so a working automaton stays in Chasing.
            if (m_SqrDisBtwAnchor <= Mathf.Pow(0.3f, 2) && AMTotalState == TotalStateOfAM.Idle)
            {
                AttendentAmState = StateOfAttendentAm.Normal;
            }
        }
    }
    //
    public virtual void AttendOwner()
    {
        if (FollowAnchor == null || NeedFollow == false)
        {
            return;
        }
        // m_velocity is carried across frames by ref so SmoothDamp can ease toward the anchor over
        // roughly AttendSmoothTime seconds.
        transform.position = Vector3.SmoothDamp(transform.position, FollowAnchor.position, ref m_velocity, AttendSmoothTime);
    }
    //
    public override void ReAssignOriPos()
    {
        // This puts the automaton back on its anchor, so FollowAnchor must already be set.
        transform.position = FollowAnchor.position;
    }
    //
    public override void OnCalledOutEnd()
    {
        base.OnCalledOutEnd();
        // Once the call-out finishes, the automaton moves straight to Normal without going through
        // Chasing first.
        AttendentAmState = StateOfAttendentAm.Normal;
    }
    //
    public override void OnCalledBackEnd()
    {
        if (FollowAnchor)
        {
            // The anchor is released before the base call-back runs, so a later follow needs
            // RecieveMyFollowAnchor again.
            FollowAnchor = null;
        }
        base.OnCalledBackEnd();
    }
}
