/*
 * Spawns an air-strike gizmo around a point, either the owner's position or the avatar hit by the
 * owner's projectile. The base gizmo flow calls BeforeSpawnAGizmos to scatter the point and
 * AfterSpawnAGizmos to hand the strike its target and approach side. Projectiles recorded in
 * BombSpawnedProList do not start a new strike when they hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Projectile;
public class AbActSpawnAirStrikeGiz : AbActSpawnGizmos
{
    public enum TowardOfStrike
    {
        Auto,FromLeftUp,FromRightUp,Random,
    }
    [Header("生成空袭方式的 gizmos")]
    [Tooltip("空袭方向")]
    public TowardOfStrike StrikeToward;
    protected GizAirStrike SpawnedASGiz;
    [Tooltip("目标区域半径")]
    public float TargetAreaRadius = 6f;
    /// <summary>
    /// Projectiles registered through RecordBombSpawnedMeleePro; a hit by any of them fails the
    /// AtHittedAvaPos check.
    /// </summary>
    protected List<BasicProjectile> BombSpawnedProList = new List<BasicProjectile>();
    protected override bool CheckSpecificExtraCond()
    {
        bool result = false;
        switch (SpawnPosForPAb)
        {
			case SpawnPosByPAb.AtOwnerPos:
				result = true;
				m_spawnedPos = MyAvaOwner.transform.position;
			break;
            case SpawnPosByPAb.AtHittedAvaPos://制定在被击中的角色坐标上方
                // Only valid when the passive ability triggers on the owner's projectile hitting
                // an avatar, and that projectile is not in BombSpawnedProList.
                if(RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva && 
                !BombSpawnedProList.Contains(ProWhichHitTarget))
                {
                    result = true;
                    m_spawnedPos = AvaOwnerAtked.transform.position;
                }
            break;
        }
        return result;
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
    }
    protected override void BeforeSpawnAGizmos()
    {
        // insideUnitCircle is sampled twice, so x and y come from two different points. Each axis
        // lies within ±TargetAreaRadius, and the offset can reach about 1.41 × the radius
        // diagonally.
        Vector3 randomOffset = new Vector3(UnityEngine.Random.insideUnitCircle.x * TargetAreaRadius,UnityEngine.Random.insideUnitCircle.y * TargetAreaRadius,0);
        m_spawnedPos += randomOffset;
    }
    protected override void AfterSpawnAGizmos()
    {
        base.AfterSpawnAGizmos();
        // 0 means a strike from the upper left and 1 from the upper right, matching the FromLeftUp
        // and FromRightUp cases.
        int towardInt = 0;
        switch (StrikeToward)
        {
            case TowardOfStrike.Auto:
                // Auto approaches from the right when the target point lies to the right of the
                // owner, and from the left otherwise.
                if(MyAvaOwner.transform.position.x < m_spawnedPos.x)
                {
                    towardInt = 1;
                }
            break;
            case TowardOfStrike.FromLeftUp:
            break;
            case TowardOfStrike.FromRightUp:
                towardInt = 1;
            break;
            case TowardOfStrike.Random:
                float calRan = UnityEngine.Random.Range(0f,1f);
                // Values above 0.5 choose 0; the rest choose 1, giving roughly even odds.
                towardInt = calRan > 0.5f ? 0 : 1;
            break;
        }
        SpawnedASGiz = SpawnedGizThisTime.GetComponent<GizAirStrike>();
        SpawnedASGiz.GetRelativeData(this,m_spawnedPos,towardInt);
        SpawnedASGiz.StartToStrike();
    }
    public void RecordBombSpawnedMeleePro(BasicProjectile pro)
    {
        if(!BombSpawnedProList.Contains(pro))
        {
            BombSpawnedProList.Add(pro);
        }
    }
    public void IgnoreBombSpawnedMeleePro(BasicProjectile pro)
    {
        if(BombSpawnedProList.Contains(pro))
        {
            BombSpawnedProList.Remove(pro);
        }
    }
}
