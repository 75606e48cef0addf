/*
 * Base for talents with no spawned entity. It handles the bookkeeping of installing and
 * uninstalling: registering in TalentPoolManager's active lists, moving the box between pool
 * areas, the level display, extra player mass and the SecrectData currency. Uninstall mirrors
 * install step for step, refunding the same cost and removing the same mass. Subclasses put their
 * actual effect in level updates and undo it in CanclePAbEffect.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TalentBoxNonEntityPAb : BasicTalentPAbBoxUI
{
    public override void InstallMyPAbToPlayer()
    {
        BeforePAbInstallSituChange();
        ChangeButtonActionState(2, true);
        TogglePAbInfoBox(false);
        // The box and its ID are added together so the two active lists stay parallel.
        TalentPoolManager.ActivedPAbList.Add(this);
        TalentPoolManager.ActivedPAbIDList.Add(RelativePAbID);
        if (PAbBoxType == TypeOfPAbBox.RandomPoolBox)
        {
            TalentPoolManager.MoveThePAbBoxToSelectedArea(this);
        }

        // Installing always starts the talent at level 1, whatever level it held before.
        CurPAbLevel = 1;
        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(CurPAbLevel);
        }
        UpdateDescript(CurPAbLevel);

        //额外的质量增益
        m_Player.AddExtraMassFromTalentPool(DeltaMassOnInstall);
        //安装天赋需要货币
        CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SecrectData, InstallCostCurrency);

        HasBeenInstalled = true;
        MachineLabUI.Instance.ScanInfoManager.UpdateInfoAfterEquiping();
    }
    public override void UpdateMyPAbToLvEffect(int LvIndex)
    {
        // Levels below 1 are raised to 1, so for example 0 or -2 both become level 1.
        if (LvIndex < 1)
        {
            LvIndex = 1;
        }

        CurPAbLevel = LvIndex;

        if (LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(CurPAbLevel);
        }
        UpdateDescript(LvIndex);
    }
    public override void UninstallMyPAbFromPlayer()
    {
        ChangeButtonActionState(2, false);
        TogglePAbInfoBox(false);
        // The guard makes uninstalling a box that isn't active skip list removal, while the rest
        // of the teardown still runs.
        if (TalentPoolManager.ActivedPAbList.Contains(this))
        {
            TalentPoolManager.ActivedPAbList.Remove(this);
            TalentPoolManager.ActivedPAbIDList.Remove(RelativePAbID);
        }

        // Random-pool boxes return to their area and chip-pool boxes are recycled; any other type
        // stays where it is.
        switch (PAbBoxType)
        {
            case TypeOfPAbBox.RandomPoolBox:
                TalentPoolManager.RecycleThePAbBoxToArea(this);
                break;
            case TypeOfPAbBox.ChipPoolBox:
                TalentPoolManager.RecycleChipPAb(this);
                break;
            default:
                break;
        }
        // The level is zeroed before CanclePAbEffect, so an override sees level 0 when it undoes
        // its effect.
        CurPAbLevel = 0;
        CanclePAbEffect();

        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(CurPAbLevel);
        }

        m_Player.RemoveExtraMassFromTalentPool(DeltaMassOnInstall);

        // Refunds exactly InstallCostCurrency, the same amount charged in InstallMyPAbToPlayer.
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData, InstallCostCurrency);

        HasBeenInstalled = false;
        UpdateDescript(CurPAbLevel);
        MachineLabUI.Instance.ScanInfoManager.UpdateInfoAfterEquiping();
    }

    /// <summary>
    /// Hook for subclasses to undo their effect; empty by default.
    /// </summary>
    protected virtual void CanclePAbEffect()
    {
    }
}
