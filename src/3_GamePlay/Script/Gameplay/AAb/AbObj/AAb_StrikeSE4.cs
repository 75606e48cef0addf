/*
 * Scales a launched projectile's damage with ability strength and swaps the projectile prefab by
 * level. Level 1 uses the prefab captured at initialisation, and levels 2 and 3 use the two
 * configured prefabs.
 */
using UnityEngine;

public class AAb_StrikeSE4 : BasicBEActiveAb
{
    [Header("StrikeSE4")]
    [Tooltip("每一点强度提升的撞击伤害比率")]
    public float DmgUpRateByStrength = 0.003f;

    protected float HitProDmgExtraRate;

    [Tooltip("")]
    public AbActBodyEqLaunchPro LaunchProAct;

    protected GameObject OriPro;

    [Tooltip("")]
    public GameObject Lv2Pro;

    [Tooltip("")]
    public GameObject Lv3MeleePro;

    protected override void InitOriginProp()
    {
        base.InitOriginProp();
        // Captured once so that level 1 can restore it after a level 2 or 3 swap.
        OriPro = LaunchProAct.TheProPre;
    }

    protected override void UpdateAAbFuncByEachAAbStrength()
    {
        HitProDmgExtraRate = MyPlayerOwner.CurAAbStrength * DmgUpRateByStrength;

        LaunchProAct.UpdateDmgRateByAAb(AbActBodyEqLaunchPro.TypeOfPropRateByAAb.Increase, HitProDmgExtraRate);
    }

    protected override void ChangeAAbFuncByLv1()
    {
        LaunchProAct.TheProPre = OriPro;
    }

    protected override void ChangeAAbFuncByLv2()
    {
        LaunchProAct.TheProPre = Lv2Pro;
    }

    protected override void ChangeAAbFuncByLv3()
    {
        LaunchProAct.TheProPre = Lv3MeleePro;
    }

}
