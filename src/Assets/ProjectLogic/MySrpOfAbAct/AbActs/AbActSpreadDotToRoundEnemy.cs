/*
 * Picks a center enemy from the trigger context: the enemy hurt by a damage-over-time effect, the
 * avatar a projectile hit, or an enemy the player killed. It then spawns a spread effect on that
 * enemy and reparents the effect to the enemy's AttachedStuffTrans at the enemy's position.
 * Finally it hands the per-spread layer count to the effect's SpreadDotEffect component.
 */
using UnityEngine;

public class AbActSpreadDotToRoundEnemy : BasicAbAction
{
    public enum TypeOfCenter { EnemyHurtByDot,ProHitted,EnemyKilled}

    [Header("给受Dot影响的敌人 周围的敌人加上Dot")]
    [Tooltip("扩散特效 Pre")]
    public GameObject SpreadEffectPre;

    [Tooltip("")]
    public TypeOfCenter CenterTargetType;
    private Enemy m_centerEnemy;

    [Tooltip("单次扩散叠加层数")]
    public int SupLayersPerSpread = 1;

    protected override bool CheckSpecificExtraCond()
    {
        bool IfPassCheck = false;
        switch (CenterTargetType)
        {
            case TypeOfCenter.EnemyHurtByDot:
                if (EnemyHurtByDot != null)
                {
                    IfPassCheck = true;
                    m_centerEnemy = EnemyHurtByDot;
                }
                break;

            case TypeOfCenter.ProHitted:
                if (AvaOwnerAtked)
                {
                    m_centerEnemy = AvaOwnerAtked as Enemy;
                    IfPassCheck = true;
                }
                break;

            case TypeOfCenter.EnemyKilled:
                if (EnemyWhoPlayerKilled)
                {
                    m_centerEnemy = EnemyWhoPlayerKilled;
                    IfPassCheck = true;
                }
                break;
        }

        return IfPassCheck;
    }

    /// <summary>
    /// Uses the m_centerEnemy stored by the latest successful CheckSpecificExtraCond.
    /// </summary>
    protected override void ExecuteAction()
    {
        SpawnEffectAttachtoAvaPos(SpreadEffectPre, m_centerEnemy, 1, TypeOfEffectRenderSort.CoverOwner);

        // Parenting to AttachedStuffTrans makes the effect follow the enemy, and the position is
        // then set to the enemy's own position.
        m_SpawnedEffectObj.transform.parent = m_centerEnemy.AttachedStuffTrans;
        m_SpawnedEffectObj.transform.position = m_centerEnemy.transform.position;

        m_SpawnedEffectAnim.GetComponent<SpreadDotEffect>().GetRelativeData(SupLayersPerSpread);
    }
}
