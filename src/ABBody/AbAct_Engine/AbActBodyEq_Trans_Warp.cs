/*
 * Moves the player instantly along the aim or weapon direction. The distance is fixed, equal to
 * the cursor distance, or the cursor distance capped at a maximum. ExecuteAction picks the
 * distance and direction, then tests the landing spot with CheckWarpWithCapCollider. Only if that
 * test fails does CheckWarpWithRay shorten m_ActuTransportDis against ObsLayer hits, and the
 * resulting distance is then applied to the transform. MaxTransportDis is clamped to
 * TransMaxDisUpperLimit, and OriTransportDis keeps the clamped starting value, so rate changes
 * always scale from it and not from an already scaled value.
 */
using UnityEngine;

public class AbActBodyEq_Trans_Warp : BodyEqAbAction
{
    // 数值
    public enum TypeOfTransportDis
    {
        FixedDis, AccordingCursor, WithMaxRange,        
    }
    //一次性传输的最大距离计算类型
    [Tooltip("最大传输距离设定类型")]
    public TypeOfTransportDis TransportDisType;
    [Tooltip("最大传输移动距离")]
    public float MaxTransportDis; // 一次传输的最大距离
    protected float OriTransportDis; // 对传输距离进行修正时使用  
    protected float m_ActuTransportDis; // 实际传输距离
    protected CapsuleCollider m_RelCollider; // 角色collider
    protected BoxCollider m_BasePointCollider; // 角色BasePoint Collider
    protected float TransMaxDisUpperLimit = 24f; // 最大可移动距离上限

    // 传输移动方向类型
    public enum TypeOfTransVec
    { 
        AimVec, 
        WeaponVec,
    }
    [Tooltip("传输移动方向类型")]
    public TypeOfTransVec TransVecType;
    protected Vector3 m_CurTransVec; // 当前传输移动方向

    // 阻碍layer
    [Tooltip("传输中断层级")]
    public LayerMask ObsLayer;

    // 脱离effect结束的等待指针
    protected WaitForSeconds TransportedEffectDely;

    protected Buff m_InviBuff4Hide;
    protected Vector3 m_TargetPos; // 传输目标点
    private Transform m_tempEffectTran;
    private Vector3 m_crossRight;
    protected RaycastHit m_RayInfor;
    private Vector3 m_endPos;
    private float m_actuWorkDis;
    protected Quaternion m_ZeroQuater = Quaternion.Euler(0f, 0f, 0f);
    /// <summary>
    /// Ray origins reused on every warp: the centre, and one collider radius to each side of the
    /// warp direction.
    /// </summary>
    private Vector3[] m_startPosArr = new Vector3[3];
    private RaycastHit[] rayInforArray = new RaycastHit[3];
    protected Vector3 m_BoxCheckHalfSize_CheckWarp = Vector3.zero;
    protected Vector3 m_BasePos = Vector3.zero;
    protected Vector3 m_StartPos_CheckWarp = Vector3.zero;
    protected Vector3 m_EndPos_CheckWarp = Vector3.zero;



    //------------------------------------
    // 总初始化
    public override void TotalInitAbAction(BasicAbility ab)
    {
        base.TotalInitAbAction(ab);

        // Clamping happens before the copy, so OriTransportDis never exceeds the limit; for
        // example, MaxTransportDis 30 is stored as 24 in both fields.
        CheckTransDisLimit();
        OriTransportDis = MaxTransportDis;

        m_RelCollider = MyPlayer.RigiCollider.GetComponent<CapsuleCollider>();
        m_BasePointCollider = MyPlayer.BasePoint.GetComponent<BoxCollider>();
    }
    // 执行Action
    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        // 传输距离
        switch (TransportDisType)
        {
            case TypeOfTransportDis.AccordingCursor:
                {
                    // AccordingCursor also overwrites MaxTransportDis, so the inspector value is
                    // replaced by the last cursor distance until RecoverTransDisToOrigin or a rate
                    // update resets it.
                    MaxTransportDis = Vector3.Distance(MyPlayer.transform.position, MyPlayer.MyCursorWorldPos);
                    m_ActuTransportDis = MaxTransportDis;
                }
                break;
            case TypeOfTransportDis.WithMaxRange:
                {
                    m_ActuTransportDis = Vector3.Distance(MyPlayer.transform.position, MyPlayer.MyCursorWorldPos);
                    // Example: a cursor 30 units away with MaxTransportDis 12 gives 12, while a
                    // cursor 5 units away gives 5.
                    m_ActuTransportDis = (m_ActuTransportDis >= MaxTransportDis) ? MaxTransportDis : m_ActuTransportDis;
                }
                break;

            case TypeOfTransportDis.FixedDis:
                {
                    m_ActuTransportDis = MaxTransportDis;
                }
                break;

            default:
                break;
        }

        // 传输方向
        switch (TransVecType)
        {
            case TypeOfTransVec.AimVec:
                m_CurTransVec = MyPlayer.AimTargetDir.normalized;
                break;

            case TypeOfTransVec.WeaponVec:
                m_CurTransVec = MyPlayer.WeaponAimDir.normalized;
                break;

            default:
                break;
        }

        // If the landing spot passes every check, the full distance is kept. Otherwise the ray
        // check trims it, with the collider radius added to the ray length so the body's edge is
        // covered.
        if (CheckWarpWithCapCollider())
        {
            
        }
        else
        {
            CheckWarpWithRay(m_RelCollider.radius);
        }
      
