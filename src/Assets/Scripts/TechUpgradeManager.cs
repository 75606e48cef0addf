/*
 * Singleton manager for the tech upgrade screen. TechUpgradeProcess maps each box's RelID to its
 * level, seeds each box from it in InitTechUpgrade, changes it when boxes call UnlockIt or LockIt,
 * and saves through the archive manager after every change. Descriptions come from a
 * language-specific CSV loaded asynchronously; OnPEnter reads a row by ID to fill
 * TechUpgradeDetailPanel, also defined here. ExecuteTech and DismissTech fan out to every box to
 * apply or dismiss their upgrade effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechUpgradeManager : MonoBehaviour, IUnlockFunction
{
    [HideInInspector]
    public static TechUpgradeManager TechUpgradeManagerIns;
    [Tooltip("")]
    public RectTransform RootNode;
    [Tooltip("")]
    public TechUpgradeDetailPanel DetailPanel;

    [Tooltip("")]
    public Image UnlockProcessBar;
    [Tooltip("")]
    public Image LockProcessBar;

    [Tooltip("")]
    public List<TechUpgrade> UnlockBoxList = new List<TechUpgrade>();


    /// <summary>
    /// RelID to current level; it is both the source for box init and the saved progress.
    /// </summary>
    public Dictionary<int,int> TechUpgradeProcess = new Dictionary<int, int>();
    protected string[][] m_DesDataStore;
    protected string[] m_TempRes;

    [Tooltip("test only")]
    public Button Btn_RemoveAll;
    private void Awake()
    {
        TechUpgradeManagerIns = this;

        // Test button: the indexer assignments set ids 1 to 4 to 0, adding them if absent, then
        // save and walk the boxes to lock them and clear their points.
        Btn_RemoveAll.onClick.AddListener(() =>
        {
            TechUpgradeProcess[1] = 0;
            TechUpgradeProcess[2] = 0;
            TechUpgradeProcess[3] = 0;
            TechUpgradeProcess[4] = 0;

            MMArchiveManager.ArchiveMngIns.SaveArchive();
            for (int i = 0; i < UnlockBoxList.Count; i++)
            {
                if (TechUpgradeProcess.ContainsKey(UnlockBoxList[i].RelID))
                {
                    var temp = TechUpgradeProcess[UnlockBoxList[i].RelID];
                    for (int j = 0; j < temp; j++)
                    {
                        LockIt(UnlockBoxList[i]);
                    }
                    UnlockBoxList[i].LockAllInLvPoint();

                }
            }
        });
    }

    private void Start()
    {
        // Re-reads the description CSV whenever the language changes.
        UITextManager.UITextDefIns.OnLangChangeEvent += OnChangeLanguage;
    }

    private void OnChangeLanguage()
    {
        // English maps to EN and any other language to CN, so for example the path becomes
        // CSV/TextData/EN/TechUpgrade_EN.
        string lang = TotalMMManager.TotalMMMng.GameLanguage == TotalMMManager.LanguageOfGame.English ? "EN" : "CN";
        var rr = CSVLoader.ReadCSVAsync("CSV/TextData/" + lang + "/TechUpgrade_" + lang);
        // m_DesDataStore is replaced only when the async load completes; until then it keeps its
        // previous value, which is null before the first load.
        rr.completed += (ao) =>
        {
            m_DesDataStore = CSVLoader.ReadFromTextAsset(rr.asset as TextAsset);
        };
    }

    public void OpenUnlockPanel()
    {
        // Player actions are blocked while the panel is open and restored in CloseUnlockPanel.
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(false, gameObject);
        RootNode.gameObject.SetActive(true);
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.TechUpgrade);
    }
    public void CloseUnlockPanel()
    {
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(true, gameObject);
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
        DetailPanel.ClosePanel();
        RootNode.gameObject.SetActive(false);
    }
    /// <summary>
    /// Starts the description load, then gives any box without a stored level an entry of 0, so the
    /// dictionary lookup in InitBox and in OnPEnter finds every listed box.
    /// </summary>
    public void InitTechUpgrade()
    {
        OnChangeLanguage();
        for (int i = 0; i < UnlockBoxList.Count; i++)
        {
            if (!TechUpgradeProcess.ContainsKey(UnlockBoxList[i].RelID))
            {
                TechUpgradeProcess.Add(UnlockBoxList[i].RelID, 0);
            }
            UnlockBoxList[i].InitBox(this,TechUpgradeProcess[UnlockBoxList[i].RelID]);
        }
    }

    public void ExecuteTech()
    {
        for (int i = 0; i < UnlockBoxList.Count; i++)
        {
            UnlockBoxList[i].EffectUpgrade();
        }
    }
    public void DismissTech()
    {
        for (int i = 0; i < UnlockBoxList.Count; i++)
        {
            UnlockBoxList[i].DismissUpgrade();
        }
    }

    #region
    public void OnPEnter(UnlockBox box)
    {
        // Row columns 1 to 3 are passed as name, base description and level effect; columns 4 to 6
        // become the per-level descriptions.
        m_TempRes = CSVLoader.GetDataById(box.RelID, m_DesDataStore);
        // The indexer expects box.RelID to be in TechUpgradeProcess, which InitTechUpgrade ensures
        // for listed boxes.
        DetailPanel.SetContent(true, TechUpgradeProcess[box.RelID]
            , m_TempRes[1], m_TempRes[2], m_TempRes[3], m_TempRes[4], m_TempRes[5], m_TempRes[6]);
        DetailPanel.SetCost(box.UnlockCost);
    }
    public void OnPExit(UnlockBox box)
    {
        DetailPanel.ClosePanel();
    }

    public void UnlockIt(UnlockBox box)
    {
        if (TechUpgradeProcess.ContainsKey(box.RelID))
        {
            // The count is raised, then OnPEnter refreshes the panel with the new level; the
            // archive is saved even when the ID is missing.
            TechUpgradeProcess[box.RelID]++;
            OnPEnter(box);
        }
        else
        {
            Debug.LogError("不包含该外围改造，需要检查id是否正确 ： " + box.RelID + (box as TechUpgrade).RelID);
        }
        MMArchiveManager.ArchiveMngIns.SaveArchive();
    }

    public void LockIt(UnlockBox box)
    {
        if (TechUpgradeProcess.ContainsKey(box.RelID))
        {
            // No floor here: the count stays at 0 or above only because TechUpgrade refuses to
            // lock at level 0.
            TechUpgradeProcess[box.RelID]--;
            OnPEnter(box);
        }
        else
        {
            Debug.LogError("不包含该外围改造，需要检查id是否正确 ： " + box.RelID + (box as TechUpgrade).RelID);
        }
        MMArchiveManager.ArchiveMngIns.SaveArchive();
    }

    public void UpdateUnlockProcess(float fillamount)
    {
        UnlockProcessBar.fillAmount = fillamount;
    }

    public void UpdateLockProcess(float fillAmout)
    {
        LockProcessBar.fillAmount = fillAmout;
    }
    #endregion
}

/// <summary>
/// Detail view for a tech box, showing the name, the base description with the current level's
/// value filled in, the level effect text and the cost.
/// </summary>
public class TechUpgradeDetailPanel : MonoBehaviour
{
    [Tooltip("")]
    public Text NameText;
    [Tooltip("")]
    public Text BaseDesText;
    [Tooltip("")]
    public Text LvDesText;
    [Tooltip("")]
    public Text CostText;

    public void ClosePanel()
    {
        NameText.enabled = false;
        BaseDesText.enabled = false;
        LvDesText.enabled = false;
        CostText.gameObject.SetActive(true);
    }

    public void OpenPanel()
    {
        NameText.enabled = true;
        BaseDesText.enabled = true;
        LvDesText.enabled = true;
        CostText.gameObject.SetActive(true);
    }

    /// <summary>
    /// curLv is shifted to a 0-based index. For example, level 2 shows lvEffectDes[1] in the active
    /// colour, while level 0, a level past the array, or an empty entry shows "0" in the inactive
    /// colour. The result replaces "{0}" in baseDes.
    /// </summary>
    public void SetContent(bool autoOpen, int curLv, string name, string baseDes, string lvEffect, params string[] lvEffectDes)
    {
        if (autoOpen)
        {
            OpenPanel();
        }
        NameText.text = name;
        curLv--;
        LvDesText.text = lvEffect;
        string lvDes = string.Empty;
        if (curLv >= 0 && curLv < lvEffectDes.Length)
        {
            lvDes = ColorDef.GetColoredString(lvEffectDes[curLv], ColorDef.HexActivedTechColor);
        }
        if (lvDes == string.Empty)
        {
            lvDes = ColorDef.GetColoredString("0", ColorDef.HexInactivedTechColor);
        }
        BaseDesText.text = baseDes.Replace("{0}", lvDes);
    }

    public void SetCost(int cost)
    {
        CostText.text = cost.ToString();
    }
}
