/*
 * Tab button for the map page that enlarges and recolours on hover and stays highlighted while it
 * is the chosen tag. Choosing it subscribes a show/hide handler pair on LittleMapManager according
 * to TagIndex, runs the tab change, and sets the map module: index 0 selects the little map and
 * index 1 the scan/inventory view.
 */
using UnityEngine;

public class MapTagButton : BasicTagButton
{
    /// <summary>
    /// 按钮对应的地图页签
    /// </summary>
    [Tooltip("按钮对应的地图页签")]
    public GameObject TabObject;
    /// <summary>
    /// 对应的小地图管理者
    /// </summary>
    [Tooltip("对应的小地图管理者")]
    public LittleMapManager MyMapManager;

    public Color NormalColor;
    public Color EnterColor;
    public Transform SizeChangePart;
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Text LabText;

    /// <summary>
    /// Scale used when not highlighted; the highlighted scale is Vector3.one.
    /// </summary>
    protected Vector3 m_TargetSize = new Vector3(0.7f, 0.7f, 1f);
    #region Basic Calls

    public override void OnBeAutoChosenAsFirstTag()
    {
        base.OnBeAutoChosenAsFirstTag();

        MyMapManager.LMapModule = LittleMapManager.ModuleOfLMapInterface.LittleMap;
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
        // Only action index 2 drives the highlight visuals; any other index gets just the base
        // handling.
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

    #region Action When Chosen Tag

    public override void ActualChooseTagFunc()
    {
        base.ActualChooseTagFunc();

        ShowTab();
        // Tag 0 shows the map and hides the scan mode, and tag 1 does the reverse. Any other
        // TagIndex subscribes nothing and leaves LMapModule unchanged, though ExecuteTabChangeAct
        // still runs.
        switch (TagIndex)
        {
            case 0:
                MyMapManager.ActiveTabEvent += MyMapManager.ShowMapTab;
                MyMapManager.HideTabEvent += MyMapManager.HideMLabScanMode;
                break;
            case 1:
                MyMapManager.ActiveTabEvent += MyMapManager.ShowMLabScanMode;
                MyMapManager.HideTabEvent += MyMapManager.HideMapTab;
                break;
        }
        MyMapManager.ExecuteTabChangeAct();

        switch (TagIndex)
        {
            case 0:
                MyMapManager.LMapModule = LittleMapManager.ModuleOfLMapInterface.LittleMap;
                break;
            case 1:
                MyMapManager.LMapModule = LittleMapManager.ModuleOfLMapInterface.Inventory;
                break;
        }

    }


    /// <summary>
    /// 确定隐藏此地图tab时
    /// </summary>
    public void HideTab()
    {
        ChangeButtonActionState(2, false);
    }
    /// <summary>
    /// 确定显示此地图tab时
    /// </summary>
    public void ShowTab()
    {
        ChangeButtonActionState(2, true);
    }

    /// <summary>
    /// Always allows choosing this tag, unlike ModuleTagButton, which defers to
    /// MachineLabUI.CanAct.
    /// </summary>
    public override bool IfMachineLabCanWork()
    {
        return true;
    }
    #endregion
}
