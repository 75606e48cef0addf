/*
 * Handles warning events for an enemy: OnAlter runs the alert skill and EndAlter readies its first
 * action. SpawnEffect takes two warning effects from the owner's effect pool, parents them to the
 * owner at inspector offsets and gives the upper one a link back to this component.
 */
using PathologicalGames;
using UnityEngine;

public class Monitor01AnimEvent : EnemyAnimEvent
{
    [Tooltip("")]
    public EnemyAbility.EnemyAbility_AlterOther AlterSkill;
    [Tooltip("上半部分警示特效")]
    public GameObject AlterEffect01;
    [Tooltip("下半部分警示特效")]
    public GameObject AlterEffect02;
    protected Transform m_SpawnedEffect01;
    protected Transform m_SpawnedEffect02;
    [Tooltip("上半部分警示特效局部位置")]
    public Vector3 AE01Pos;
    [Tooltip("下半部分警示特效局部位置")]
    public Vector3 AE02Pos;

    //回收所有特效
    public void RecycleAllEffect()
    {
        // The upper effect's spawn state decides for the pair: if it was never spawned or is
        // already despawned, neither effect is despawned, so a repeated call does nothing.
        if (!m_SpawnedEffect01 ||
            !Owner.EffectPool.IsSpawned(m_SpawnedEffect01.transform))
            return;
        Owner.EffectPool.Despawn(m_SpawnedEffect01.transform);
        Owner.EffectPool.Despawn(m_SpawnedEffect02.transform);
    }

    //警示动作
    public void OnAlter()
    {
        AlterSkill.ExecuteAlter();
    }

    //结束警示：通知最后一帧
    public void EndAlter()
    {
        AlterSkill.EnemyAbActionList[0].ReadyToExeAction();
    }

    //生成特效
    public void SpawnEffect()
    {
        m_SpawnedEffect01 = Owner.EffectPool.Spawn(AlterEffect01.transform);
        m_SpawnedEffect01.GetComponent<MonitorAlterEffect>().RelativeAnimEvent = this;
        m_SpawnedEffect01.SetParent(Owner.transform);
        m_SpawnedEffect01.localPosition = AE01Pos;

        m_SpawnedEffect02 = Owner.EffectPool.Spawn(AlterEffect02.transform);
        m_SpawnedEffect02.SetParent(Owner.transform);
        m_SpawnedEffect02.localPosition = AE02Pos;
    }
}
