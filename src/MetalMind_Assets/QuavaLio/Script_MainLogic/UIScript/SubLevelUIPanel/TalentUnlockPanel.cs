/*
 * Talent unlock panel: on Start it fills six area captions with localized text and refreshes them
 * whenever the language changes, unsubscribing in OnDestroy. Two hold-capable buttons scroll the
 * ScrollRect vertically. A lock-all button clears every unlocked talent ID, refreshes the talent
 * pool state and saves the archive.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalentUnlockPanel : MonoBehaviour
{
    [Tooltip("ScrollRect")]
    public ScrollRect MyScrollRect;

    [Tooltip("")]
    public Transform GeneralArea;   
    [Tooltip("")]
    public Text Text_GeneralArea;
    [Tooltip("")]
    public Transform HeatDissArea;
    [Tooltip("")]
    public Text Text_HeatDissArea;
    [Tooltip("")]
    public Transform HeatPowerArea;
    [Tooltip("")]
    public Text Text_HeatPowerArea;
    [Tooltip("")]
    public Transform ElecArea;
    [Tooltip("")]
    public Text Text_ElecArea;
    [Tooltip("")]
    public Transform AutomataArea;
    [Tooltip("")]
    public Text Text_AutomataArea;
    [Tooltip("")]
    public Transform FortressArea;
    [Tooltip("")]
    public Text Text_FortressArea;

    [Tooltip("")]
    public Transform DespawnedBoxArea;

    [Tooltip("解锁面板上滚动按钮")]
    public EventSingleButton UpScrollButton;
    [Tooltip("解锁面板下滚动按钮")]
    public EventSingleButton DownScrollButton;

    [Tooltip("重新锁定按钮")]
    public Button Btn_LockAll;

    /// <summary>
    /// Normalized scroll units per second; ScrollMyPanel scales this by the frame's unscaled delta
    /// time.
    /// </summary>
    protected float scrollSpd = 10.0f;

    protected void Start()
    {
        UpdateUIText();
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;

        if (UpScrollButton)
        {
            UpScrollButton.HoldTriggerTime = 0.05f;
            UpScrollButton.OnClickEvent += () => 
            {
                ScrollMyPanel(1);
            };
            UpScrollButton.OnHoldClickEvent += () =>
            {
                // While held, scrolls at twice the single-click speed.
                ScrollMyPanel(1, 2);
            };
        }

        if (DownScrollButton)
        {
            DownScrollButton.HoldTriggerTime = 0.05f;
            DownScrollButton.OnClickEvent += () =>
            {
                ScrollMyPanel(-1);
            };
            DownScrollButton.OnHoldClickEvent += () =>
            {
                ScrollMyPanel(-1, 2);
            };
        }

        Btn_LockAll.onClick.AddListener(() => 
        {
            // Clearing comes first so the refresh sees an empty unlock list, and the save runs
            // last so the archive stores the relocked state.
            MachineLabUI.Instance.TalentPoolManager.CurAllUnlockedTalentIDList.Clear();
            //更新界面 更新数据 保存数据
            MachineLabUI.Instance.TalentPoolManager.UpdateTalentUnlockSitu();
            MMArchiveManager.ArchiveMngIns.SaveArchive();
        });
    }


    protected void OnDestroy()
    {
        // Unsubscribing from the text manager stops it calling UpdateUIText on a destroyed panel.
        UITextManager.UITextDefIns.OnLangChangeEvent -= UpdateUIText;
    }

    protected void UpdateUIText()
    {
        Text_GeneralArea.text = UITextManager.Gen;
        Text_HeatDissArea.text = UITextManager.HeatDiss;
        Text_HeatPowerArea.text = UITextManager.HeatPower;
        Text_ElecArea.text = UITextManager.Skill;
        Text_AutomataArea.text = UITextManager.Automata;
        Text_FortressArea.text = UITextManager.Fortess;
    }




    public void ScrollMyPanel(int towardIndex)
    {
        //负责移动整个界面
        if (MyScrollRect == null)
        {
            return;
        }

        // Any value other than 1, including 0, is treated as -1.
        towardIndex = towardIndex == 1 ? 1 : -1;

        // Uses unscaled time so scrolling still moves when timeScale is zero. At 60 fps one call
        // moves about 10 × 0.0167 ≈ 0.17 of the range.
        MyScrollRect.normalizedPosition += new Vector2(0, scrollSpd * towardIndex * Time.unscaledDeltaTime);
    }

    public void ScrollMyPanel(int towardIndex, float spdParam)
    {
        //负责移动整个界面
        if (MyScrollRect == null)
        {
            return;
        }

        towardIndex = towardIndex == 1 ? 1 : -1;

        // spdParam multiplies the step; the hold handlers pass 2, giving about 0.33 per call at 60
        // fps.
        MyScrollRect.normalizedPosition += new Vector2(0, scrollSpd * towardIndex * Time.unscaledDeltaTime * spdParam);
    }


}
