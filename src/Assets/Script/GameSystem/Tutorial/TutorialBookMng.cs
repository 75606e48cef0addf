/*
 * Runs the in-game tutorial book: Awake links each tag button to its TutorialBookTag and wires the
 * scroll and quit buttons, and Start fills every label from UITextManager and refills it on each
 * language change. ToggleTutorialBookPanel opens or closes the book as the current UI module,
 * while TemporarilyToggleBookPanel shows it over another module without taking that role.
 * Selecting a tag shows its content and sets the detail ScrollRect that the up and down buttons
 * move. Unlocked tag indices are kept in CurUnlockedTagIndexList, which the new-icon hiding reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Pixeye.Unity;

public class TutorialBookMng : TagButtonManager
{

  /// <summary>
  /// Open or closed; both toggle methods set it together with TutoBookMode.
  /// </summary>
  public enum OpenStateOfTutoBook
  {
    Closed,
    Opened,
  }

  [Foldout("tag按钮", true)]
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_BaseIntro;
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_Armor;
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_Engine;
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_Core;
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_Weapon;
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_MapTransport;

  [Foldout("tag按钮", false)]
  [Tooltip("")]
  public UnityEngine.UI.Text[] TutTag_CarryWeight;

  [Foldout("基础介绍文本", true)]
  public UnityEngine.UI.Text TutCont_BaseIntro_RobotDescript;
  [Foldout("基础介绍文本", false)]
  public UnityEngine.UI.Text TutCont_BaseIntro_MachineDetail;


  [Foldout("身体介绍", true)]
  public UnityEngine.UI.Text TutCont_Aromr_AromrDes;
  public UnityEngine.UI.Text TutCont_Aromr_ShieldDes;
  public UnityEngine.UI.Text TutCont_Aromr_StructDes;
  [Tooltip("身体技能介绍")]
  public UnityEngine.UI.Text TutCont_Aromr_AbilityDes;
  [Tooltip("身体技能强度")]
  public UnityEngine.UI.Text TutCont_Armor_AAbSt;
  [Foldout("身体介绍", false)]
  [Tooltip("身体技能等级")]
  public UnityEngine.UI.Text TutCont_Armor_AbLv;

  [Foldout("引擎介绍", true)]
  [Tooltip("引擎基础描述文本")]
  public UnityEngine.UI.Text TutCont_Engine_EngineDes;
  [Tooltip("技能强度")]
  public UnityEngine.UI.Text TutCont_Engine_AbilityDes;
  [Tooltip("引擎技能")]
  public UnityEngine.UI.Text TutCont_Engine_AAbSt;
  [Foldout("引擎介绍", false)]
  [Tooltip("引擎技能等级")]
  public UnityEngine.UI.Text TutCont_Engine_AbLv;

  [Foldout("核心介绍", true)]
  [Tooltip("")]
  public UnityEngine.UI.Text TutCont_Core_CoreDes;
  [Foldout("核心介绍", false)]
  [Tooltip("")]
  public UnityEngine.UI.Text TutCont_Core_ElecDes;

  [Foldout("武器介绍", true)]
  [Tooltip("武器基础介绍")]
  public UnityEngine.UI.Text TutCont_Weapon_WeaponDes;
  [Tooltip("武器切换")]
  public UnityEngine.UI.Text TutCont_Weapon_SwDes;
  [Tooltip("武器热量描述")]
  public UnityEngine.UI.Text TutCont_Weapon_HeatDes;
  [Tooltip("主动散热描述")]
  public UnityEngine.UI.Text TutCont_Weapon_ActiveDissHeat;
  [Foldout("武器介绍", false)]
  [Tooltip("武器过热状态")]
  public UnityEngine.UI.Text TutCont_Weapon_OverHeat;

  [Foldout("传送介绍", false)]
  [Tooltip("")]
  public UnityEngine.UI.Text TutCont_Map_MapDes;
  [Foldout("传送介绍", false)]
  [Tooltip("")]
  public UnityEngine.UI.Text TutCont_Map_TransDes;

  [Foldout("负重介绍", true)]
  [Tooltip("")]
  public UnityEngine.UI.Text TutCont_Weight_WeightDes;
  [Foldout("负重介绍", false)]
  [Tooltip("")]
  public UnityEngine.UI.Text TutCont_Weight_WeightPunish;


  [Tooltip("总体部分")]
  public GameObject MainPart;
  /// <summary>
  /// Normal when opened through ToggleTutorialBookPanel, TempMode when opened through
  /// TemporarilyToggleBookPanel, Null when closed by either.
  /// </summary>
  public enum ModeOfTutoBook
  {
    Null,
    Normal,
    TempMode,
  }

  public OpenStateOfTutoBook TutoBookOpenState;
  public ModeOfTutoBook TutoBookMode;

  /// <summary>
  /// 原始数据
  /// </summary>
  string[][] DataArray;
  /// <summary>
  /// 行数
  /// </summary>
  string[] LineArray;
  /// <summary>
  /// 获取到的数据
  /// </summary>
  string[] CurrentDataArray;


  /// <summary>
  /// 所有tab
  /// </summary>
  [HideInInspector]
  public List<TutorialBookTag> MyTagList = new List<TutorialBookTag>();


  [Tooltip("")]
  public ScrollRect TagScrRect;
  /// <summary>
  /// Read by list position in ShowContentOfSelectedTag: the tag at MyTagList position i uses entry
  /// i, so this list needs at least as many entries as there are tags, in the same order.
  /// </summary>
  public List<ScrollRect> DetailScrollRectList = new List<ScrollRect>();
  [Tooltip("")]
  public Scrollbar MyScrBar;

  /// <summary>
  /// Null until a tag is first shown; ToggleTutorialBookPanel uses that to select tag 0 on the
  /// first open only, so later opens keep the last shown tag.
  /// </summary>
  protected TutorialBookTag m_CurTag;

  /// <summary>
  /// The panel that ScrollDetailPanel moves; set together with m_CurTag.
  /// </summary>
  protected ScrollRect m_CurDetailScrollRect;

  /// <summary>
  /// Appended to on every unlock call with no duplicate check, so an index unlocked twice is listed
  /// twice and HideUnlockedTagNewIcon just hides that icon twice.
  /// </summary>
  [HideInInspector]
  public List<int> CurUnlockedTagIndexList = new List<int>();

  /// <summary>
  /// Normalized scroll per second for the tag list; it is multiplied by unscaledDeltaTime, so at 60
  /// fps each call moves 3 / 60 = 0.05 and the list still moves while timeScale is 0.
  /// </summary>
  protected float ScrollSpd = 3.0f;
  /// <summary>
  /// Fixed step of 56 content pixels per detail scroll, turned into a normalized amount by dividing
  /// by the content height.
  /// </summary>
  protected float m_DetailPanelScrollSpd = 28.0f * 2;
  [Tooltip("详细面板上移按钮")]
  public List<EventSingleButton> DetailPanelUpButton = new List<EventSingleButton>();
  [Tooltip("详细面板下移按钮")]
  public List<EventSingleButton> DetailPanelDownButton = new List<EventSingleButton>();

  [Tooltip("退出教程按钮")]
  public EventSingleButton Btn_Quit;

  [Tooltip("标题文本")]
  public Text Lab_Tutorial;


  /// <summary>
  /// Copies the current language's strings into every tag label and content label; the armor and
  /// engine strength and level labels share the same two source strings. Rerunning it just
  /// overwrites the labels, which the language-change event relies on.
  /// </summary>
  protected void UpdateUIText()
  {
    Lab_Tutorial.text = UITextManager.UITip_ShowTutor;

    foreach (var v in TutTag_BaseIntro)
    {
      v.text = UITextManager.TutTag_BaseIntro;
    }
    foreach (var v in TutTag_Armor)
    {
      v.text = UITextManager.TutTag_Armor;
    }
    foreach (var v in TutTag_Engine)
    {
      v.text = UITextManager.TutTag_Engine;
    }
    foreach (var v in TutTag_Core)
    {
      v.text = UITextManager.TutTag_Core;
    }
    foreach (var v in TutTag_Weapon)
    {
      v.text = UITextManager.TutTag_Weapon;
    }
    foreach (var v in TutTag_MapTransport)
    {
      v.text = UITextManager.TutTag_MapTransport;
    }
    foreach (var v in TutTag_CarryWeight)
    {
      v.text = UITextManager.TutTag_CarryWeight;
    }

    TutCont_BaseIntro_RobotDescript.text = UITextManager.TutCont_BaseIntro_RobotDescript;
    TutCont_BaseIntro_MachineDetail.text = UITextManager.TutCont_BaseIntro_MachineDetail;

    TutCont_Aromr_AromrDes.text = UITextManager.TutCont_Aromr_AromrDes;
    TutCont_Aromr_ShieldDes.text = UITextManager.TutCont_Aromr_ShieldDes;
    TutCont_Aromr_StructDes.text = UITextManager.TutCont_Aromr_StructDes;
    TutCont_Aromr_AbilityDes.text = UITextManager.TutCont_Aromr_AbilityDes;
    TutCont_Armor_AAbSt.text = UITextManager.TutCont_AAb_AAbStrDes;
    TutCont_Armor_AbLv.text = UITextManager.TutCont_AAb_AAbLv;

    TutCont_Engine_EngineDes.text = UITextManager.TutCont_Engine_EngineDes;
    TutCont_Engine_AbilityDes.text = UITextManager.TutCont_Engine_Skill;
    TutCont_Engine_AAbSt.text = UITextManager.TutCont_AAb_AAbStrDes;
    TutCont_Engine_AbLv.text = UITextManager.TutCont_AAb_AAbLv;

    TutCont_Core_CoreDes.text = UITextManager.TutCont_Core_CoreDes;
    TutCont_Core_ElecDes.text = UITextManager.TutCont_Core_ElecDes;

    TutCont_Weapon_WeaponDes.text = UITextManager.TutCont_Weapon_WeaponDes;
    TutCont_Weapon_SwDes.text = UITextManager.TutCont_Weapon_SwDes;
    TutCont_Weapon_ActiveDissHeat.text = UITextManager.TutCont_Weapon_ActiveDissHeat;
    TutCont_Weapon_HeatDes.text = UITextManager.TutCont_Weapon_HeatDes;
    TutCont_Weapon_OverHeat.text = UITextManager.TutCont_Weapon_OverHeat;

    TutCont_Map_MapDes.text = UITextManager.TutCont_Map_MapDes;
    TutCont_Map_TransDes.text = UITextManager.TutCont_Map_TransDes;

    TutCont_Weight_WeightDes.text = UITextManager.TutCont_Weight_WeightDes;
    TutCont_Weight_WeightPunish.text = UITextManager.TutCont_Weight_WeightPunish;
  }
  /// <summary>
  /// Matches TagButtonList and MyTagList by position: button i gets TagIndex i and its
  /// TutorialBookTag is stored at MyTagList[i] with a back reference to this manager, so every tag
  /// button needs a TutorialBookTag component.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    
    MyTagList.Clear();
    for (int i = 0; i < TagButtonList.Count; i++)
    {
      MyTagList.Add(TagButtonList[i].GetComponent<TutorialBookTag>());
      TagButtonList[i].TagIndex = i;
      MyTagList[i].MyTutoBookMng = this;
    }

    // The book stays hidden until one of the toggle methods opens it.
    MainPart.SetActive(false);

    for (int i01 = 0; i01 < DetailPanelUpButton.Count; i01++)
    {
      // Click and hold both step once, so a held button keeps stepping with each hold event; +1
      // moves toward the top, since a vertical normalized position of 1 is the top.
      DetailPanelUpButton[i01].OnClickEvent += () => { ScrollDetailPanel(1); };
      DetailPanelUpButton[i01].OnHoldClickEvent += () => { ScrollDetailPanel(1); };
    }
    for (int i02 = 0; i02 < DetailPanelDownButton.Count; i02++)
    {
      DetailPanelDownButton[i02].OnClickEvent += () => { ScrollDetailPanel(-1); };
      DetailPanelDownButton[i02].OnHoldClickEvent += () => { ScrollDetailPanel(-1); };
    }

    // Quit does not close the panel itself; it asks UIManager to exit the tutorial book.
    Btn_Quit.OnClickEvent += () => { UIManager.UIMInstance.ExitTutorialBook(); };
  }
  void Start()
  {
    UpdateUIText();
    // Subscribed after the first fill, so every later language change relabels the book.
    UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;
  }

  /// <summary>
  /// Same parsing as CSVLoader.ReadFromTextAsset, but it also keeps the raw lines in LineArray,
  /// which GetDataByID uses for its loop bound.
  /// </summary>
  void ReadGoalCSV(string path)
  {
    var textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
    LineArray = textFile.text.Split("\r"[0]);

    DataArray = new string[LineArray.Length - 1][];

    for (int i = 1; i < LineArray.Length - 1; i++)
    {
      DataArray[i] = LineArray[i].Split('|');
    }
  }
  /// <summary>
  /// Needs ReadGoalCSV first; the bound LineArray.Length - 1 equals DataArray.Length, so every
  /// parsed row from 1 up is searched. A miss logs and returns null rather than throwing, and a hit
  /// is also cached in CurrentDataArray.
  /// </summary>
  string[] GetDataByID(int id)
  {
    for (int i = 1; i < LineArray.Length - 1; i++)
    {
      // Rows keep the \n from CRLF line ends, so id 12 is looked up as "\n12".
      string findId = string.Format("\n{0}", id);
      if (DataArray[i][0] == findId)
      {
        CurrentDataArray = DataArray[i];
        return CurrentDataArray;
      }
    }
    Debug.Log("无法找到对应ID : " + id);
    return null;
  }

  /// <summary>
  /// 开关教程Panel
  /// </summary>
  /// <param name="toggle"></param>
  public void ToggleTutorialBookPanel(bool toggle)
  {
    // Opening makes the book the current UI module; closing clears the module, hands control back
    // to the player when in the tutorial part of the game, and clears both action states of every
    // tag button.
    MainPart.SetActive(toggle);
    if (toggle)
    {
      TutoBookOpenState = OpenStateOfTutoBook.Opened;
      UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.TutorialBook);
      TutoBookMode = ModeOfTutoBook.Normal;

      // 1 is the top of a vertical ScrollRect, so each open starts the tag list at the top.
      TagScrRect.verticalNormalizedPosition = 1.0f;
      if (m_CurTag == null)
      {
        ShowContentOfSelectedTag(0);
        AutoFirstTagChosen();
      }
    }
    else
    {
      TutoBookOpenState = OpenStateOfTutoBook.Closed;
      UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
      TutoBookMode = ModeOfTutoBook.Null;
      if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
      {
        TutorialManager.TutorialMngIns.MyPlayer.TogglePlayerActionPermit(true, TutorialManager.TutorialMngIns.gameObject);
        TutorialManager.TutorialMngIns.DealOnExitTutorialBook();
      }
      // Time scale is set back to 1 on every close, whatever paused the game before.
      Time.timeScale = 1.0f;
      for (int i = 0; i < TagButtonList.Count; i++)
      {
        TagButtonList[i].ChangeButtonActionState(0, false);
        TagButtonList[i].ChangeButtonActionState(1, false);
      }
    }
  }
  /// <summary>
  /// 暂时开关教程Panel
  /// </summary>
  /// <param name="toggle"></param>
  public void TemporarilyToggleBookPanel(bool toggle)
  {
    // Shows or hides the book without changing UIManager's current module, so the module
    // underneath stays current; if that module is the Machine Lab, its actions are turned off
    // while the book is open and back on when it closes.
    MainPart.SetActive(toggle);
    if (toggle)
    {
      TutoBookOpenState = OpenStateOfTutoBook.Opened;
      TutoBookMode = ModeOfTutoBook.TempMode;

      // Opening drops any focus held on Machine Lab equipped or inventory slots.
      MachineLabUI.Instance.OnLostFocusOnEquippedBox();
      MachineLabUI.Instance.OnLostFocusOnInventoryEle();
    }
    else
    {
      TutoBookOpenState = OpenStateOfTutoBook.Closed;
      TutoBookMode = ModeOfTutoBook.Null;
    }

    UIManager.TotalModuleOfUI curModule = UIManager.UIMInstance.CurUITotalModule;
    switch (curModule)
    {
      case UIManager.TotalModuleOfUI.MachineLab:
        MachineLabUI.Instance.ToggleActPermission(!toggle, this.gameObject);
        break;
    }

    // Runs on both opening and closing.
    TutorialManager.TutorialMngIns.DealOnExitTempTutorBook();
  }

  /// <summary>
  /// 显示选中的tag的Content
  /// </summary>
  /// <param name="selectedTagIndex"></param>
  public void ShowContentOfSelectedTag(int selectedTagIndex)
  {
    // Hides every tag's content and shows only the one whose TagIndex matches, so the match is by
    // TagIndex and not by list position; with no match all content stays hidden and the current
    // tag and panel are left as they were.
    for (int i = 0; i < MyTagList.Count; i++)
    {
      MyTagList[i].ToggleMyContent(false);
      if (MyTagList[i].TagIndex == selectedTagIndex)
      {
        MyTagList[i].ToggleMyContent(true);
        m_CurTag = MyTagList[i];
        m_CurDetailScrollRect = DetailScrollRectList[i];
      }
    }
  }

  public void ScrollDetailPanel(int towardIndex)
  {
    // Does nothing before any tag is shown or while the detail panel's object is inactive.
    if (!m_CurDetailScrollRect || !m_CurDetailScrollRect.gameObject.activeSelf) { return; }
    // Only 1 scrolls up; any other value, such as 0 or 2, scrolls down.
    towardIndex = towardIndex == 1 ? 1 : -1;
    // With content 560 pixels tall, one step changes the position by 56 / 560 = 0.1.
    m_CurDetailScrollRect.verticalNormalizedPosition += (m_DetailPanelScrollSpd / m_CurDetailScrollRect.content.rect.height) * towardIndex;
  }

  /// <summary>
  /// Tag列表下滚
  /// </summary>
  public void TagPanelScrollKeepUp()
  {
    // Meant for repeated calls while a control is held; raising y moves the list toward the top.
    if (TagScrRect == null) { return; }

    TagScrRect.normalizedPosition += new Vector2(0, ScrollSpd) * Time.unscaledDeltaTime;
  }
  /// <summary>
  /// Tag列表上滚
  /// </summary>
  public void TaglPanelScrollKeepDown()
  {
    // Same as TagPanelScrollKeepUp with the direction reversed, moving toward the bottom.
    if (TagScrRect == null) { return; }

    TagScrRect.normalizedPosition += new Vector2(0, -ScrollSpd) * Time.unscaledDeltaTime;
  }

  /// <summary>
  /// 锁住所有Tag的内容
  /// </summary>
  public void LockAllTag()
  {
    // Hides each tag's content and deactivates the tag object itself; CurUnlockedTagIndexList is
    // left as it is.
    for (int i = 0; i < MyTagList.Count; i++)
    {
      MyTagList[i].ToggleMyContent(false);

      MyTagList[i].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// 解锁所有知识-内容
  /// </summary>
  public void UnlockAllTag()
  {
    // Collects every tag's TagIndex, unlocks them all, then hides the new icon on each unlocked
    // tag so a full unlock shows no new markers.
    List<int> tempIndexList = new List<int>();
    for (int i = 0; i < MyTagList.Count; i++)
    {
      tempIndexList.Add(MyTagList[i].TagIndex);
    }
    UnlockAListOfTagContent(tempIndexList);
    HideUnlockedTagNewIcon();
  }
  /// <summary>
  /// 解锁知识-内容
  /// </summary>
  /// <param name="assignedTagIndex"></param>
  public void UnlockAListOfTagContent(List<int> assignedTagIndex)
  {
    // Indices are recorded even if no tag carries them.
    for (int i01 = 0; i01 < assignedTagIndex.Count; i01++)
    {
      CurUnlockedTagIndexList.Add(assignedTagIndex[i01]);
    }
    for (int i = 0; i < MyTagList.Count; i++)
    {
      // Nested match by TagIndex, so each listed index unlocks every tag carrying it.
      for (int i02 = 0; i02 < assignedTagIndex.Count; i02++)
      {
        if (MyTagList[i].TagIndex == assignedTagIndex[i02])
        {
          MyTagList[i].UnlockThisTag();
        }
      }
    }

    // The scroll position is set one frame later, after this frame's unlock calls.
    StartCoroutine(AdjustTagScrollRectView());
  }
  /// <summary>
  /// 隐藏所有已解锁内容的NewIcon
  /// </summary>
  public void HideUnlockedTagNewIcon()
  {
    for (int i01 = 0; i01 < MyTagList.Count; i01++)
    {
      for (int i02 = 0; i02 < CurUnlockedTagIndexList.Count; i02++)
      {
        if (MyTagList[i01].TagIndex == CurUnlockedTagIndexList[i02])
        {
          MyTagList[i01].HideNewTagIcon();
        }
      }
    }
  }

  public IEnumerator AdjustTagScrollRectView()
  {
    yield return null;
    // (0, 0) is the bottom-left end of the tag list.
    TagScrRect.normalizedPosition = new Vector2(0, 0);
  }

  public IEnumerator TempOpenForMLabTuotorial()
  {
    // WaitForSeconds uses scaled time, so this delay stalls while timeScale is 0.
    yield return new WaitForSeconds(1.2f);

    TemporarilyToggleBookPanel(true);

    // Icons of tags unlocked before this point are hidden before index 2 is unlocked.
    HideUnlockedTagNewIcon();
    var indexList = new List<int> { 2}; 
    UnlockAListOfTagContent(indexList);
    // Passes 2 + 1 = 3 to ChooseTagByIndex.
    ChooseTagByIndex(indexList[0]+1);
  }
}
