/*
 * Relays the explosion animation event to the GizBurstShield held in MyBS.
 */
using UnityEngine;

public class BurstShieldAnimEvent : GizmosAnimEvent
{
    [HideInInspector]
    public GizBurstShield MyBS;
    // 爆裂装甲片爆炸时执行
    public void ShieldExplosion()
    {
        MyBS.ShieldExplosion();
    }
}
