/*
 * Drives the talent-pool screen, which has three tabbed panels: a fixed pool built from boxes
 * already in the scene, a random pool that is re-rolled for currency, and a chip pool with a
 * capped number of equipped boxes. Talent data comes from a '|'-separated CSV loaded from
 * Resources. ReadAllTalentCSV must run before InitTalentPool, because the unlock bookkeeping reads
 * that table. Random and chip boxes are spawned from prefabs into the shared UI SpawnPool and
 * despawned back to recycle parents. When a box is recycled, its ID's drop permission is handed
 * back to LootManager.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
using DG.Tweening;
using Pixeye.Unity;

public class TalentPAbPoolManager : MonoBehaviour
{
    /// <summary>
    /// Selects which pool LootManager draws from; DelyUpdateTalent passes RandomPool.
    /// </summary>
    public enum ClassOfPAbPool
    {
        FixedPool,
        RandomPool,
        ChipPool
    }

    [HideInInspector]
    public Player MyPlayer;

    /// <summary>
    /// Taken from the game manager in InitTalentPool; every Spawn and Despawn below needs it set
    /// first.
    /// </summary>
    [HideInInspector]
    public SpawnPool UIPool;
    [Tooltip("天赋Icon")]
    public Image TalentCostIcon;

    //! 外部数据设置
    [Header("")]
    [Tooltip("固定与随机按钮管理")]
    public TagButtonManager TotalTagManager;

    [Tooltip("右侧整体天赋池框体")]
    public GameObject WholePoolPanel;

    [Tooltip("被动信息框体")]
    public PAbDetailInfoBox PAbInfoBox;

    [Tooltip("固定天赋面板")]
    public GameObject FixTalentPanel;

    [Tooltip("固定池的ScrollRect")]
    public ScrollRect FixPoolScrollRect;

    [Tooltip("固定天赋池文本")]
    public Text FixPoolTypeText;

    [Tooltip("随机天赋面板")]
    public GameObject RandomTalentPanel;

    [Tooltip("芯片池面板")]
    public GameObject ChipPoolPanel;

    [Tooltip("天赋面板登场位置")]
    public Transform TalentPoolOnStagePos;

    [Tooltip("天赋面板退场位置")]
    public Transform TalentPoolOffStagePos;

    [Tooltip("信息框登场位置")]
    public Transform InfoBoxOnStagePos;

    [Tooltip("信息框退场位置")]
    public Transform InfoBoxOffStagePos;

    [Tooltip("所有的固定天赋组")]
    public List<RectTransform> FixPAbGroupList;

    [Tooltip("")]
    public RectTransform DesTextGroup;

    //! 被动信息列表相关
    //! 被动显示信息,
    private string[][] PAbInfoArray;

    private string[] InfoLineArray;

    private string[] AssignInfoArray;


    //! 被动开销信息列表相关
    private string[][] TalentPDataArray;

    private string[] LineTalentPData;

    private string[] AssignTalentPDataArray;


    //! 被动UI自身相关
    [Header("基础天赋相关")]
    [Tooltip("")]
    public Text GenText;
    [Tooltip("")]
    public Text HeatDissText;

    [Tooltip("")]
    public Text HeatPower;

    [Tooltip("")]
    public Text Elec;

    [Tooltip("")]
    public Text Automata;

    [Tooltip("")]
    public Text Fortress;

    [Tooltip("天赋被锁定状态图片Pre")]
    public GameObject BeLockedImagePre;

    //! UI相关
    [HideInInspector]
    public List<BasicTalentPAbBoxUI> AllFixPAbBoxList = new List<BasicTalentPAbBoxUI>();

    [HideInInspector]
    public Dictionary<int, BasicTalentPAbBoxUI> FixPAbDict = new Dictionary<int, BasicTalentPAbBoxUI>();

    /// <summary>
    /// Normalized scroll units per second, applied with unscaled time in ScrollBasicTalentPanel.
    /// </summary>
    protected float BasicTalentPanelScrollSpd = 1.5f;

    #region 随机池相关变量
    [Header("进阶天赋相关")]
    
    [Tooltip("随机天赋加点限制数量")]
    public int RandomTalentLimitNum = 12;

    [HideInInspector]
    public int CurSelectedRandomPAbNum = 0;

    private bool IfReachTheLimitNum;

    private string randomPAbPath01 = "UI/TalentPool/RandomPool/";

    private string randomPAbPath02;

    /// <summary>
    /// IDs drawn during the latest refresh, at most four.
    /// </summary>
    protected List<int> PickedPAbIDThisTime = new List<int>();

    public List<BasicTalentPAbBoxUI> CurSpawnedRandomPAbList = new List<BasicTalentPAbBoxUI>();

    public List<BasicTalentPAbBoxUI> RemainRandomPAbBoxList = new List<BasicTalentPAbBoxUI>();

    /// <summary>
    /// Random boxes the player has moved into the selected area; these are kept across refreshes
    /// until ClearStoreData.
    /// </summary>
    protected List<BasicTalentPAbBoxUI> m_InstalledRandomPAbList = new List<BasicTalentPAbBoxUI>();

    [Tooltip("随机内容框父节点")]
    public Transform RandomPAbBoxParent;

    [Tooltip("刷新动画Image")]
    public BoxUIAnimEvent RefreshAnimImage;

    [Tooltip("已选择的天赋区域")]
    public Transform SelectedPAbArea;

    [Tooltip("已选择的区域的卷轴组件")]
    public ScrollRect SelectedPAbAreaScroll;

    [Tooltip("回收的天赋的父节点")]
    public Transform RecycleTrans;

    [Tooltip("确认是否移除天赋的确认框")]
    public ConfirmActionTalentBox ConfirmRemoveBox;

    [Tooltip("刷新天赋开销")]
    public int RefreshCost;

    [Tooltip("刷新按钮")]
    public BasicSingleButton RefreshButton;

    #endregion

    #region 芯片池相关变量

    [Header("芯片池相关")]
    [Tooltip("可装备芯片被动最大数量")]
    public int MaxChipPAbNum = 1;

    [Tooltip("芯片池被动存放父节点")]
    public Transform ChipPoolPAbParent;

    [Tooltip("芯片被动回收父节点")]
    public Transform ChipRecycleParent;

    /// <summary>
    /// EquipedChipPAbList, EquipedChipPAbIDList and EquipedChipPAbDict are added to and removed
    /// from together, so all three describe the same set of equipped chip boxes.
    /// </summary>
    [HideInInspector]
    public List<BasicTalentPAbBoxUI> EquipedChipPAbList = new List<BasicTalentPAbBoxUI>();

    [HideInInspector]
    public List<int> EquipedChipPAbIDList = new List<int>();

    [HideInInspector]
    public Dictionary<int, BasicTalentPAbBoxUI> EquipedChipPAbDict = new Dictionary<int, BasicTalentPAbBoxUI>();

    private string chipPAbPath01 = "UI/TalentPool/ChipPool/";

    private string chipPAbPath02;
    #endregion

    //! 进入与激活被动提示面板相关
    [HideInInspector]
    public BasicTalentPAbBoxUI CurPEnterPAbBox;

    [HideInInspector]
    public int ExtraTotalWeight = 0;

    //! 投币，采用Point或是Coin的操作提示条
    [HideInInspector]
    public List<BasicTalentPAbBoxUI> ActivedPAbList = new List<BasicTalentPAbBoxUI>();

    [HideInInspector]
    public List<int> ActivedPAbIDList = new List<int>();

    #region  解锁天赋项目

    [Header("解锁天赋相关")]
    [Tooltip("解锁天赋面板")]
    public TalentUnlockPanel TalentUnlockPanel;

    [Tooltip("解锁天赋框体prefab")]
    public GameObject TalentUnlockBoxPre;

    protected List<TalentUnlockBoxUI> SpawnedTalentUnlockBoxList = new List<TalentUnlockBoxUI>();

    /// <summary>
    /// Every ID in the point data flagged in column 9; rebuilt on each UpdateTalentUnlockSitu call.
    /// </summary>
    public List<int> OriLockedTalentIDList = new List<int>();

    /// <summary>
    /// The subset of OriLockedTalentIDList whose ID divided by 10000 is 2.
    /// </summary>
    public List<int> OriLockedAdvTalentIDList = new List<int>();

    /// <summary>
    /// IDs the player has unlocked; UnlockATalent adds to it and UpdateTalentUnlockSitu prunes IDs
    /// that are no longer lockable.
    /// </summary>
    public List<int> CurAllUnlockedTalentIDList = new List<int>();

    public Text UnlockTitleText;

    public GameObject NormalKeyTip;

    public GameObject UnlockKeyTip;

    public Text UnlockKeyTipText;

    [Tooltip("天赋池背景图片")]
    public GameObject TalentBackgroundImg;

    public GameObject TalentBackgroundImgMask;

    [Tooltip("")]
    public EventSingleButton UpScrollBtn;

    [Tooltip("")]
    public EventSingleButton DownScrollBtn;

    #endregion

    #region 相关音效
    [Foldout("音效相关", true)]
    [Tooltip("操作天赋时按住的音效")]
    public GameObject TalentHoldSFXPre;
    /// <summary>
    /// The hold sound that is playing; null when none is playing, so the next PlayHoldTalentSFX
    /// spawns a new one.
    /// </summary>
    protected SoundEffectObj TalentHoldSFX;

    [Tooltip("按住音效音高变化速度")]
    public float HoldSFXPithSpd = 1.2f;

    [Tooltip("天赋添加音效")]
    public GameObject TalentAddSFXPre;

    [Tooltip("天赋移除音效")]
    public GameObject TalentRemoveSFXPre;
    #endregion

    [HideInInspector]
    public List<Tweener> CurWorkingAnim = new List<Tweener>();

    private void Awake()
    {
    }

    public void ReadAllTalentCSV()
    {
        //读取天赋Point的金钱开销列表
        ReadTalentPointDataCSV("CSV/BaseData/TalentPointData");
    }

    void Start()
    {
        // Subscribes to language changes so the category labels are re-read whenever the language
        // changes, and fills them once now.
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;
        UpdateUIText();
        SwitchTotalTagContent(1);
        TotalTagManager.AutoFirstTagChosen();

        // The refresh animation drives the random pool: its recycle event does the actual re-roll,
        // and its open-complete event re-enables the refresh button and hides the animation image.
        RefreshAnimImage.OnRecycleEvent += () =>
        {
            DelyUpdateTalent();
        };

        RefreshAnimImage.OnOpenCompleteEvent += () =>
        {
            RefreshButton.ToggleInteractPermit(true);
            RefreshAnimImage.gameObject.SetActive(false);
        };

        // A click moves the list by one frame's step, and a hold calls the overload with a 1.5x
        // multiplier.
        if (UpScrollBtn)
        {
            UpScrollBtn.OnClickEvent += ()=>
            {
                ScrollBasicTalentPanel(1);
            };

            UpScrollBtn.OnHoldClickEvent += () =>
            {
                ScrollBasicTalentPanel(1, 1.5f);
            };
        }

        if (DownScrollBtn)
        {
            DownScrollBtn.OnClickEvent += () =>
            {
                ScrollBasicTalentPanel(-1);
            };

            DownScrollBtn.OnHoldClickEvent += () =>
            {
                ScrollBasicTalentPanel(-1, 1.5f);
            };
        }
    }

    protected void UpdateUIText()
    {
        GenText.text = UITextManager.Gen;
        HeatDissText.text = UITextManager.HeatDiss;

        HeatPower.text = UITextManager.HeatPower;
        Elec.text = UITextManager.Skill;
        Automata.text = UITextManager.Automata;
        Fortress.text = UITextManager.Fortess;

        UnlockTitleText.text = UITextManager.UnlockPAb_Title;
        UnlockKeyTipText.text = UITextManager.UnlockPAb_KeyTip;
    }

    /// <summary>
    /// 做天赋内部数值的初始化
    /// </summary>
    public void UpdateAllFixedPAbCostText()
    {
        // Re-evaluates each fixed box's price display against current currency.
        for (int i = 0; i < AllFixPAbBoxList.Count; i++)
        {
            AllFixPAbBoxList[i].RecheckCurrency();
        }
    }

    /// <summary>
    /// 所有随机池的天赋价格
    /// </summary>
    public void UpdateRandomPAbCostTip()
    {
        // Covers both installed boxes and boxes still offered in the random panel.
        for (int i = 0; i < m_InstalledRandomPAbList.Count; i++)
        {
            m_InstalledRandomPAbList[i].RecheckCurrency();
        }

        for (int i = 0; i < RemainRandomPAbBoxList.Count; i++)
        {
            RemainRandomPAbBoxList[i].RecheckCurrency();
        }
    }

    public void UpdateAllPAbText()
    {
        for (int i = 0; i < AllFixPAbBoxList.Count; i++)
        {
            AllFixPAbBoxList[i].UpdateUIText();
        }

        // RemainRandomPAbBoxList is assigned the same list object in DelyUpdateTalent, so these
        // two loops can visit the same boxes.
        for (int i = 0; i < CurSpawnedRandomPAbList.Count; i++)
        {
            CurSpawnedRandomPAbList[i].UpdateUIText();
        }

        for (int i = 0; i < RemainRandomPAbBoxList.Count; i++)
        {
            RemainRandomPAbBoxList[i].UpdateUIText();
        }

        for (int i = 0; i < EquipedChipPAbList.Count; i++)
        {
            EquipedChipPAbList[i].UpdateUIText();
        }

        for (int i = 0; i < ActivedPAbList.Count; i++)
        {
            ActivedPAbList[i].UpdateUIText();
        }
    }

    public void InitTalentPool()
    {
        //读取天赋界面上固定池的天赋信息
        UIPool = MetalMindGameManager.GMInstance.UIPool;
        SwitchTotalTagContent(1);

        // Rebuilds the fixed-box list and dictionary from the scene, so InitPAbBoxData runs on the
        // current children.
        GetAllFixPAbPoolElements();

        for (int i = 0; i < AllFixPAbBoxList.Count; i++)
        {
            AllFixPAbBoxList[i].InitPAbBoxData();
        }

        WholePoolPanel.transform.position = TalentPoolOffStagePos.position;
        PAbInfoBox.ClearAllBoxInfo();

        // Reads TalentPDataArray, so the point CSV must already be loaded.
        UpdateTalentUnlockSitu();
    }

    public void InitUIPos()
    {
        WholePoolPanel.transform.position = TalentPoolOffStagePos.position;
    }

    public void TalentPoolUIOnStage()
    {
        WholePoolPanel.transform.position = TalentPoolOnStagePos.position;
        WholePoolPanel.gameObject.SetActive(true);
        TotalTagManager.gameObject.SetActive(true);
        // Switches the on-screen key hints to the talent-pool module.
        MachineLabUI.Instance.KeyActionTipMng.SwitchKeyTipForLabMoudle(MachineLabUI.ModuleOfMachineLab.TalentPool);

        TalentBackgroundImg.SetActive(true);
        TalentBackgroundImgMask.SetActive(true);

        PAbInfoBox.gameObject.SetActive(false);
    }

    public void TalentPoolUIOffStage()
    {
        WholePoolPanel.transform.position = TalentPoolOffStagePos.position;
        WholePoolPanel.gameObject.SetActive(false);
        TotalTagManager.gameObject.SetActive(false);

        TalentBackgroundImg.SetActive(false);
        TalentBackgroundImgMask.SetActive(false);
        PAbInfoBox.gameObject.SetActive(false);
    }

    public bool TalentPoolUIIsFinish()
    {
        if (CurWorkingAnim.Count == 0)
            return true;
        else
            return false;
    }

    public void TalentPoolUICancle()
    {
        // Reverses every tween in progress without clearing the list.
        for (int i = 0; i < CurWorkingAnim.Count; i++)
        {
            CurWorkingAnim[i].PlayBackwards();
        }
    }

    //! 重置天赋界面的所有UI牌面
    public void ResetAllTalentChoose()
    {
        SwitchTotalTagContent(1);
        TotalTagManager.AutoFirstTagChosen();
        CurSelectedRandomPAbNum = 0;

        // Each pass handles only element 0, so the loop ends only once entries leave
        // ActivedPAbList as they are force-removed.
        while (ActivedPAbList.Count > 0)
        {
            if (ActivedPAbList[0].HasBeenInstalled)
            {
                ActivedPAbList[0].ForceToRemove();
            }
        }

        // Chip boxes are removed from the list explicitly here; the dictionary and ID list are
        // cleared afterwards in one step.
        while (EquipedChipPAbList.Count > 0)
        {
            EquipedChipPAbList[0].ForceToRemove();
            EquipedChipPAbList.RemoveAt(0);
        }

        EquipedChipPAbDict.Clear();
        EquipedChipPAbIDList.Clear();

        // Despawns the offered random boxes, which also hands their IDs back to LootManager.
        RecycleFreshedPAbInRandomPool();
        CurSpawnedRandomPAbList.Clear();
    }

    public void ResetAllUIDisplay()
    {
        PAbInfoBox.ClearAllBoxInfo();
    }

    public void ClearStoreData()
    {
        m_InstalledRandomPAbList.Clear();
    }

    #region  天赋及其开销的CSV文件读取
    //! 读取Csv文档数据并创建二重数组
    public void ReadTalentDesCSV(string path)
    {
        // Splitting on '\r' alone leaves each later line of a CRLF file starting with '\n'. That
        // is why the lookups below compare against "\n" plus the ID, and why the first field can
        // still go through int.Parse, which accepts leading whitespace.
        TextAsset csvFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        InfoLineArray = csvFile.text.Split('\r');
        // Rows 1 to Length-2 are filled: row 0 is the header and the last segment is what follows
        // the final '\r'.
        PAbInfoArray = new string[InfoLineArray.Length - 1][];

        for (int i = 1; i < InfoLineArray.Length - 1; ++i)
        {
            PAbInfoArray[i] = InfoLineArray[i].Split(("|")[0]);
        }
    }

    //! 通过PAbID来搜索并返回该PAbID的PAbINfo内容数组
    public string[] GetTalentDesByID(int id)
    {
        // Linear scan over the data rows. For example, id 10203 matches a row whose first field is
        // "\n10203". The method returns null when no row matches.
        for (int i = 1; i < InfoLineArray.Length - 1; ++i)
        {
            string theid = string.Format("\n{0}", id);
            if (PAbInfoArray[i][0] == theid)
            {
                // Caches the matched row in a field before returning it.
                AssignInfoArray = PAbInfoArray[i];
                return AssignInfoArray;
            }
        }
        return null;
    }

    //! 读取天赋对应解锁开销金钱
    public void ReadTalentPointDataCSV(string path)
    {
        TextAsset csvFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        LineTalentPData = csvFile.text.Split('\r');

        TalentPDataArray = new string[LineTalentPData.Length - 1][];
        for (int i = 1; i < LineTalentPData.Length - 1; ++i)
        {
            TalentPDataArray[i] = LineTalentPData[i].Split(("|")[0]);
        }
    }

    public string[] GetTalentPointDataByID(int id)
    {
        // Same scan as GetTalentDesByID, run over the point-data table.
        for (int i = 1; i < LineTalentPData.Length - 1; ++i)
        {
            string theid = string.Format("\n{0}", id);
            if (TalentPDataArray[i][0] == theid)
            {
                AssignTalentPDataArray = TalentPDataArray[i];
                return AssignTalentPDataArray;
            }
        }
        return null;
    }

    public bool CheckIfExistPAbID(int id)
    {
        // Uses the same "\n"+ID key form as the lookups, and returns true on the first match.
        for (int i = 1; i < LineTalentPData.Length - 1; ++i)
        {
            string theid = string.Format("\n{0}", id);
            if (TalentPDataArray[i][0] == theid)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    public void SwitchTotalTagContent(int tagIndex)
    {
        // Tab 1 shows the fixed panel, tab 2 the random panel and tab 3 the chip panel; any other
        // index leaves the panels unchanged.
        switch (tagIndex)
        {
            case 1:
                RandomTalentPanel.SetActive(false);
                FixTalentPanel.SetActive(true);
                ChipPoolPanel.SetActive(false);
                break;

            case 2:
                RandomTalentPanel.SetActive(true);
                FixTalentPanel.SetActive(false);
                ChipPoolPanel.SetActive(false);
                break;
            case 3:
                FixTalentPanel.SetActive(false);
                RandomTalentPanel.SetActive(false);
                ChipPoolPanel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Resets action state 1 on the tab buttons, the hovered box and the refresh button.
    /// </summary>
    public void ClearPEnterState()
    {
        foreach (BasicTagButton btn in TotalTagManager.TagButtonList)
        {
            btn.ChangeButtonActionState(1, false);
        }

        if (CurPEnterPAbBox)
        {
            CurPEnterPAbBox.ChangeButtonActionState(1, false);
        }

        RefreshButton.ChangeButtonActionState(1, false);

        if (RefreshButton.MyButtonComp)
        {
            // A refresh button that is not interactable means a refresh was paid for but its
            // animation has not finished. In that case the pool is re-rolled at once and the
            // button re-enabled, so the spent currency still yields new boxes.
            if (RefreshButton.MyButtonComp.interactable == false)
            {
                RefreshAnimImage.gameObject.SetActive(false);
                DelyUpdateTalent();
                RefreshButton.ToggleInteractPermit(true);
            }
        }
    }

    public void UpdateTalentUnlockSitu()
    {
        OriLockedTalentIDList.Clear();
        OriLockedAdvTalentIDList.Clear();

        // Skips rows whose ID field is only the newline left by the split. A row counts as
        // lockable when column 9 is non-empty.
        for (int i = 1; i < TalentPDataArray.Length - 1; ++i)
        {
            if (TalentPDataArray[i][0] != string.Format("\n{0}", string.Empty)
                && TalentPDataArray[i][9] != string.Empty)
            {
                OriLockedTalentIDList.Add(int.Parse(TalentPDataArray[i][0]));
            }
        }

        for (int i = 0; i < OriLockedTalentIDList.Count; i++)
        {
            // Integer division picks out the leading digit of a five-digit ID: 23105 / 10000 = 2,
            // so that ID goes into the advanced list.
            int result = OriLockedTalentIDList[i] / 10000;
            if (result == 2)
            {
                OriLockedAdvTalentIDList.Add(OriLockedTalentIDList[i]);
            }
        }

        List<int> invalidIDs = new List<int>();

        // Drops unlocked IDs that the table no longer marks as lockable. They are gathered first
        // and removed afterwards, so the list is not changed while it is being indexed.
        for (int i = 0; i < CurAllUnlockedTalentIDList.Count; i++)
        {
            if (!OriLockedTalentIDList.Contains(CurAllUnlockedTalentIDList[i]))
                invalidIDs.Add(CurAllUnlockedTalentIDList[i]);
        }

        for (int i = 0; i < invalidIDs.Count; i++)
        {
            CurAllUnlockedTalentIDList.Remove(invalidIDs[i]);
        }

        invalidIDs.Clear();

        // Advanced IDs not yet unlocked are handed to LootManager as IDs to leave out of drops.
        for (int i = 0; i < OriLockedAdvTalentIDList.Count; i++)
        {
            if (!CurAllUnlockedTalentIDList.Contains(OriLockedAdvTalentIDList[i]))
                invalidIDs.Add(OriLockedAdvTalentIDList[i]);
        }

        LootManager.LootMngIns.ExceptLockedAdvPAbID(invalidIDs);
    }

    public void InitOutsideData(Player player)
    {
        MyPlayer = player;
        // Gives every fixed box the player reference and forgets any hovered box.
        for (int i = 0; i < AllFixPAbBoxList.Count; i++)
        {
           AllFixPAbBoxList[i].InitOutsideData(player);
        }
        CurPEnterPAbBox = null;
    }

    /// <summary>
    /// 收取所有固定天赋的panel中的资源
    /// </summary>
    private void GetAllFixPAbPoolElements()
    {
        AllFixPAbBoxList.Clear();
        FixPAbDict.Clear();

        for (int i = 0; i < FixPAbGroupList.Count; i++)
        {
            // Only direct children of each group are scanned, and children without a
            // BasicTalentPAbBoxUI are skipped.
            for (int j = 0; j < FixPAbGroupList[i].childCount; j++)
            {
                BasicTalentPAbBoxUI pAbBox = FixPAbGroupList[i].GetChild(j).GetComponent<BasicTalentPAbBoxUI>();
                if (pAbBox)
                {
                    AllFixPAbBoxList.Add(pAbBox);
                    // Dictionary.Add throws on a repeated key, so each fixed box needs a distinct
                    // RelativePAbID.
                    FixPAbDict.Add(pAbBox.RelativePAbID, pAbBox);
                }
            }
        }

        CheckEveryPAbBoxInteractPermit();
    }

    /// <summary>
    /// Waits one frame so the layout settles, then scrolls to the top (y = 1).
    /// </summary>
    private IEnumerator DelayAdjustScrollRectView(ScrollRect rect)
    {
        yield return null;
        rect.normalizedPosition = new Vector2(0, 1f);
    }

    /// <summary>
    /// 接受进入的box
    /// </summary>
    /// <param name="box"></param>
    public void ReceiveCurPEnterBox(BasicTalentPAbBoxUI box)
    {
        CurPEnterPAbBox = box;
    }

    /// <summary>
    /// 清除进入的box
    /// </summary>
    /// <param name="box"></param>
    public void CleanCurPEnterBox(BasicTalentPAbBoxUI box)
    {
        CurPEnterPAbBox = null;
    }

    /// <summary>
    /// 根据当前的总计法术类型决定被动信息框的位置及显示
    /// </summary>
    public void ToggleAndPositionPAbInfoBox()
    {
    }

    /// <summary>
    /// 刷新被动信息框体
    /// </summary>
    /// <param name="infoList"></param>
    public void UpdatePAbInfoBox(List<string> infoList)
    {
        PAbInfoBox.AssignTextBoxValue(infoList);
    }

    public void CheckEveryPAbBoxInteractPermit()
    {
        for (int i = 0; i < AllFixPAbBoxList.Count; i++)
        {
            // Each fixed box is enabled exactly when its own click condition passes, so calling
            // this again re-syncs every box.
            if (AllFixPAbBoxList[i].CheckIfPassClickCondition())
            {
                AllFixPAbBoxList[i].ToggleInteractPermit(true);
            }
            else
            {
                AllFixPAbBoxList[i].ToggleInteractPermit(false);
            }
        }
    }

    /// <summary>
    /// 滚动天赋池列表
    /// </summary>
    /// <param name="toward"></param>
    public void ScrollBasicTalentPanel(int toward)
    {
        // Scrolling is ignored while the property panel is open.
        if (MachineLabUI.Instance.ScanInfoManager.IsPropertyPanelOpen)
        {
            return;
        }

        // Any direction other than 1 is treated as -1, so 0 scrolls down.
        if (toward != 1)
            toward = -1;

        // Unscaled time keeps scrolling working when the time scale is 0. At 1.5 speed and a 0.016
        // s frame, the position moves 0.024 per call.
        FixPoolScrollRect.normalizedPosition += new Vector2(0, BasicTalentPanelScrollSpd * toward * Time.unscaledDeltaTime);
    }

    public void ScrollBasicTalentPanel(int toward, float spdParam)
    {
        if (MachineLabUI.Instance.ScanInfoManager.IsPropertyPanelOpen)
        {
            return;
        }

        if (toward != 1)
            toward = -1;

        // With spdParam 1.5 the same 0.016 s frame moves the list by 1.5 * 0.016 * 1.5 = 0.036.
        FixPoolScrollRect.normalizedPosition += new Vector2(0, BasicTalentPanelScrollSpd * toward * Time.unscaledDeltaTime * spdParam);
    }

    /// <summary>
    /// 刷新生成一个随机池
    /// </summary>
    public void RandomUpdateTalent()
    {
        // Needs enough SecrectData currency and permission to act. The cost is deducted here, but
        // the boxes are replaced later, when the animation raises its recycle event and calls
        // DelyUpdateTalent.
        if (RefreshCost <= CurrencyMng.CurrencyMngIns.SecDataNum
            && MachineLabUI.Instance.CanAct)
        {
            CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SecrectData, RefreshCost);
            RefreshAnimImage.gameObject.SetActive(true);
            // Plays the "Refresh" state on layer 0 from normalized time 0, so a repeat refresh
            // restarts the clip.
            RefreshAnimImage.RelAnim.Play("Refresh",0,0);
            RefreshButton.ToggleInteractPermit(false);
        }
        else
        {
            // On failure, the button's action state is reset and a not-enough-cash tip is shown.
            RefreshButton.ChangeButtonActionState(1, false);
            UIManager.UIMInstance.ShowCustomTip(UITextManager.NoEnoughCash);
        }
    } 

    protected void DelyUpdateTalent()
    {
        // The old offered boxes are despawned first, so their IDs can be drawn again in this roll.
        RecycleFreshedPAbInRandomPool();

        PickedPAbIDThisTime.Clear();

        // Four draws are made. A drawn ID of 0 adds nothing, so fewer than four boxes can appear.
        for (int i = 0; i < 4; i++)
        {
            LootManager.LootMngIns.PrepareWorkBeforeDropLoot();
            int id = LootManager.LootMngIns.DecidePAbIDFromTheGenre(ClassOfPAbPool.RandomPool);
            if (id != 0)
            {
                PickedPAbIDThisTime.Add(id);
            }
        }

        CurSpawnedRandomPAbList.Clear();

        for (int i = 0; i < PickedPAbIDThisTime.Count; i++)
        {
            string slice = PickedPAbIDThisTime[i].ToString();
            // The second digit of the ID picks the prefab folder. For example, 23105 gives '3',
            // which loads "UI/TalentPool/RandomPool/Elec/RanPAbBox_23105".
            switch (slice[1].ToString())
            {
                case "0":
                    randomPAbPath02 = "General/RanPAbBox_";
                    break;
                case "1":
                    randomPAbPath02 = "HeatDiss/RanPAbBox_";
                    break;
                case "2":
                    randomPAbPath02 = "HeatPower/RanPAbBox_";
                    break;
                case "3":
                    randomPAbPath02 = "Elec/RanPAbBox_";
                    break;
                case "4":
                    randomPAbPath02 = "Am/RanPAbBox_";
                    break;
                case "5":
                    randomPAbPath02 = "Fortress/RanPAbBox_";
                    break;
            }

            Transform prefab = Resources.Load<Transform>(randomPAbPath01 + randomPAbPath02 + PickedPAbIDThisTime[i].ToString());

            if (prefab)
            {
                int abID = prefab.GetComponent<BasicTalentPAbBoxUI>().RelativePAbID;
                // A prefab is spawned only if the ID set on it equals the drawn ID.
                if (abID == PickedPAbIDThisTime[i])
                {
                    Transform temp = UIPool.Spawn(prefab);
                    temp.SetParent(RandomPAbBoxParent, false);
                    // Resetting the local transform after reparenting without keeping world
                    // position makes a pooled instance sit at its new parent's origin at unit
                    // scale.
                    temp.localPosition = Vector3.zero;
                    temp.localScale = Vector3.one;
                   
                    BasicTalentPAbBoxUI pabBox = temp.GetComponent<BasicTalentPAbBoxUI>();
                    pabBox.InitOutsideData(MyPlayer);
                    // The type must be set before InitPAbBoxData so the box initialises as a
                    // random-pool box.
                    pabBox.PAbBoxType = BasicTalentPAbBoxUI.TypeOfPAbBox.RandomPoolBox;
                    pabBox.InitPAbBoxData();

                    CurSpawnedRandomPAbList.Add(pabBox);

                    PAbInfoBox.ClearAllBoxInfo();
                }
                else
                {
                    Debug.Log("!=======天赋框体中ID不对应实际");
                }
            }
            else
            {
                Debug.LogError("资源中无该天赋 : " + randomPAbPath01 + randomPAbPath02 + PickedPAbIDThisTime[i].ToString());
            }
        }

        // This assigns the same list object, so removing a box from RemainRandomPAbBoxList also
        // removes it from CurSpawnedRandomPAbList.
        RemainRandomPAbBoxList = CurSpawnedRandomPAbList;

        CheckRandomPoolInLimitNum();
    }

    private void RecycleFreshedPAbInRandomPool()
    {
        // Nothing to do on an empty list. Otherwise every box is recycled and then the list is
        // cleared.
        if(RemainRandomPAbBoxList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < RemainRandomPAbBoxList.Count; i++)
        {
            RecycleThePAbBoxToArea(RemainRandomPAbBoxList[i]);           
        }
        RemainRandomPAbBoxList.Clear();
    }

    public void RecycleThePAbBoxToArea(BasicTalentPAbBoxUI thePAbBox)
    {
        // After despawning, the box is reparented under RecycleTrans at its origin.
        UIPool.Despawn(thePAbBox.transform);
        thePAbBox.transform.SetParent(RecycleTrans, false);
        thePAbBox.transform.localPosition = Vector3.zero;
        // Only an installed box lowers the selected count.
        if (thePAbBox.HasBeenInstalled)
        {
            CurSelectedRandomPAbNum--;
            CheckRandomPoolInLimitNum();
        }

        // Lets LootManager offer this ID again.
        LootManager.LootMngIns.RecoverPAbDropPermission(thePAbBox.RelativePAbID);
    }

    private void CheckRandomPoolInLimitNum()
    {
    }

    public void MoveThePAbBoxToSelectedArea(BasicTalentPAbBoxUI thePAbBox)
    {
        // The box is recorded as installed, moved under the selected area, and taken out of the
        // offered list before the count is raised.
        m_InstalledRandomPAbList.Add(thePAbBox);
        thePAbBox.transform.SetParent(SelectedPAbArea, false);
        thePAbBox.transform.localPosition = Vector3.zero;

        if (RemainRandomPAbBoxList.Contains(thePAbBox))
        {
            RemainRandomPAbBoxList.Remove(thePAbBox);
        }

        CurSelectedRandomPAbNum++;
        CheckRandomPoolInLimitNum();
    }

    /// <summary>
    /// 向芯片池增加一个PAbBox
    /// </summary>
    /// <param name="pabID"></param>
    public void AddChipPAbToChipPool(int pabID)
    {
        // With the default MaxChipPAbNum of 1, a second chip is refused while one is equipped.
        if (CheckIfChipPoolIfFull())
        {
            return;
        }

        string slice = pabID.ToString();
        // The folder comes from the second digit, as in DelyUpdateTalent, but under the ChipPool
        // path with the ChipPAbBox_ prefix.
        switch (slice[1].ToString())
        {
            case "0":
                chipPAbPath02 = "General/ChipPAbBox_";
                break;
            case "1":
                chipPAbPath02 = "HeatDiss/ChipPAbBox_";
                break;
            case "2":
                chipPAbPath02 = "HeatPower/ChipPAbBox_";
                break;
            case "3":
                chipPAbPath02 = "Elec/ChipPAbBox_";
                break;
            case "4":
                chipPAbPath02 = "Am/ChipPAbBox_";
                break;
            case "5":
                chipPAbPath02 = "Fortress/ChipPAbBox_";
                break;
        }

        Transform prefab = Resources.Load<Transform>(chipPAbPath01 + chipPAbPath02 + pabID.ToString());

        if (prefab)
        {
            int abID = prefab.GetComponent<BasicTalentPAbBoxUI>().RelativePAbID;
            // If the prefab's ID does not match, the method logs and returns without spawning.
            if (abID != pabID)
            {
                ColorDef.LogColoredString("return", Color.red);
                return;
            }

            Transform temp = UIPool.Spawn(prefab);
            temp.SetParent(ChipPoolPAbParent,false);
            temp.localPosition = Vector3.zero;
            temp.localScale = Vector3.one;
            
            BasicTalentPAbBoxUI pabBox = temp.GetComponent<BasicTalentPAbBoxUI>();
            pabBox.InitOutsideData(MyPlayer);
            pabBox.PAbBoxType = BasicTalentPAbBoxUI.TypeOfPAbBox.ChipPoolBox;          
            pabBox.InitPAbBoxData();
            // A chip box is installed on the player as soon as it is spawned, and is then added to
            // all three equipped collections.
            pabBox.InstallMyPAbToPlayer();
            if (!EquipedChipPAbList.Contains(pabBox))
            {
                EquipedChipPAbList.Add(pabBox);
                EquipedChipPAbIDList.Add(pabBox.RelativePAbID);
                EquipedChipPAbDict.Add(pabBox.RelativePAbID, pabBox);
            }
        }
        else
            Debug.Log("Cant Find pre " + chipPAbPath01 + chipPAbPath02 + pabID.ToString());
    }

    public void RecycleChipPAb(BasicTalentPAbBoxUI thePAbBox)
    {
        UIPool.Despawn(thePAbBox.transform);
        thePAbBox.transform.SetParent(ChipRecycleParent, false);
        thePAbBox.transform.localPosition = Vector3.zero;
        //如果已经安装到位置上

        if (thePAbBox.HasBeenInstalled)
        {
            // The equipped collections are updated only when the box was installed and is listed.
            // The drop permission is returned in every case.
            if (EquipedChipPAbList.Contains(thePAbBox))
            {
                EquipedChipPAbList.Remove(thePAbBox);
                EquipedChipPAbIDList.Remove(thePAbBox.RelativePAbID);
                EquipedChipPAbDict.Remove(thePAbBox.RelativePAbID);
            }
        }

        //回收卡槽上可获取的权限
        LootManager.LootMngIns.RecoverPAbDropPermission(thePAbBox.RelativePAbID);
    }

    /// <summary>
    /// True once the equipped count reaches MaxChipPAbNum.
    /// </summary>
    public bool CheckIfChipPoolIfFull()
    {
        if (EquipedChipPAbList.Count >= MaxChipPAbNum)
        {
            return true;
        }
        return false;
    }

    public void RemoveChipPAb(BasicTalentPAbBoxUI thePAbBox)
    {
        // Removal is not done here: this only opens the confirm box set for an uninstall action.
        ConfirmRemoveBox.InitComfirmBox(thePAbBox, BasicTalentPAbBoxUI.TypeOfAction.Uninstall,
            ConfirmActionTalentBox.TypeOfContent.NormalConfirm);
        UIManager.UIMInstance.ToggleComplexTipBoxUI(ConfirmRemoveBox, true);
    }

    #region 解锁天赋面板相关

    /// <summary>
    /// 打开天赋解锁面板
    /// </summary>
    public void OpenTalentUnlockPanel()
    {
        // Swaps to the unlock key hints, fills the panel with the advanced talents, and hides the
        // info box.
        NormalKeyTip.gameObject.SetActive(false);
        UnlockKeyTip.gameObject.SetActive(true);

        TalentUnlockPanel.gameObject.SetActive(true);
        SpawnLockedAdvTalent();
        PAbInfoBox.gameObject.SetActive(false);
        PAbInfoBox.ClearAllBoxInfo();

        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.TalentUnlock);
        // Player actions are blocked while the panel is open; CloseTalentUnlockPanel restores
        // them.
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(false, gameObject);
    }

    /// <summary>
    /// 关闭天赋解锁面板
    /// </summary>
    public void CloseTalentUnlockPanel()
    {
        NormalKeyTip.gameObject.SetActive(true);
        UnlockKeyTip.gameObject.SetActive(false);
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(true, gameObject);

        TalentUnlockPanel.gameObject.SetActive(false);
        // Despawns every unlock box spawned by SpawnLockedAdvTalent.
        ClearTalentUnlockPanel();
        PAbInfoBox.gameObject.SetActive(false);
        PAbInfoBox.ClearAllBoxInfo();

        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
    }

    public void SpawnLockedAdvTalent()
    {
        // Clears first so that reopening does not spawn duplicate boxes.
        ClearTalentUnlockPanel();
        for (int i = 0; i < OriLockedAdvTalentIDList.Count; ++i)
        {
            SpawnAssignedUnlockTalentBox(OriLockedAdvTalentIDList[i]);
        }
    }

    protected void SpawnAssignedUnlockTalentBox(int PAbID)
    {
        Transform temp = UIPool.Spawn(TalentUnlockBoxPre);
        Transform area = TalentUnlockPanel.transform;

        // The thousands digit picks the panel area. For example, 21045 % 10000 = 1045, and 1045 /
        // 1000 = 1, which gives HeatDissArea. Any other digit leaves the panel's own transform as
        // the parent.
        switch (((PAbID % 10000) / 1000))
        {
            case 0:
                area = TalentUnlockPanel.GeneralArea;
                break;
            case 1:
                area = TalentUnlockPanel.HeatDissArea;
                break;
            case 2:
                area = TalentUnlockPanel.HeatPowerArea;
                break;
            case 3:
                area = TalentUnlockPanel.ElecArea;
                break;
            case 4:
                area = TalentUnlockPanel.AutomataArea;
                break;
            case 5:
                area = TalentUnlockPanel.FortressArea;
                break;
        }

        if (area != null)
        {
            temp.SetParent(area);
        }
        else
            temp.SetParent(TalentUnlockPanel.transform);

        temp.localPosition = Vector3.zero;
        temp.localScale = Vector3.one;

        TalentUnlockBoxUI pabBox = temp.GetComponent<TalentUnlockBoxUI>();
        pabBox.InitOutsideData(MyPlayer);
        // The ID is assigned before InitPAbBoxData, because the prefab is generic rather than one
        // per talent.
        pabBox.RelativePAbID = PAbID;
        pabBox.PAbBoxType = BasicTalentPAbBoxUI.TypeOfPAbBox.UnlockBox;
        pabBox.InitPAbBoxData();

        // The lock state comes from the saved unlocked list.
        if (CurAllUnlockedTalentIDList.Contains(PAbID))
        {
            pabBox.SetLockState(BasicTalentPAbBoxUI.StateOfUnlock.Unlocked);
        }
        else
        {
            pabBox.SetLockState(BasicTalentPAbBoxUI.StateOfUnlock.Locked);
        }

        SpawnedTalentUnlockBoxList.Add(pabBox);
    }

    protected void ClearTalentUnlockPanel()
    {
        // Each box is despawned and parked under DespawnedBoxArea, and then the tracking list is
        // emptied.
        for (int i = 0; i < SpawnedTalentUnlockBoxList.Count; ++i)
        {
            UIPool.Despawn(SpawnedTalentUnlockBoxList[i].transform);
            SpawnedTalentUnlockBoxList[i].transform.SetParent(TalentUnlockPanel.DespawnedBoxArea);
        }
        SpawnedTalentUnlockBoxList.Clear();
    }

    public void UnlockATalent(int id)
    {
        // An ID that is already unlocked is ignored, so LootManager is not notified twice and the
        // archive is not saved again.
        if (CurAllUnlockedTalentIDList.Contains(id))
            return;
        CurAllUnlockedTalentIDList.Add(id);

        int result = id / 10000;
        // Only advanced IDs (ID / 10000 == 2) are reported to LootManager.
        if (result == 2)
        {
            LootManager.LootMngIns.OnUnlockAdvPAb(id);
        }

        // The archive is saved on every new unlock.
        MMArchiveManager.ArchiveMngIns.SaveArchive();
    }

    public void JustTest_LockTheTalents()
    {
        for (int i = 0; i < CurAllUnlockedTalentIDList.Count; ++i)
        {
            int theid = CurAllUnlockedTalentIDList[i];
            int res = theid / 10000;

            if (res == 1)
            {

            }
            else if (res == 2)
            {

            }
        }

        // Shows every spawned unlock box as locked and then forgets all unlocked IDs.
        for (int i = 0; i < SpawnedTalentUnlockBoxList.Count; ++i)
        {
            SpawnedTalentUnlockBoxList[i].SetLockState(BasicTalentPAbBoxUI.StateOfUnlock.Locked);
        }

        CurAllUnlockedTalentIDList.Clear();
    }

    #endregion

    #region  相关声音

    public void PlayAddTalentSFX()
    {
        AudioManager.PlaySoundEffect(TalentAddSFXPre, MyPlayer.transform.position);
    }

    public void PlayRemoveTalentSFX()
    {
        AudioManager.PlaySoundEffect(TalentRemoveSFXPre, MyPlayer.transform.position);
    }

    public void PlayHoldTalentSFX(int actType)
    {
        /*
         如果没有这个h按住音效，则播放这个音效，否则，根据actType类型来调节音调
         */
        if (TalentHoldSFX)
        {
            // The pitch is computed from OriginSEPitch: action 1 raises it and action 2 lowers it
            // by HoldSFXPithSpd * deltaTime (1.2 * 0.02 = 0.024 in a 0.02 s frame). Any other
            // action leaves OriginSEPitch.
            float pit = TalentHoldSFX.OriginSEPitch;
            switch (actType)
            {
                case 1:
                    pit += HoldSFXPithSpd * Time.deltaTime;
                    break;

                case 2:
                    pit -= HoldSFXPithSpd * Time.deltaTime;
                    break;
            }
            TalentHoldSFX.UpdateSEPitch(pit);
        }
        else
        {
            // The first call only starts the sound; pitch changes begin with the next call.
            TalentHoldSFX = AudioManager.PlaySoundEffect(TalentHoldSFXPre, MyPlayer.transform.position);
        }
    }

    public void StopHoldTalentSFX()
    {
        if (TalentHoldSFX == null)
            return;
        TalentHoldSFX.StopAndDespawnSFX();
        // The field is cleared so the next hold starts a fresh sound.
        TalentHoldSFX = null;
    }
    #endregion

    public void AddARandomTalentToPlayer(int pabID,int lv)
    {
        string slice = pabID.ToString();
        // The random-pool folder is chosen the same way as in DelyUpdateTalent.
        switch (slice[1].ToString())
        {
            case "0":
                randomPAbPath02 = "General/RanPAbBox_";
                break;
            case "1":
                randomPAbPath02 = "HeatDiss/RanPAbBox_";
                break;
            case "2":
                randomPAbPath02 = "HeatPower/RanPAbBox_";
                break;
            case "3":
                randomPAbPath02 = "Elec/RanPAbBox_";
                break;
            case "4":
                randomPAbPath02 = "Am/RanPAbBox_";
                break;
            case "5":
                randomPAbPath02 = "Fortress/RanPAbBox_";
                break;
        }
        Transform prefab = Resources.Load<Transform>(randomPAbPath01 + randomPAbPath02 + pabID.ToString());

        if (prefab)
        {
            // The calls act on the loaded prefab's component directly; nothing is spawned into the
            // UI pool.
            BasicTalentPAbBoxUI pabBox = prefab.GetComponent<BasicTalentPAbBoxUI>();
            pabBox.InitOutsideData(MyPlayer);
            
            pabBox.Test_AddPAbToPlayer(lv);
        }
    }
}
