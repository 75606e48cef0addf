/*
 * Represents one passive-ability loot choice that feeds the talent chip pool. InitLootPAbButton
 * caches the loot info manager, the player and the talent pool manager, and it must run before
 * hover or click, because both use those references to show the detail box or to take the choice.
 * Choosing adds the ability to the chip pool and plays a recycle effect. When the pool is full,
 * choosing instead hands the button to the info manager, which opens the replacement panel.
 * OnSpawned resets a pooled instance's visuals so it can be reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 天赋池被动掉落的ICON
/// </summary>
public class PAbLootButton : BasicSingleButton
{
    [HideInInspector]
    public int RelativePAbID;
    [HideInInspector]
    public RectTransform ButtonRectTrans;
    protected Player ThePlayer;
    protected LootInfoListMng MyInfoMng;
    protected TalentPAbPoolManager PAbPoolMng;

    /// <summary>
    /// 被弃选时的Icon
    /// </summary>
    [Tooltip("被弃选时的Icon")]
    public GameObject AbandonedIcon;
    /// <summary>
    /// 按钮选择时预留的 玩家详细信息绘制盒子 信息打包
    /// </summary>
    protected List<string> DetailInfoData = new List<string>();

    [Tooltip("三选一用锁定图标")]
    public Image ChosenLockImg;

    public Image IconImage;
    #region Basic Calls
    public override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        // Cached on spawn because pooled instances are reused; OnBeChosen and
        // SpawnOnDestroyedEffect place their effects from this rect.
        ButtonRectTrans = GetComponent<RectTransform>();
        base.OnSpawned(pool);

        // Undoes the abandoned and chosen states that an earlier use of this pooled button may
        // have left.
        if (AbandonedIcon)
        {
            AbandonedIcon.SetActive(false);
        }

        if (ChosenLockImg)
        {
            ChosenLockImg.gameObject.SetActive(false);
        }
        ToggleInteractPermit(true);

        if (IconImage)
        {
            IconImage.enabled = true;
        }
    }

    #endregion

    #region Loot Relative
    /// <summary>
    /// 初始化Loot PAbButton
    /// </summary>
    public virtual void InitLootPAbButton(int ID)
    {
        RelativePAbID = ID;
        MyInfoMng = LootManager.LootMngIns.LootInfoMng;
        ThePlayer = LootManager.LootMngIns.ThePlayer;
        PAbPoolMng = MachineLabUI.Instance.TalentPoolManager;
    }

    public override void PointerFunc_PEnter()
    {
        base.PointerFunc_PEnter();
        MyInfoMng.ShowPAbLootDetailInfo(this);
    }


    public override void PointerFunc_PExit()
    {
        base.PointerFunc_PExit();
        MyInfoMng.ClosePAbLootDetailInfo();
    }

    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
        OnBeChosen();
    }

    /// <summary>
    /// 填充按钮详细信息，显示文字
    /// </summary>
    public void FillDetailInfo()
    {
        DetailInfoData.Clear();

        // Only entries 1 and 2 of the description array are shown, so a non-null result needs at
        // least three entries; a null result leaves the box with an empty list.
        string[] tempStr = PAbPoolMng.GetTalentDesByID(RelativePAbID);
        if (tempStr != null)
        {
            DetailInfoData.Add(tempStr[1]);
            DetailInfoData.Add(tempStr[2]);
        }

        MyInfoMng.PAbLootDetailBox.AssignTextBoxValue(DetailInfoData);
    }

    /// <summary>
    /// 某个按钮被选中时
    /// </summary>
    public virtual void OnBeChosen()
    {
        MyInfoMng.CurChosenLootPAb = this;

        // Interaction stays off in both branches below; in the full-pool branch, clicks on the
        // loot buttons are also turned off through the info manager.
        ToggleInteractPermit(false);

        if (!PAbPoolMng.CheckIfChipPoolIfFull())
        {
            // 把装载模块放到芯片池
            PAbPoolMng.AddChipPAbToChipPool(RelativePAbID);

            MyInfoMng.AfterChoseLootPAb(this);

            if (IconImage)
            {
                IconImage.enabled = false;
            }
            
            // 生成消除特效
            RectTransform tempRt = 
                MetalMindGameManager.GMInstance.UIPool.Spawn(LootManager.LootMngIns.LootInfoMng.RecycleEffect).GetComponent<RectTransform>();
            tempRt.SetParent(transform.parent);
            // Copying the offsets and world position lays the effect over this button's rect under
            // the same parent. Scale is reset because reparenting keeps world scale, which can
            // leave a local scale other than one.
            tempRt.offsetMin = ButtonRectTrans.offsetMin;
            tempRt.offsetMax = ButtonRectTrans.offsetMax;
            tempRt.position = ButtonRectTrans.position;
            tempRt.localScale = Vector3.one;
        }
        else
        {
            // 芯片池已满，要选择替换
            MyInfoMng.CurChosenPAbButton = this;
            MyInfoMng.ToggleLootPAbClickPermission(false);
            MyInfoMng.OpenChipPoolReviewPanel();
        }
    }

    public virtual void OnBeAbandoned()
    {
        ToggleInteractPermit(false);
        if (AbandonedIcon)
        {
            AbandonedIcon.SetActive(true);
        }
        if (ChosenLockImg)
        {
            ChosenLockImg.gameObject.SetActive(false);
        }
        LootManager.LootMngIns.RecoverPAbDropPermission(RelativePAbID);
    }

    public void SpawnOnDestroyedEffect()
    {
        RectTransform tempRt =
                MetalMindGameManager.GMInstance.UIPool.Spawn(LootManager.LootMngIns.LootInfoMng.DestroyEffect).GetComponent<RectTransform>();
        // Parenting to the button first lets a local position of zero centre the effect on it. The
        // second SetParent keeps that world position while moving the effect under the button's
        // parent, so the effect does not sit inside the button.
        tempRt.SetParent(ButtonRectTrans);
        tempRt.localScale = Vector3.one;
        tempRt.localPosition = Vector3.zero;
        tempRt.SetParent(ButtonRectTrans.parent);
    }
    #endregion

}
