/*
 * Talent box that unlocks a talent once the confirm button is held for HoldKeyTimeForUnlock
 * seconds. A click first sets m_ClickFromHere, and repeated ConfirmButtonDown calls then add
 * unscaled frame time and drive the info box's install bar. When the hold completes, the talent is
 * reported to TalentPoolManager, the box switches to Unlocked, the unlock animation plays and
 * HammondEmblem is spent. The price comes from CurrencyMng at init, replacing the default of 10.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using UnityEngine.UI;

public class TalentUnlockBoxUI : BasicTalentPAbBoxUI
{
    [Header("天赋解锁框体")]
    [Tooltip("解锁后图片")]
    public Image UnlockedImage;
    [Tooltip("解锁动画")]
    public BoxUIAnimEvent UnlockAnim;

    public int UnlockCost = 10;
    [Tooltip("")]
    public int CostEachLv;

    protected float HoldKeyTimeForUnlock = 1f;

    #region 接口实现
    public override bool IfMachineLabCanWork()
    {
        // This box reports that the machine lab can always work, whatever its state.
        return true;
    }
    public override void InitPAbBoxData()
    {
        base.InitPAbBoxData();
        // The icon is looked up by RelativePAbID and reused for the hover and chosen images when
        // those exist.
        MyButtonComp.image.sprite = IconManager.GetPAbIcon(RelativePAbID);
        if (ImageOnPEnter)
        {
            ImageOnPEnter.sprite = MyButtonComp.image.sprite;
        }
        if (ImageOnChosen)
        {
            ImageOnChosen.sprite = MyButtonComp.image.sprite;
        }

        // Overrides the inspector or default UnlockCost, so the price always comes from
        // CurrencyMng for this ID.
        UnlockCost = CurrencyMng.CurrencyMngIns.GetTalentUnlockPrice(RelativePAbID);
    }

    public override void PointerFunc_ConfirmButtonClick()
    {
        m_ClickFromHere = true;
    }
    public override void PointerFunc_ConfirmButtonDown()
    {
        if (!m_ClickFromHere)
            return;

        if (UnlockState != StateOfUnlock.Locked)
            return;

        // Once the hold has reached the threshold, further calls do nothing, so a single hold
        // can't unlock twice.
        if (HoldActionPassedTime >= HoldKeyTimeForUnlock)
            return;

        // Fails when the HammondEmblem balance is short. Passing true also shows a tip and
        // releases the button, so progress stops at once.
        if (!CheckIfEnoughCurrency(true))
            return;

        // Unscaled time keeps the hold progressing even when the game's time scale is 0. For
        // example, with a 1 s threshold and calls at 1/60 s, the bar reaches 1 after 60 calls and
        // the unlock fires.
        HoldActionPassedTime += Time.unscaledDeltaTime;
        TalentPoolManager.PAbInfoBox.KeepInstallBarGrow(HoldActionPassedTime / HoldKeyTimeForUnlock);
        if (HoldActionPassedTime >= HoldKeyTimeForUnlock)
        {
            // Clamped to the threshold so the ratio passed to the bar never goes above 1 on the
            // next refresh.
            HoldActionPassedTime = HoldKeyTimeForUnlock;
            UnlockTheTalent();
        }
    }
    protected override void UpdatePAbInfoBoxByCurSituation()
    {
        FillStringIntoPAbInfoBox();
        TalentPoolManager.PAbInfoBox.UpdateCostCurrencyInfo(UnlockCost, true);
    }
    #endregion

    /// <summary>
    /// Locked shows UnlockedImage and Unlocked hides it; other states only update UnlockState.
    /// </summary>
    public void SetLockState(StateOfUnlock state)
    {
        UnlockState = state;
        switch (state)
        {
            case StateOfUnlock.Locked:
                UnlockedImage.gameObject.SetActive(true);
                break;
            case StateOfUnlock.Unlocked:
                UnlockedImage.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The state is set to Unlocked before the currency is spent, so the guards in
    /// ConfirmButtonDown already reject later presses.
    /// </summary>
    protected void UnlockTheTalent()
    {
        TalentPoolManager.UnlockATalent(RelativePAbID);
        SetLockState(StateOfUnlock.Unlocked);

        UnlockAnim.gameObject.SetActive(true);
        UnlockAnim.OnRecycleEvent += () =>
        {
            //解锁完成后
            UnlockAnim.gameObject.SetActive(false);
        };

        //花费货币
        CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.HammondEmblem, UnlockCost);

        // Releasing the button here resets the hold for the next interaction.
        PointerFunc_ConfirmButtonUp();
    }

    protected bool CheckIfEnoughCurrency(bool displayTip)
    {
        bool ifEnough = CurrencyMng.CurrencyMngIns.CheckHasEnoughCurreny(CurrencyMng.TypeOfCurrency.HammondEmblem, UnlockCost);

        if(displayTip && !ifEnough)
        {
            UIManager.UIMInstance.ShowCustomTip(UITextManager.NoEnoughCash);
            PointerFunc_ConfirmButtonUp();
        }
        return ifEnough;
    }

    /// <summary>
    /// Hides the animation if the box is disabled mid-play, so it doesn't reappear when re-enabled.
    /// </summary>
    private void OnDisable()
    {
        UnlockAnim.gameObject.SetActive(false);
    }
}
