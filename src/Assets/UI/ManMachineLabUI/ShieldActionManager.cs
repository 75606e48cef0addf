/*
 * Machine lab controls for armor plates, bought and sold with synthetic metal. The custom-add
 * button is enabled when the player can afford one plate or already has some. Dialogs are
 * delegated to ShieldActionBox and displayed through UIManager. Plate counts are converted to
 * currency with two separate rates.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldActionManager : MonoBehaviour
{
    #region 自动卸载输出
    [Tooltip("自定义增加按钮")]
    public BasicSingleButton CustomPlusButton;

    [Tooltip("装甲片自动操作提示框")]
    public ShieldActionBox MyShieldActionBox;

    [Tooltip("1装甲片需要消耗多少货币1")]
    public int Param_SMToShield = 2;

    [Tooltip("卖出1装甲片可获得多少货币1")]
    public int Param_ShieldToSM = 1;
    #endregion

    public void ClearPEnterState()
    {
        CustomPlusButton.ChangeButtonActionState(1, false);
    }

    public void ToggleActionPermission(bool flag)
    {
        CustomPlusButton.ToggleInteractPermit(flag);
    }

    public void AdjustActionAvailable()
    {
        // A missing player counts as zero plates.
        int curShield = MetalMindGameManager.PlayerSc ? MetalMindGameManager.PlayerSc.ShieldValue : 0;
        // With the default rates, 1 metal and 0 plates disables the button, while 2 metal or any
        // plate enables it.
        if (CurrencyMng.CurrencyMngIns.SynMetalNum >= Param_SMToShield|| curShield > 0)
        {
            ToggleActionPermission(true);
        }
        else
        {
            ToggleActionPermission(false);
        }
    }

    public void AutoUnloadShieldTipWhenChangeE(int shieldNum)
    {
        MyShieldActionBox.AutoUnloadShieldTipWhenChangeE(shieldNum);
        UIManager.UIMInstance.ToggleComplexTipBoxUI(MyShieldActionBox, true);
    }

    public void UnloadAllShieldWhenUnloadArmor(int shieldNum)
    {
        MyShieldActionBox.UnloadAllShieldWhenUnloadArmor();
        UIManager.UIMInstance.ToggleComplexTipBoxUI(MyShieldActionBox, true);
    }

    public void EnterCustomShieldLoad()
    {
        if (!MachineLabUI.Instance.CanAct || !MachineLabUI.Instance.CanSubPageUIWork)
        {
            return;
        }
        CustomPlusButton.ChangeButtonActionState(1, false);
        // The tip box is only shown when CustomShieldAction returns true; the selection reset
        // below runs either way.
        if (MyShieldActionBox.CustomShieldAction())
        {
            UIManager.UIMInstance.ToggleComplexTipBoxUI(MyShieldActionBox, true);
        }
        // States 1 and 2 are cleared on every equipped box, and the last selection is dropped, so
        // no gear stays highlighted while the shield dialog is active.
        for (int i = 0; i < MachineLabUI.Instance.EquippedEBoxList.Count; i++)
        {
            MachineLabUI.Instance.EquippedEBoxList[i].ChangeButtonActionState(1, false);
            MachineLabUI.Instance.EquippedEBoxList[i].ChangeButtonActionState(2, false);
        }
        if (MachineLabUI.Instance.LastSelectedEBUI != null)
        {
            MachineLabUI.Instance.LastSelectedEBUI.ChangeButtonActionState(2, false);
            MachineLabUI.Instance.LastSelectedEBUI = null;
        }
        MachineLabUI.Instance.InventoryDetailPanel.gameObject.SetActive(false);
        MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.SetActive(false);
    }

    public void CallActualShieldAction()
    {
        MyShieldActionBox.CallActualShieldAction();
    }


    public void ToggleActionButtons(bool toggle)
    {
        CustomPlusButton.gameObject.SetActive(toggle);
    }

    public void GetCurrencyByUnloadShield(int shieldNum)
    {
        // For example, selling 3 plates at the default rate of 1 gives 3 synthetic metal.
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, shieldNum * Param_ShieldToSM);
    }

    public void CostCurrencyByAddShield(int shieldNum)
    {
        // For example, adding 3 plates at the default rate of 2 costs 6 synthetic metal.
        CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, shieldNum * Param_SMToShield);
    }
}
