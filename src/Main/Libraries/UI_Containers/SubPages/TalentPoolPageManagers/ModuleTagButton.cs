/*
 * Tag button that switches the machine lab between the Transform and TalentPool modules. Its hover
 * visuals match the map tag: full size and EnterColor when highlighted, 0.7 scale and NormalColor
 * otherwise, with the highlight kept while chosen. Choosing clears the module UI move events,
 * subscribes the off-stage handler of the module being left and the on-stage handler of the
 * target, and moves the weight bar and property panel to the target's anchors. It then fires the
 * exit event before the show event. Choosing is allowed only while MachineLabUI.CanAct is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModuleTagButton : BasicTagButton
{
    public Color NormalColor;
    public Color EnterColor;
    public Transform SizeChangePart;
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Text LabText;

    /// <summary>
    /// Handle of a running UI transform coroutine, null when none; CancleCoro stops it and clears
    /// it.
    /// </summary>
    protected Coroutine m_CurUITransformCoro = null;
    protected Coroutine m_T2 = null;
    protected Vector3 m_TargetSize = new Vector3(0.7f, 0.7f, 1f);
    #region Basic Calls

    /// <summary>
    /// Only the colours are set at start; the scale stays at the prefab's value until the first
    /// hover or state change.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Icon.color = NormalColor;
        LabText.color = NormalColor;
    }
    #endregion

    #region About Visual Effect
    public override void ExePFunc_PointerEnter()
    {
        base.ExePFunc_PointerEnter();
        ChangeStateToSelect();
    }

    public override void ExePFunc_PointerExit()
    {
        base.ExePFunc_PointerExit();
        // The chosen tag keeps its highlight after the pointer leaves.
        if (MyTagManager.CurChosenTagIndex == TagIndex)
        {
            return;
        }
        ChangeStateToUnSelect();
    }

    protected void ChangeStateToSelect()
    {
        SizeChangePart.localScale = Vector3.one;
        Icon.color = EnterColor;
        LabText.color = EnterColor;
    }

    protected void ChangeStateToUnSelect()
    {
        SizeChangePart.localScale = m_TargetSize;
        Icon.color = NormalColor;
        LabText.color = NormalColor;
    }

    public override void ChangeButtonActionState(int actionIndex, bool toggle)
    {
        base.ChangeButtonActionState(actionIndex, toggle);
        // Action index 2 toggles the highlight; other indices get just the base handling.
        switch (actionIndex)
        {
            case 2:
                if (toggle == true)
                {
                    ChangeStateToSelect();
                }
                else
                {
                    ChangeStateToUnSelect();
                }
                break;
        }
    }
    #endregion

    #region Action When Tag Chosen

    public override bool IfMachineLabCanWork()
    {
        return MachineLabUI.Instance.CanAct;
    }


    /// <summary>
    /// 选取某个标签具体要干什么
    /// </summary>
    public override void ActualChooseTagFunc()
    {
        base.ActualChooseTagFunc();

        MachineLabUI.Instance.ClearModuleUIMoveEvent();

        // Read before TagIndex updates it, so this picks the off-stage handler of the module being
        // left. For example, going from Transform to tag 2 subscribes TransformModuleOffStage here
        // and TalentPoolUIOnStage below. Choosing the module that is already current still runs
        // its off-stage handler and then its on-stage handler.
        switch (MachineLabUI.Instance.CurMachineLabModule)
        {
            case MachineLabUI.ModuleOfMachineLab.Transform:
                MachineLabUI.Instance.ExitCurModuleUIEvent += UIManager.UIMInstance.TransformModuleOffStage;
                break;
            case MachineLabUI.ModuleOfMachineLab.TalentPool:
                MachineLabUI.Instance.ExitCurModuleUIEvent += MachineLabUI.Instance.TalentPoolManager.TalentPoolUIOffStage;
                break;
        }

        // Tag 1 targets Transform and tag 2 targets TalentPool, and both UIManager and
        // MachineLabUI record the target. Any other TagIndex subscribes no show handler and
        // changes no module, yet the exit event still fires.
        switch (TagIndex)
        {
            case 1:
                UIManager.UIMInstance.CurTargetModule = MachineLabUI.ModuleOfMachineLab.Transform;
                MachineLabUI.Instance.CurMachineLabModule = MachineLabUI.ModuleOfMachineLab.Transform;
                MachineLabUI.Instance.ShowTargetModuleUIEvent += UIManager.UIMInstance.TransformModuleOnStage;

                // ADD MOVE FUNC WEIGHTBAR
                if (MachineLabUI.Instance.WeightBarObj.activeInHierarchy)
                {
                    MachineLabUI.Instance.WeightBarObj.transform.position = MachineLabUI.Instance.OnTransformWeightPos.position;
                }
                // function to change the ScanInfo relative panel position
                if (MachineLabUI.Instance.ScanInfoManager.IsPropertyPanelOpen)
                {
                    MachineLabUI.Instance.ScanInfoManager.TotalPropertyPanel.transform.position = MachineLabUI.Instance.ScanInfoManager.OnTransformStagePos.position;
                }
                break;
            case 2:
                UIManager.UIMInstance.CurTargetModule = MachineLabUI.ModuleOfMachineLab.TalentPool;
                MachineLabUI.Instance.CurMachineLabModule = MachineLabUI.ModuleOfMachineLab.TalentPool;
                MachineLabUI.Instance.ShowTargetModuleUIEvent += MachineLabUI.Instance.TalentPoolManager.TalentPoolUIOnStage;

                // ADD MOVE FUNC WEIGHTBAR
                if (MachineLabUI.Instance.WeightBarObj.activeInHierarchy)
                {
                    MachineLabUI.Instance.WeightBarObj.transform.position = MachineLabUI.Instance.OnTalentWeightPos.position;
                }
                // function to change the ScanInfo relative panel position
                if (MachineLabUI.Instance.ScanInfoManager.IsPropertyPanelOpen)
                {
                    MachineLabUI.Instance.ScanInfoManager.TotalPropertyPanel.transform.position = MachineLabUI.Instance.ScanInfoManager.OnTalnetStagePos.position;
                }
                // The switch-weapon detail tip is turned off only when entering the talent pool.
                MachineLabUI.Instance.KeyActionTipMng.ToggleSwitchWeaponDetailTip(false);
                break;
        }


        // Exit fires before show, both within this call, with no wait between them.
        MachineLabUI.Instance.ExecuteExitCurModuleUIEvent();
        MachineLabUI.Instance.ExecuteShowCurModuleUIEvent();
    }
    /// <summary>
    /// 由于升级和遭受打击造成的解开装备隐去时被打断的问题，停止协程，清空动画释放权
    /// </summary>
    public void CancleCoro()
    {
        // Stops the tracked coroutine and clears its handle, so a second call does nothing.
        if (m_CurUITransformCoro != null)
        {
            StopCoroutine(m_CurUITransformCoro);
            m_CurUITransformCoro = null;
        }
    }

    IEnumerator ExitCurModuleAndShowTargetModule(int moduleIndex)
    {
        MachineLabUI.Instance.CanSubPageUIWork = false;

        MachineLabUI.Instance.ExecuteExitCurModuleUIEvent();

        // 等待退出当前Module
        yield return new WaitForSeconds(UIManager.UIMInstance.MachineLabUIMoveTime * 0.65f);

        // 进入目标module
        MachineLabUI.Instance.ExecuteShowCurModuleUIEvent();
        // 等待进入target module
        yield return new WaitForSeconds(UIManager.UIMInstance.MachineLabUIMoveTime);

        switch (moduleIndex)
        {
            case 1:
                MachineLabUI.Instance.CurMachineLabModule = MachineLabUI.ModuleOfMachineLab.Transform;
                break;
            case 2:
                MachineLabUI.Instance.CurMachineLabModule = MachineLabUI.ModuleOfMachineLab.TalentPool;
                break;
        }

        MachineLabUI.Instance.CanSubPageUIWork = true;

    }



    #endregion
}
