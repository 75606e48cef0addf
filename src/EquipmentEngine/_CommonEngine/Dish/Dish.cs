/*
 * Runs a repeating random check while the engine is loaded. Each pass waits between MinCheckBreak
 * and MaxCheckBreak seconds, rolls against EffectChance and, on success, puts a buff from
 * SlowDownBuffPre on RelativePlayer with EffectValue and EffectLastTime. SpecialInitAction starts
 * the loop; SpecialUnloadAction stops it and removes the buff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pixeye.Unity;
using UnityEngine;

public class Dish : BasicEngine
{
    [Foldout("特殊被动相关", true)]
    [Tooltip("")]
    public GameObject SlowDownBuffPre;
    [Tooltip("")]
    public float EffectLastTime;
    [Tooltip("")]
    public float EffectValue;
    [Tooltip("")]
    public float EffectChance;
    [Tooltip("")]
    public float MinCheckBreak;
    [Foldout("特殊被动相关", false)]
    [Tooltip("")]
    public float MaxCheckBreak;

    /// <summary>
    /// Each successful roll overwrites this, so unload removes only the most recently spawned buff.
    /// </summary>
    protected Buff m_SpawnedBuff;

    protected Coroutine m_CheckCoro;
    protected WaitForSeconds m_CurCheckBreak;

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
        m_CheckCoro = StartCoroutine(SlowDownCheck());
    }

    public override void SpecialUnloadAction()
    {
        base.SpecialUnloadAction();
        StopCoroutine(m_CheckCoro);
        m_CheckCoro = null;
        if (m_SpawnedBuff)
        {
            RelativePlayer.RemoveBuffByIns(m_SpawnedBuff, Buff.TypeOfEnding.NaturalEnding);
            m_SpawnedBuff = null;
        }
    }
    

    public IEnumerator SlowDownCheck()
    {
        while (true)
        {
            // Random.Range on floats includes both ends, so Min 2 and Max 5 give any wait from 2
            // to 5 seconds.
            m_CurCheckBreak = new WaitForSeconds(UnityEngine.Random.Range(MinCheckBreak, MaxCheckBreak));
            yield return m_CurCheckBreak;
            float res = UnityEngine.Random.value;
            if (res < EffectChance)
            {
                m_SpawnedBuff = RelativePlayer.SpawnAndAssignBuff<Player>(SlowDownBuffPre, RelativePlayer, EffectValue,
                    EffectLastTime);
                RelativePlayer.CheckBuffAndAdd(m_SpawnedBuff);
            }
        }
    }
}