        // Uses the distance as possibly reduced by CheckWarpWithRay, not the full-distance
        // m_BasePos.
        m_TargetPos = MyPlayer.transform.position + m_ActuTransportDis * m_CurTransVec;
        MyPlayer.transform.position = m_TargetPos;
    }


    protected bool CheckWarpWithCapCollider()
    {        
        m_BasePos = m_ActuTransportDis * m_CurTransVec + MyPlayer.transform.position; // point收束面的位置

        // The capsule spans z -10 to z +10 through the landing point, so the overlap test covers
        // the whole depth column and not just the play plane.
        m_StartPos_CheckWarp = m_BasePos + new Vector3(0f, 0f, -10f);
        m_EndPos_CheckWarp = m_BasePos + new Vector3(0f, 0f, 10f);

        
        // The ray starts 10 units back on z at the BasePoint height and runs 20 forward through
        // the landing point, hitting only layer bit 18. The collider it hits must be in the room's
        // ground list.
        if (Physics.Raycast(m_BasePos + new Vector3(0f,m_BasePointCollider.transform.localPosition.y, -10f), Vector3.forward, out m_RayInfor, 
            20f, 1 << 18))
        {
            // 是否位于地块上
            if (MyPlayer.RelativeDungRoom.RoomGroundCollList.Contains(m_RayInfor.collider))
            {
                // The spot must also be free of layer bit 22 in a BasePoint-sized box 10 deep, and
                // free of layer bit 11 in the capsule; failing either returns false.
                if (!Physics.CheckBox(m_BasePos + new Vector3(0f, m_BasePointCollider.transform.localPosition.y, 0f),
                    0.5f * new Vector3(m_BasePointCollider.size.x, m_BasePointCollider.size.y, 10f),
                    m_ZeroQuater, 1 << 22))
                {
                    if (!Physics.CheckCapsule(m_StartPos_CheckWarp, m_EndPos_CheckWarp,
                                m_RelCollider.radius, 1 << 11))
                    {
                        return true;
                    }
                }
            }
        }  
        
        return false;
    }
    protected void CheckWarpWithRay(float addDis)
    {
        // Crossing a direction in the XY plane with forward gives a sideways vector in the same
        // plane, scaled here to the collider radius.
        m_crossRight = Vector3.Cross(m_CurTransVec, Vector3.forward).normalized * m_RelCollider.radius;
        m_startPosArr[0] = MyPlayer.transform.position;
        m_startPosArr[1] = MyPlayer.transform.position + m_crossRight;
        m_startPosArr[2] = MyPlayer.transform.position - m_crossRight;
        float _reqDis = m_ActuTransportDis;
        // Rays are longer than the request by addDis, so a wall just past the target still counts
        // as a hit.
        m_actuWorkDis = _reqDis + addDis;

        float _minDis = m_actuWorkDis + 100f;
        int _minIndex = -1;


        for (int i = 0; i < m_startPosArr.Length; i++)
        { 
            Debug.DrawLine(m_startPosArr[i], m_startPosArr[i] + m_actuWorkDis * m_CurTransVec, Color.cyan);
            if (Physics.Raycast(m_startPosArr[i], m_CurTransVec, out rayInforArray[i], m_actuWorkDis, ObsLayer))
            {
                // By the end of the loop this holds the nearest hit distance of the three rays,
                // because a farther hit is replaced by the current minimum.
                m_ActuTransportDis = Vector3.Distance(m_startPosArr[i], rayInforArray[i].point);

                if (m_ActuTransportDis < _minDis)
                {
                    _minDis = m_ActuTransportDis;
                    _minIndex = i;
                }
                else 
                {
                    m_ActuTransportDis = _minDis;
                }
            }
        }

        m_ActuTransportDis = (_minIndex != -1) ? m_ActuTransportDis : _reqDis;

        // 距离校正
        if (_minIndex != -1)
        {
            // Backs off from the hit by radius plus 0.1. For example, radius 0.5 with a hit at 5
            // gives 4.4, and a hit at 0.4 gives 0.
            if (m_ActuTransportDis > m_RelCollider.radius + 0.1f)
            {
                m_ActuTransportDis -= (m_RelCollider.radius + 0.1f);
            }
            else
            {
                m_ActuTransportDis = 0f;
            }
        }
        else
        {
            m_ActuTransportDis = _reqDis;
        }


        // 目标点位置修正
        m_endPos = MyPlayer.transform.position + m_ActuTransportDis * m_CurTransVec
            + new Vector3(0f, m_BasePointCollider.transform.localPosition.y, 0f);


        // 造成重叠则不移动
        if (Physics.CheckBox(m_endPos, 0.5f * new Vector3(m_BasePointCollider.size.x, m_BasePointCollider.size.y, 10f),
            m_ZeroQuater,ObsLayer))
        {
            // Any ObsLayer overlap at the end point cancels the move entirely.
            m_ActuTransportDis = 0f;
        }
    }

    /// <summary>
    /// 根据速度变化程度，修改传输最大距离
    /// </summary>
    public void UpdateTransMaxDisByRate(float rate)
    {
        // Scales from the stored original: original 10 at rate 1.5 gives 15, and original 20 at
        // rate 1.5 gives 30, which is clamped to 24.
        MaxTransportDis = OriTransportDis * rate;
        CheckTransDisLimit();
    }
    protected void CheckTransDisLimit()
    {
        if (MaxTransportDis > TransMaxDisUpperLimit)
        {
            MaxTransportDis = TransMaxDisUpperLimit;
        }
    }
    public void RecoverTransDisToOrigin()
    {
        MaxTransportDis = OriTransportDis;
    }

    // 被强制中止的行动
    public override void FailureAction()
    {
        base.FailureAction();
    }

    // 行动停止
    public override void SuspendAction()
    {
        base.SuspendAction();
    }
}
