/*
 * Fires a ring of projectiles that radiate outward from a chosen base point. Each projectile
 * starts there, optionally pushed out along its own direction. CheckSpecificExtraCond calls
 * CheckForFallout, which sets BasePosition and IfPassedCheck. ExecuteAction then fills
 * towardVecList with FalloutDirNum directions and launches one projectile per direction from
 * BasePosition. Both steps use these shared fields, so ExecuteAction depends on an earlier
 * successful check for a current BasePosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbActLaunchProByFallout : AbActLaunchProjectile
{
    public enum OffsetOfStartPoint
    {
        OriginCenter,
        OffsetWithFixedDis,
        OffsetWithRandomDis,
    }

    public enum TypeOfBasePoint
    {
        AtOwnerPos,
        AtHitPro,
        AtTargetAva,
        AtPAbPos,
        AtOwnerAtkPos,
    }

    public enum TypeOfDeflection
    {
        Fixed,
        Random,
    }

    public enum TypeOfFallOutVec
    {
        Average,
        Random,
    }

    [Header("辐射型发射发射物")]
    [Tooltip("基准朝向偏转类型")]
    public TypeOfDeflection BaseVecDeflectionType;
    [Tooltip("各辐射方向类型")]
    public TypeOfFallOutVec FalloutVecType;
    [Tooltip("辐射中心点类型")]
    public TypeOfBasePoint BasePointType;
    protected Vector3 BasePosition;

    [Tooltip("辐射方向数量")]
    public int FalloutDirNum;
    
    /// <summary>
    /// Angle between neighbouring directions in Average mode, recomputed on each launch.
    /// </summary>
    protected float m_perAngle;
    protected float DeflectionAngle;

    [Tooltip("辐射出的Pro起点位置偏移")]
    public OffsetOfStartPoint StartPointOffset;
    [Tooltip("")]
    public float StartPOffsetBaseDis;
    /// <summary>
    /// Set only by CheckForFallout and reset to false at the start of each check.
    /// </summary>
    protected bool IfPassedCheck = false;
    protected Vector3 OriDir = Vector3.up;

    /// <summary>
    /// Reused between launches and cleared before each refill, so it holds exactly FalloutDirNum
    /// entries after DecideEveryTowardVec.
    /// </summary>
    protected List<Vector3> towardVecList = new List<Vector3>();

    public bool IfCorrectProToward = true;
    [Tooltip("")]
    public float StartPOffsetRandomRate = 0.33f;
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        #region 兼容原属性
        // Values below 2 are raised to 2, so 0 or 1 still produces two opposite directions in
        // Average mode.
        if (FalloutDirNum < 2)
            FalloutDirNum = 2;
        #endregion

    }

    protected override bool CheckSpecificExtraCond()
    {
        CheckForFallout();
        // CheckForFallout runs first even if the base condition would fail, and a failed fallout
        // check short-circuits the base check.
        return IfPassedCheck && base.CheckSpecificExtraCond();
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        //计算投射向
        DecideEveryTowardVec();
        // Cleared on every execution so an earlier ignored avatar does not carry over; AtOwnerPos
        // and AtPAbPos leave it null.
        m_IgnoredAva = null;
        switch (BasePointType)
        {
            case TypeOfBasePoint.AtHitPro:
            case TypeOfBasePoint.AtOwnerAtkPos:
            case TypeOfBasePoint.AtTargetAva:
                //不管任何pro都会无视被攻击者
                m_IgnoredAva = AvaOwnerAtked;
                break;
        }
        // Indexing is in range because DecideEveryTowardVec just added FalloutDirNum vectors.
        for (int i = 0; i < FalloutDirNum; i++)
        {
            LaunchProjectile(BasePosition, towardVecList[i]);
        }
        AfterAllProLaunched();
    }
    protected override void LaunchProjectile(Vector3 launchPos, Vector3 towardVec)
    {
        base.LaunchProjectile(launchPos, towardVec);
        // Only general projectiles are moved off the base point; other launch types keep the
        // position the base call gave them.
        if(LaunchProType == ProTypeOfLaunch.GeneralPro)
        {
            //偏移方向
            float realStartDis = StartPOffsetBaseDis;
            // Only the random mode changes the distance; the other two modes keep
            // StartPOffsetBaseDis.
            switch (StartPointOffset)
            {
                case OffsetOfStartPoint.OriginCenter:
                    break;
                case OffsetOfStartPoint.OffsetWithFixedDis:
                    break;
                case OffsetOfStartPoint.OffsetWithRandomDis:
                    // The rate field itself is clamped to 0..1, so the factor stays non-negative;
                    // base 2 with rate 0.33 gives a distance between 1.34 and 2.66.
                    if (StartPOffsetRandomRate < 0f)
                        StartPOffsetRandomRate = 0f;
                    if (StartPOffsetRandomRate > 1f)
                        StartPOffsetRandomRate = 1f;
                    realStartDis = StartPOffsetBaseDis * Random.Range(1f - StartPOffsetRandomRate, 1f + StartPOffsetRandomRate);
                    break;
            }
            // Direction vectors built in this class are unit length, so the projectile moves
            // exactly realStartDis along its own heading.
            SpawnedPro.transform.position += towardVec * realStartDis;
        }
        
    }
    protected override void AfterAllProLaunched()
    {
        base.AfterAllProLaunched();
    }

    protected override void AssignProToward(Vector3 towardVec)
    {
        //这里区分是否进行转向处理
        if (!IfCorrectProToward)
            return;
        base.AssignProToward(towardVec);
    }
    protected void CheckForFallout()
    {
        IfPassedCheck = false;
        switch (BasePointType)
        {
            case TypeOfBasePoint.AtOwnerPos:
                BasePosition = MyAvaOwner.transform.position;
                IfPassedCheck = true;
                break;
            case TypeOfBasePoint.AtHitPro:
                // Requires the passive ability to fire on a projectile hit or recycle, and that
                // projectile must be flagged to trigger it.
                if (RelativePAb)
                {
                    switch (RelativePAb.TriggerActionType)
                    {
                        case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                        case BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle:
                            if (ProWhichHitTarget && ProWhichHitTarget.IfTriggerProHitPAb)
                            {
                                BasePosition = ProWhichHitTarget.transform.position;
                                IfPassedCheck = true;
                            }
                            break;
                    }
                }
                break;
            case TypeOfBasePoint.AtTargetAva:
                if (RelativePAb)
                {
                    switch (RelativePAb.TriggerActionType)
                    {
                        case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                            if (ProWhichHitTarget && ProWhichHitTarget.IfTriggerProHitPAb)
                            {
                                // Uses the attacked avatar's position, and only for the hit
                                // trigger.
                                BasePosition = AvaOwnerAtked.transform.position;
                                IfPassedCheck = true;
                            }
                            break;
                    }
                }
                
                break;
            case TypeOfBasePoint.AtPAbPos:
                if (RelativePAb)
                {
                    BasePosition = RelativePAb.transform.position;
                    IfPassedCheck = true;
                }
                break;
            case TypeOfBasePoint.AtOwnerAtkPos:
                if (RelativePAb)
                {
                    switch (RelativePAb.TriggerActionType)
                    {
                        case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                            // Unlike the hit-based modes, this takes the stored attack position
                            // without checking the hitting projectile.
                            BasePosition = PosOwnerAtked;
                            IfPassedCheck = true;
                            break;
                    }
                }
                break;
        }

    }

    /// <summary>
    /// 计算每个辐射方向投射向
    /// </summary>
    protected virtual void DecideEveryTowardVec()
    {
        switch (FalloutVecType)
        {
            case TypeOfFallOutVec.Average:
                // For example, 4 directions give 90 degrees apart.
                m_perAngle = 360f / FalloutDirNum;
                //可偏转角度
                if (BaseVecDeflectionType == TypeOfDeflection.Random)
                {
                    // The integer range excludes 11, so this picks -10..10, a rotation from -180
                    // to 180 in 18-degree steps. In Fixed mode, whatever DeflectionAngle already
                    // holds is used.
                    int num = Random.Range(-10, 11);
                    DeflectionAngle = num * 18f;
                }

                // Rotation is about the Z axis, so all directions lie in the XY plane; a
                // deflection of 0 starts straight up.
                OriDir = Quaternion.AngleAxis(DeflectionAngle, Vector3.forward) * Vector3.up;
                towardVecList.Clear();
                for (int i = 0; i < FalloutDirNum; i++)
                {
                    // With 4 directions and no deflection this yields (0,1), (-1,0), (0,-1),
                    // (1,0).
                    Vector3 vec = Quaternion.AngleAxis(m_perAngle * i, Vector3.forward) * OriDir;
                    towardVecList.Add(vec);
                }
                break;
            case TypeOfFallOutVec.Random:
                towardVecList.Clear();
                for(int i = 0; i < FalloutDirNum; i++)
                {
                    // Each angle is drawn independently, so directions can cluster or nearly
                    // coincide.
                    float randomValue = 360f * Random.value;
                    Vector3 vec = Quaternion.Euler(0, 0, randomValue) * Vector3.up;
                    towardVecList.Add(vec);
                }
                break;
        }
    }
}
