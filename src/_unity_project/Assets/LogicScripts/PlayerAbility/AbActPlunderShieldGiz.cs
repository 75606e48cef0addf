/*
 * Marks each spawned gizmo as spawned. If the gizmo has a GizPlunderedShield, that component is
 * set up with the owner's transform and FixedHealV.
 */
using UnityEngine;

/// <summary>
/// 在被掠夺装甲的目标处生成飞向拥有者的装甲片（GizPlunderedShield），装甲片回复指定的装甲值
/// 由AbActSearchAndPlunderShield指定生成位置和回复量后执行
/// </summary>
public class AbActPlunderShieldGiz : AbActSpawnGizmos
{
    [Header("掠夺的装甲片")]
    [HideInInspector] public int FixedHealV;

    protected override void InitSpawnedGizmos(BasicGizmos giz)
    {
        giz.IfFromSpawn = true;
        GizPlunderedShield shieldGiz = giz.GetComponent<GizPlunderedShield>();
        // Gizmos without the component keep only the IfFromSpawn flag.
        if (shieldGiz)
        {
            shieldGiz.InitPlunderedGiz(MyAvaOwner.transform, FixedHealV);
        }
    }
}
