/*
 * InitWeaponEffect aligns this effect to a weapon. It copies the weapon's scale and can also copy
 * its rotation, parent the effect under its fire position, and multiply animator speed by the
 * weapon animator's FireStateSpeed. OnDespawned reverts that speed change.
 */
using UnityEngine;

public class WeaponEffectAnimObj : EffectAnimObj {
    public enum TypeOfGunEffect
    {
        Flame,
        Smoke
    }

    [HeaderAttribute("武器的特效相关")]
    [TooltipAttribute("特效类型")]
    public TypeOfGunEffect GunEffectType;

    [TooltipAttribute("该武器特效是否跟随武器")]
    public bool IfFollowWeapon;

	[TooltipAttribute("是否随着武器的攻击动画速率变化自身速率")]
	public bool IfSyncWithWeaponAtkSpd;

    [TooltipAttribute("是否和武器朝向相同")]
    public bool IfSameWithWeaponRot = true;

    [HideInInspector]
    public Weapon.BasicWeapon RelativeWeapon;

    protected float weaponFireRate = 1f;

    public override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        base.OnSpawned(pool);
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

		if(IfSyncWithWeaponAtkSpd)
		{
			// Dividing by the stored rate undoes the multiplication in InitWeaponEffect. For
			// example, base 1 times rate 1.5 gives 1.5, which divides back to 1, so a reused
			// pooled instance does not compound speeds.
			MyAnimator.speed /= weaponFireRate;
			weaponFireRate = 1f;
		}
    }

    public virtual void InitWeaponEffect( Weapon.BasicWeapon weapon )
    {
        RelativeWeapon = weapon;
        transform.localScale = RelativeWeapon.transform.localScale;

        if(IfSameWithWeaponRot)
        {
            transform.rotation = RelativeWeapon.transform.rotation;
        }

        if (IfFollowWeapon)
            transform.parent = RelativeWeapon.DefFirePosition;

		if(IfSyncWithWeaponAtkSpd)
		{
			weaponFireRate = RelativeWeapon.EquipmentAnim.GetFloat( "FireStateSpeed" );
			MyAnimator.speed *= weaponFireRate;
		}
    }
}
