/*
 * Switches the recycled-equipment page between four category lists owned by ScanPropInfoManager.
 * It shows only the boxes of the current list and highlights the matching tab button. RefreshPage
 * re-applies the current index so that boxes added since the last call become visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreEquipTabManager : MonoBehaviour
{
    /// <summary>
    /// 用于处理回收站的装备的分页
    /// </summary>
    protected int m_CurrentSelectedBtnIndex;
    [Tooltip("关联tab按钮列表")]
    public List<BasicSingleButton> RelativeButtonList = new List<BasicSingleButton>();
    protected List<StoredEInforBox> m_CurTabList = new List<StoredEInforBox>();

    public void SetDefaultPage()
    {
        SelectPage(0);
    }
    public void RefreshPage()
    {
        SelectPage(m_CurrentSelectedBtnIndex);
    }

    public void SelectPage(int index)
    {
        // The previous page's boxes are hidden before the page switches.
        for (int i = 0; i < m_CurTabList.Count; i++)
        {
            m_CurTabList[i].gameObject.SetActive(false);
        }
        // For an index outside 0–3, m_CurTabList keeps the previous list, which is shown again.
        switch (index)
        {
            case 0:
                // The shared list itself is held by reference, not copied, so entries added to it
                // later appear on the next refresh.
                m_CurTabList = MachineLabUI.Instance.ScanInfoManager.WorkedSAromrList;
                break;
            case 1:
                m_CurTabList = MachineLabUI.Instance.ScanInfoManager.WorkedSCoreList;
                break;
            case 2:
                m_CurTabList = MachineLabUI.Instance.ScanInfoManager.WorkedSEngineList;
                break;
            case 3:
                m_CurTabList = MachineLabUI.Instance.ScanInfoManager.WorkedSWeaponList;
                break;
        }

        for (int i = 0; i < m_CurTabList.Count; i++)
        {
            m_CurTabList[i].gameObject.SetActive(true);
        }
        // The old button is unhighlighted before the stored index changes; the index starts at 0.
        RelativeButtonList[m_CurrentSelectedBtnIndex].ChangeButtonActionState(2, false);
        m_CurrentSelectedBtnIndex = index;
        RelativeButtonList[m_CurrentSelectedBtnIndex].ChangeButtonActionState(2, true);
    }
}
