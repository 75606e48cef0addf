/*
 * Turns the enemy's weapon aim laser on or off according to TargetToggle. The action runs only
 * when the enemy's weapon has an aim laser prefab. Suspension and failure always turn the laser
 * off, even for an action that only switched it off.
 */
using UnityEngine;

//  开关敌人的瞄准线（枪）
public class AbActToggleEneAimLaser : BasicAbAction
{
    [Header("开关enemy的瞄准线")]
    [Tooltip("")]
    public bool TargetToggle = true;

    //method part ------------------
    protected override bool CheckSpecificExtraCond()
    {       
        bool checkFlag = false;

        if (MyEnemy && MyEnemy.IndieWeaponObj && MyEnemy.IndieWeaponObj.AimLaserPrefab)
        {
            checkFlag = true;
        }

        return checkFlag;
    }

    protected override void ExecuteAction()
    {
        if (TargetToggle)
            MyEnemy.IndieWeaponObj.StartAimLaser();
        else
            MyEnemy.IndieWeaponObj.CancleAimLaser();
    }
    public override void SuspendAction()
    {
        MyEnemy.IndieWeaponObj.CancleAimLaser();
    }
    public override void FailureAction()
    {
        MyEnemy.IndieWeaponObj.CancleAimLaser();
    }
}
