/*
 * Keeps the master, music and sound-effect volumes in the 0 to 1 range and pushes each to
 * AudioManager as soon as it is set. Each value is also shown as a percentage. Start binds six
 * SoundVolButton instances to this page; while pressed, they nudge a volume through the Assign
 * methods. As a BasicSettingPage it answers SettingMenu's leave checks, opening the menu's confirm
 * box when m_HaveAnyChange is set and routing the answer back to the menu. A one-frame layout
 * rebuild coroutine reruns on enable after the localized texts change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundSetting : BasicSettingPage
{
    #region Text Component

    [Header("文本")]
    [Tooltip("")]
    public Text TotalVolText;

    [Tooltip("")]
    public Text MusicVolText;

    [Tooltip("")]
    public Text SEVolText;

    #endregion Text Component

    #region Play State Umdate

    [Header("调整按钮")]
    [Tooltip("")]
    public SoundVolButton TotalVolButton_Low;

    [Tooltip("")]
    public SoundVolButton TotalVolButton_High;

    [Tooltip("")]
    public SoundVolButton MusicVolButton_Low;

    [Tooltip("")]
    public SoundVolButton MusicVolButton_High;

    [Tooltip("")]
    public SoundVolButton SEVolButton_Low;

    [Tooltip("")]
    public SoundVolButton SEVolButton_High;

    [Header("显示数值")]
    [Tooltip("")]
    public Text TotalVolValueTex;

    [Tooltip("")]
    public Text MusicVolValueTex;

    [Tooltip("")]
    public Text SEVolValueTex;

    /// <summary>
    /// Current clamped value, which SoundVolButton reads to compute its next step; the next two
    /// fields work the same way.
    /// </summary>
    [HideInInspector]
    public float TotalVolumeV;

    [HideInInspector]
    public float MusicVolumeV;

    [HideInInspector]
    public float SEVolumeV;

    #endregion Play State Umdate

    /// <summary>
    /// Parent of the volume labels, whose layout is rebuilt after text changes.
    /// </summary>
    RectTransform m_rebuildTarget;

    /// <summary>
    /// Set by UpdateUIText so that the next OnEnable reruns Dely. Start sets it too, so the first
    /// re-enable rebuilds once more.
    /// </summary>
    bool m_needUpdate;

    private void Start()
    {
        m_rebuildTarget = TotalVolText.transform.parent.GetComponent<RectTransform>();

        TotalVolButton_Low.InitSoundVolButton(this);
        TotalVolButton_High.InitSoundVolButton(this);
        MusicVolButton_Low.InitSoundVolButton(this);
        MusicVolButton_High.InitSoundVolButton(this);
        SEVolButton_Low.InitSoundVolButton(this);
        SEVolButton_High.InitSoundVolButton(this);

        StartCoroutine(Dely());
        UpdateUIText();
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;
    }

    private void OnDestroy()
    {
        UITextManager.UITextDefIns.OnLangChangeEvent -= UpdateUIText;
        StopAllCoroutines();
    }

    private void UpdateUIText()
    {
        m_needUpdate = true;

        TotalVolText.text = UITextManager.PM_Sec_SoundSetting_MasterVol;
        MusicVolText.text = UITextManager.PM_Sec_SoundSetting_BGMVol;
        SEVolText.text = UITextManager.PM_Sec_SoundSetting_SEVol;
    }

    /// <summary>
    /// Marks the layout dirty, waits one frame, then writes the local position (0, 0.01, 0) on the
    /// rebuilt target.
    /// </summary>
    public IEnumerator Dely()
    {
        LayoutRebuilder.MarkLayoutForRebuild(m_rebuildTarget);
        yield return null;
        m_rebuildTarget.localPosition = new Vector3(0f, 0.01f, 0f);
    }

    private void OnEnable()
    {
        // Each opening starts with no pending changes.
        m_HaveAnyChange = false;

        if (m_needUpdate)
        {
            StartCoroutine(Dely());
            m_needUpdate = false;
        }
    }

    private void OnDisable()
    {
        if (m_needUpdate)
        {
            StopAllCoroutines();
        }
    }

    public override void UpdateSettingByFile(MMArchiveData.GameSettingData data)
    {
        AssignTotalVolume(data.TotalVolume);
        AssignMusicVolume(data.MusicVolume);
        AssignSEVolume(data.SEVolume);
    }

    /// <summary>
    /// Truncates rather than rounds: 0.456 becomes 45.6, then 45, then "45%"; 1 gives "100%".
    /// </summary>
    protected string TransformString(float value)
    {
        return string.Format("{0}%",((int)(value * 100)).ToString());
    }

    /// <summary>
    /// Clamps the value, so 1.2 becomes 1 and -0.05 becomes 0. It applies the result immediately to
    /// AudioManager rather than waiting for ConfirmChange; the music and effect methods work the
    /// same way.
    /// </summary>
    public void AssignTotalVolume(float value)
    {
        TotalVolumeV = value;
        if (TotalVolumeV > 1f)
        {
            TotalVolumeV = 1f;
        }
        if (TotalVolumeV < 0f)
        {
            TotalVolumeV = 0f;
        }
        AudioManager.GlobalVolRate = TotalVolumeV;
        TotalVolValueTex.text = TransformString(TotalVolumeV);
    }

    public void AssignMusicVolume(float value)
    {
        MusicVolumeV = value;
        if (MusicVolumeV > 1f)
        {
            MusicVolumeV = 1f;
        }
        if (MusicVolumeV < 0f)
        {
            MusicVolumeV = 0f;
        }
        AudioManager.BGMVolRate = MusicVolumeV;
        MusicVolValueTex.text = TransformString(MusicVolumeV);
    }

    public void AssignSEVolume(float value)
    {
        SEVolumeV = value;
        if (SEVolumeV > 1f)
        {
            SEVolumeV = 1f;
        }
        if (SEVolumeV < 0f)
        {
            SEVolumeV = 0f;
        }
        AudioManager.SEVolRate = SEVolumeV;
        SEVolValueTex.text = TransformString(SEVolumeV);
    }

    /// <summary>
    /// Here confirming and giving up only clear the flag, since the Assign methods have already
    /// applied the volumes.
    /// </summary>
    public override void ConfirmChange()
    {
        m_HaveAnyChange = false;
    }

    public override void GiveUpChange()
    {
        m_HaveAnyChange = false;
    }

    /// <summary>
    /// Sets all three volumes to 1, shown as "100%".
    /// </summary>
    public override void UseDefValue()
    {
        AssignTotalVolume(1f);
        AssignMusicVolume(1f);
        AssignSEVolume(1f);
        m_HaveAnyChange = false;
    }

    /// <summary>
    /// Returns true when nothing is pending. Otherwise it opens the menu's confirm box and returns
    /// false so the caller waits. Either answer applies or discards the change and closes the box.
    /// It then leaves the menu when isExitCheck is true, or replays the queued category switch
    /// otherwise, and finally clears the box's button events.
    /// </summary>
    public override bool CheckCanDireQuit(bool isExitCheck)
    {
        if (m_HaveAnyChange)
        {
            UIConfirmBox curConfirmBox = TotalSettingMenu.ShowOutConfirBox(UITextManager.PM_Sec_IfComfirmChange);
            curConfirmBox.LeftButton.MyButtonComp.onClick.AddListener(() =>
            {
                ConfirmChange();
                TotalSettingMenu.CloseConfirBox();
                if (isExitCheck)
                {
                    TotalSettingMenu.CheckBackToPauseMenuOrLeaveSettingMenu();
                }
                else
                {
                    TotalSettingMenu.JumpToNextPage();
                }
                curConfirmBox.ClearAllEvent();
            });
            curConfirmBox.RightButton.MyButtonComp.onClick.AddListener(() =>
            {
                GiveUpChange();
                TotalSettingMenu.CloseConfirBox();
                if (isExitCheck)
                {
                    TotalSettingMenu.CheckBackToPauseMenuOrLeaveSettingMenu();
                }
                else
                {
                    TotalSettingMenu.JumpToNextPage();
                }
                curConfirmBox.ClearAllEvent();
            });
            return false;
        }
        return true;
    }
}

public class SoundVolButton : BasicSingleButton
{
    public enum TypeOfAdjusting
    {
        Higher,
        Lower
    }

    [Tooltip("提高或降低")]
    public TypeOfAdjusting AdjustingType;

    public enum ClassOfAdjustSound
    {
        TotalVolume,
        MusicVolume,
        SEVolume
    }

    [Tooltip("调整的声音类型")]
    public ClassOfAdjustSound SoundClass;
    public SoundSetting SettingPage;
    /// <summary>
    /// A rate per second. At 60 fps one frame is about 0.0167 s, so each step is about 0.005, and
    /// going from 0 to 1 takes about 3.3 s.
    /// </summary>
    protected float DeltaVolValueOnHold = 0.3f;
    protected int NegativeParam = 1;

    public void InitSoundVolButton(SoundSetting settingPage)
    {
        SettingPage = settingPage;
    }

    /// <summary>
    /// Moves the chosen volume by DeltaVolValueOnHold times the sign times the unscaled frame time.
    /// Unscaled time keeps it moving when the time scale is zero, and the Assign method clamps the
    /// result. It stops after the base handling if InitSoundVolButton was never called.
    /// </summary>
    public override void PointerFunc_ConfirmButtonDown()
    {
        base.PointerFunc_ConfirmButtonDown();

        if (SettingPage == null)
            return;
        switch (AdjustingType)
        {
            case TypeOfAdjusting.Higher: NegativeParam = 1;break;
            case TypeOfAdjusting.Lower: NegativeParam = -1; break;
        }
        switch (SoundClass)
        {
            case ClassOfAdjustSound.TotalVolume: SettingPage.AssignTotalVolume(SettingPage.TotalVolumeV + DeltaVolValueOnHold * NegativeParam * Time.unscaledDeltaTime); break;
            case ClassOfAdjustSound.MusicVolume: SettingPage.AssignMusicVolume(SettingPage.MusicVolumeV + DeltaVolValueOnHold * NegativeParam * Time.unscaledDeltaTime); break;
            case ClassOfAdjustSound.SEVolume: SettingPage.AssignSEVolume(SettingPage.SEVolumeV + DeltaVolValueOnHold * NegativeParam * Time.unscaledDeltaTime); break;
        }
    }
}
