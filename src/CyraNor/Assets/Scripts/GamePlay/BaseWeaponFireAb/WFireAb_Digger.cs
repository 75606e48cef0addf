/*
 * Makes the current fire act's laser take the OH ray and image widths while the weapon is in OH,
 * and returns it to its earlier widths afterwards. On entering OH it saves the act's widths before
 * overwriting them, and on leaving it writes the saved values back. Both paths then resize the
 * lasers already spawned by this fire, so the change shows at once.
 */
using UnityEngine;

/// <summary>
/// 长枪专用之 掘进者FireAb
/// </summary>
public class WFireAb_Digger : BasicWeaponFireAb
{
    [Header("Digger FireAb")]
    [Tooltip("过热时检测射线宽度")]
    public float OHRayWidth = 0.2f;
    [Tooltip("过热时激光图片宽度")]
    public float OHSpriteWidth = 0.2f;

    protected AbActWeaponLaunchPro MyWFireAct;

    protected float OriRayWidth;
    protected float OriSpriteWidth;

    public WFireAb_Digger() { }

    public override void OnWeaponEnterOH()
    {
        base.OnWeaponEnterOH();
        MyWFireAct = CurrentFireAct as AbActWeaponLaunchPro;
        if (MyWFireAct)
        {
            // The widths are saved before they are overwritten, so that OnWeaponExitOH has the
            // pre-OH values to restore.
            OriRayWidth = MyWFireAct.RayWidth;
            OriSpriteWidth = MyWFireAct.RayImageWidth;
            MyWFireAct.RayWidth = OHRayWidth;
            MyWFireAct.RayImageWidth = OHSpriteWidth;
            UpdateAllMyRayWidth();
        }
    }

    public override void OnWeaponExitOH()
    {
        base.OnWeaponExitOH();
        MyWFireAct = CurrentFireAct as AbActWeaponLaunchPro;
        if (MyWFireAct)
        {
            MyWFireAct.RayWidth = OriRayWidth;
            MyWFireAct.RayImageWidth = OriSpriteWidth;
            UpdateAllMyRayWidth();
        }
    }

    protected void UpdateAllMyRayWidth()
    {
        // Only entries flagged IsLaserRayPro that also cast to LaserRayPro are resized.
        for (int i = 0; i < MyWFireAct.SpawnedProListThisFire.Count; i++)
        {
            if (MyWFireAct.SpawnedProListThisFire[i].IsLaserRayPro)
            {
                var step2Pro =MyWFireAct.SpawnedProListThisFire[i] as Projectile.LaserRayPro;
                if (step2Pro)
                {
                    // Each laser keeps its own RayMaxDistance and takes the act's current widths;
                    // the third argument is fixed at 1.0.
                    step2Pro.SetRaySizeProperty(step2Pro.RayMaxDistance, MyWFireAct.RayWidth, 1.0f, MyWFireAct.RayImageWidth);
                }
            }
        }
    }
}
