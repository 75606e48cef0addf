/*
 * Shows or hides the enemy's independent weapon. The action can run only when the enemy's body is
 * built with an independent weapon and that weapon exists. Showing also plays
 * AnimBoolNameAfterShow on the weapon.
 */
using UnityEngine;
using Pixeye.Unity;
// 开启/关闭 敌人的武器
public class AbActToggleEneIndieWeapon : BasicAbAction
{
    // 武器开关的状态
    [Tooltip("显示/隐藏")]
    public FuncOfToggle ToggleFunc;
    public enum FuncOfToggle
    {
        Show,
        Hide
    }

    // showing时， 设置相关的动画条件【需要提前确定状态的动画变量持有者】
    [Tooltip("显示时，直接进入动画状态的bool名")]
    public string AnimBoolNameAfterShow;


    [Tooltip("中断act时，是否反向开关武器")]
    public bool IfNegativeToggleOnSuspend = true;

    //method part ---------------------

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        IfNeedPlayerOwner = false;
    }

    protected override bool CheckSpecificExtraCond()
    {
        bool checkFlag = false;

        if (MyEnemy && MyEnemy.BodyStruct == BasicAvatar.StructOfBody.WithIndieWeapon && MyEnemy.IndieWeaponObj)
        {
            checkFlag = true;
        }

        return checkFlag;
    }

    protected override void ExecuteAction()
    {
        switch (ToggleFunc)
        {
            case FuncOfToggle.Show:

                MyEnemy.IndieWeaponObj.ShowIndieWeapon();
                // Called right after showing. The name is passed on even when it is empty.
                MyEnemy.IndieWeaponObj.PlayAssignedAnim(AnimBoolNameAfterShow);
                break;
            case FuncOfToggle.Hide:
                MyEnemy.IndieWeaponObj.HideIndieWeapon();
                break;
        }
    }

    /// <summary>
    /// Failure always reverses the toggle but plays no animation.
    /// </summary>
    public override void FailureAction()
    {
        switch (ToggleFunc)
        {
            case FuncOfToggle.Show:

                MyEnemy.IndieWeaponObj.HideIndieWeapon();
                break;
            case FuncOfToggle.Hide:

                MyEnemy.IndieWeaponObj.ShowIndieWeapon();
                break;
        }
    }

    public override void SuspendAction()
    {
        // Suspension reverses the toggle only when this flag is set. Otherwise the weapon stays as
        // the action left it.
        if (IfNegativeToggleOnSuspend)
        {
            switch (ToggleFunc)
            {
                case FuncOfToggle.Show:

                    MyEnemy.IndieWeaponObj.HideIndieWeapon();
                    break;
                case FuncOfToggle.Hide:

                    MyEnemy.IndieWeaponObj.ShowIndieWeapon();
                    break;
            }
        }
    }
}
