/*
 * Shows and hides the machine lab key-hint groups and wires the on-screen hint buttons to lab
 * actions. Start lays out the hint text and subscribes to language changes. UpdateUIText marks
 * both groups as needing a rebuild but only starts the one-frame-delayed rebuild for group 1.
 * Group 2 is rebuilt lazily, when SwitchKeyTipForLabMoudle first shows it. CloseAllKeyTip hides
 * everything and stops pending rebuilds, which leaves their flags set, so the next module switch
 * starts them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MLabKeyActionTipMng : MonoBehaviour
{
    /// <summary>
    /// 机械台用的按键提示，长这么丑还不是因为GuidePanel的不行。
    /// `(*>﹏<*)′
    /// </summary>
    #region 按键提示

    [Tooltip("组1")]
    public RectTransform KeyTipGroup01;
    [Tooltip("")]
    public RectTransform G1RebuildRootNode;
    [Tooltip("")]
    public RectTransform G1RebuildMoveNode;
    /// <summary>
    /// True from UpdateUIText until a delayed rebuild of group 1 finishes; SwitchKeyTipForLabMoudle
    /// reads it when showing the Transform group.
    /// </summary>
    private bool m_needUpdateTransformTip;

    [Tooltip("组2")]
    public RectTransform KeyTipGroup02;
    [Tooltip("")]
    public RectTransform G2RebuildRootNode;
    [Tooltip("")]
    public RectTransform G2RebuildMoveNode;
    /// <summary>
    /// True from UpdateUIText until a delayed rebuild of group 2 finishes; it is only cleared after
    /// the TalentPool group has been shown at least once.
    /// </summary>
    private bool m_needUpdateTalentTip;

    [Tooltip("换装模式时的所有 完成按键提示")]
    public List<RectTransform> AllCompleteKeyTip;

    [Tooltip("切换武器详细框的按键提示")]
    public RectTransform SwitchWDetailKeyTip;

    [Tooltip("教学时的显示教程按键")]
    public GameObject TutorialBookKeyTip;

    [Tooltip("背景")]
    public GameObject GenBackground;

    protected Vector3 m_TempVec;

    #endregion


    #region 交互事件用按钮引用

    [Header("交互事件用按钮引用")]
    [Tooltip("")]
    public List<EventSingleButton> Btn_QuitList;
    [Tooltip("")]
    public List<EventSingleButton> Btn_OverviewList;
    [Tooltip("")]
    public EventSingleButton Btn_SwitchWeapon;
    [Tooltip("")]
    public EventSingleButton Btn_TutorialBook;

    #endregion

    private void Start()
    {
        UpdateUIText();
        // Each language change re-runs UpdateUIText, which marks both groups dirty again.
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;


        // Every button in each list gets the same handler, so several quit or overview buttons can
        // share one action.
        for (int i = 0; i < Btn_QuitList.Count; i++)
        {
            Btn_QuitList[i].OnClickEvent += () =>
            {
                UIManager.UIMInstance.LeaveMachineLab();
            };
        }
        for (int i = 0; i < Btn_OverviewList.Count; i++)
        {
            Btn_OverviewList[i].OnClickEvent += () =>
            {
                MachineLabUI.Instance.TogglePropertyPanel();
            };
        }
        Btn_SwitchWeapon.OnClickEvent += () =>
        {
            MachineLabUI.Instance.SwitchWeaponDetailKeyFunc();
        };
        Btn_TutorialBook.OnClickEvent += () =>
        {
            UIManager.UIMInstance.ShowTutorialBookInMLab();
        };
    }

    protected void UpdateUIText()
    {
        m_needUpdateTransformTip = true;
        m_needUpdateTalentTip = true;

        // Only group 1 is rebuilt here; group 2 stays flagged until the TalentPool module is
        // selected.
        StartCoroutine(DelyUpdateText(G1RebuildRootNode, G1RebuildMoveNode));
    }

    private IEnumerator DelyUpdateText(RectTransform rebuildTarget, RectTransform moveTarget)
    {
        // The layout is only marked here; waiting one frame lets Unity's layout pass recompute
        // sizes before the move node is touched.
        LayoutRebuilder.MarkLayoutForRebuild(rebuildTarget);

        yield return null;

        // After that frame, the move node is set to the fixed local position (0,1,0); the value
        // does not depend on the rebuilt size.
        moveTarget.localPosition = new Vector3(0, 1, 0);

        // The root passed in decides which flag to clear, by reference; a root other than the two
        // group roots clears neither.
        if (rebuildTarget == G1RebuildRootNode)
        {
            m_needUpdateTransformTip = false;
        }
        else if (rebuildTarget == G2RebuildRootNode)
        {
            m_needUpdateTalentTip = false;
        }
    }

    public void CloseAllKeyTip()
    {
        KeyTipGroup01.gameObject.SetActive(false);
        KeyTipGroup02.gameObject.SetActive(false);
        SwitchWDetailKeyTip.gameObject.SetActive(false);
        GenBackground.gameObject.SetActive(false);
        // Stopping coroutines mid-wait skips their flag reset, so the affected group is rebuilt
        // again when it is next shown.
        StopAllCoroutines();
    }

    public void ToggleSwitchWeaponDetailTip(bool toggle)
    {
        SwitchWDetailKeyTip.gameObject.SetActive(toggle);
    }

    public void SwitchKeyTipForLabMoudle(MachineLabUI.ModuleOfMachineLab module)
    {
        // The background is shown for any module; for a module not handled below, both groups keep
        // their previous visibility.
        GenBackground.gameObject.SetActive(true);
        switch (module)
        {
            case MachineLabUI.ModuleOfMachineLab.Transform:
                KeyTipGroup01.gameObject.SetActive(true);
                KeyTipGroup02.gameObject.SetActive(false);
                if (m_needUpdateTransformTip)
                {
                    StartCoroutine(DelyUpdateText(G1RebuildRootNode, G1RebuildMoveNode));
                }
                break;

            case MachineLabUI.ModuleOfMachineLab.TalentPool:
                KeyTipGroup01.gameObject.SetActive(false);
                KeyTipGroup02.gameObject.SetActive(true);
                if (m_needUpdateTalentTip)
                {
                    StartCoroutine(DelyUpdateText(G2RebuildRootNode, G2RebuildMoveNode));
                }
                break;
        }

        // Completion hints are turned on after every module switch, whichever group is shown.
        ToggleCompleteKeyTip(true);
    }

    public void ToggleCompleteKeyTip(bool toggle)
    {
        for (int i = 0; i < AllCompleteKeyTip.Count; i++)
        {
            AllCompleteKeyTip[i].gameObject.SetActive(toggle);
        }
    }
}
