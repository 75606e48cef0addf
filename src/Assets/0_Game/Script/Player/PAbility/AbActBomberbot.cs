/*
 * A single-projectile launch action whose extra launch condition is exactly the inherited one,
 * unchanged.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// 关于武器发射物的能力action类
/// </summary>
public class AbActBomberbot : AbActLaunchSinglePro
{
    public AbActBomberbot()
    {
        
    }
    protected override bool CheckSpecificExtraCond()
    {
        bool result = base.CheckSpecificExtraCond();
        return result;
    }

}
