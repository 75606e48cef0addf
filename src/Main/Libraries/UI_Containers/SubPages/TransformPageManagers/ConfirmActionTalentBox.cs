/*
 * Confirmation dialog shown before an install, uninstall, level-up or level-down of a talent
 * passive box. InitComfirmBox must run first to bind the box, the action and the content type and
 * to set the tip text. Opening the box locks other machine lab actions, with this object as the
 * holder. Confirming releases the lock, unloads shields with a synthetic metal refund when
 * required, and then applies the action; rejecting releases the lock and closes the passive box's
 * info. Button labels follow the UI language through OnLangChangeEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmActionTalentBox : BasicConfirmBox
{
    protected TalentPAbPoolManager m_TalentManager;
    /// <summary>
    /// 关联的被动框体
    /// </summary>
    protected BasicTalentPAbBoxUI relativePAbBox;
    /// <summary>
    /// 要解限制的类型
    /// </summary>
    protected BasicTalentPAbBoxUI.TypeOfAction CurActionType;

    /// <summary>
    /// Selects the tip text and whether confirming must first unload shields; NeedToChangeE changes
    /// only the tip.
    /// </summary>
    public enum TypeOfContent
    {
        NormalConfirm,
        NeedToUnloadShield,
        NeedToChangeE
    }
    [HideInInspector]
    public TypeOfContent ConfirmContentType;

    protected int ShieldNumNeedToUnload = 0;
    #region Basic Call

    protected override void Start()
    {
        base.Start();
        m_TalentManager = MachineLabUI.Instance.TalentPoolManager;

        UpdateUIText();
        // Labels are set now and again on each language change.
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;
    }

    private void UpdateUIText()
    {
        Text tempText = ConfirmButton.RelText;
        string relStr = UITextManager.Confirm;
        // The normal label and the pointer-enter label get the same text.
        ConfirmButton.RelTextOnPEnter.text = relStr;
        tempText.text = relStr;

        tempText = RejectButton.RelText;
        relStr = UITextManager.Cancle;
        RejectButton.RelTextOnPEnter.text = relStr;
        tempText.text = relStr;
    }
    #endregion

    #region Outer Use
    /// <summary>
    /// 切换页签时要做的
    /// </summary>
    public override void EnterThisBox()
    {
        base.EnterThisBox();
        MachineLabUI.Instance.ToggleActPermission(false, this.gameObject);
    }

    /// <summary>
    /// 初始化框体
    /// </summary>
    public void InitComfirmBox(BasicTalentPAbBoxUI PAbBox, BasicTalentPAbBoxUI.TypeOfAction actionType, TypeOfContent confirmType)
    {
        relativePAbBox = PAbBox;
        CurActionType = actionType;
        ConfirmContentType = confirmType;
        // Reset so that only NeedToUnloadShield carries a shield count into ConfirmFunc.
        ShieldNumNeedToUnload = 0; 

        switch (ConfirmContentType)
        {
            case TypeOfContent.NeedToUnloadShield:
                ShieldNumNeedToUnload = relativePAbBox.ShieldWillUnloadWhenChangeCW;

                // Non-breaking spaces keep the colon and the count together, so a count of 3
                // cannot wrap away from its colon.
                TipText.text = UITextManager.ActionCauseOWNeedUnloadAP + "\u00A0:\u00A0" + ShieldNumNeedToUnload.ToString();
                break;
            case TypeOfContent.NeedToChangeE:
                TipText.text = UITextManager.ActionCauseOWNeedRbEquip;
                break;
            case TypeOfContent.NormalConfirm:
                TipText.text = UITextManager.Confirm2RemoveEffect;
                break;
        }
    }
    #endregion

    #region Action At Click Of Button
    public override void ConfirmFunc()
    {
        // Releases the lock taken in EnterThisBox, using the same gameObject.
        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);

        // 先判断是否有内容是要解决负重限制的
        switch (ConfirmContentType)
        {
            case TypeOfContent.NeedToUnloadShield:
                // Shields are unloaded and refunded before the action runs; for example, 3 shields
                // at a Param_ShieldToSM of 5 return 15 synthetic metal.
                MetalMindGameManager.PlayerSc.UnloadShield(ShieldNumNeedToUnload);
                CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal,
                    ShieldNumNeedToUnload * UIManager.UIMInstance.ShieldActPanel.GetComponent<ShieldActionManager>().Param_ShieldToSM);
                break;
        }

        // 再判断安装或解安装
        switch (CurActionType)
        {
            case BasicTalentPAbBoxUI.TypeOfAction.Install:
                relativePAbBox.InstallMyPAbToPlayer();
                break;
            case BasicTalentPAbBoxUI.TypeOfAction.Uninstall:
                relativePAbBox.UninstallMyPAbFromPlayer();
                break;
            case BasicTalentPAbBoxUI.TypeOfAction.LevelUp:
                // Level changes are relative to the box's current level, one step each way.
                relativePAbBox.UpdateMyPAbToLvEffect(relativePAbBox.CurPAbLevel + 1);
                break;
            case BasicTalentPAbBoxUI.TypeOfAction.LevelDown:
                relativePAbBox.UpdateMyPAbToLvEffect(relativePAbBox.CurPAbLevel - 1);
                break;
        }


    }

    public override void RejectFunc()
    {
        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);
        // Cancelling closes the passive box's info panel and performs no action.
        relativePAbBox.TogglePAbInfoBox(false);
    }



    #endregion
}
