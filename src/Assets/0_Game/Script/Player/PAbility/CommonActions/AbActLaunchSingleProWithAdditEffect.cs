/*
 * Extends the enemy launch action so that each execute also spawns the extra effect from the
 * effect pool. The effect is placed at CustomEffectPos, or at the launch point when that is unset,
 * with zero rotation.
 */
using UnityEngine;

/// <summary>
/// 发射发射物时在指定点位生成额外的特效
/// </summary>
public class AbActLaunchSingleProWithAdditEffect : AbActEnemyLaunchPro
{
    [Tooltip("发射发射物时生成的额外特效")]
    public GameObject AdditEffect;
    [Tooltip("额外指定特效生成点")]
    public Transform CustomEffectPos;

    [HideInInspector]
    public Transform SpawnedAdditEffect;

    private Transform m_effectPos;
    public AbActLaunchSingleProWithAdditEffect()
    {

    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        // With no effect prefab, the launch runs on its own.
        if (AdditEffect != null)
        {
            SpawnedAdditEffect = EffectPool.Spawn(AdditEffect);
            if (CustomEffectPos != null)
            {
                m_effectPos = CustomEffectPos;
            }
            else
            {
                m_effectPos = LaunchPos;
            }
            SpawnedAdditEffect.SetPositionAndRotation(m_effectPos.position, Quaternion.Euler(Vector3.zero));
        }
    }
}
