/*
 * Forwards the melee projectile start and end animation events to the GizAirStrike held in MyAS.
 */
using UnityEngine;

public class AirStrikeGizAnimEvent : GizmosAnimEvent
{
    [HideInInspector]
    public GizAirStrike MyAS;
    // 爆炸动画中产生近战弹幕
    public void StartMeleePro()
    {
        MyAS.StartMeleePro();
    }
    // 当近战弹幕结束时执行
    public void EndMeleePro()
    {
        MyAS.EndMeleePro();
    }
}
