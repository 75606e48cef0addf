/*
 * Binds one equipment slot of the wireframe model to an Equipment. AssignEquipment records the ID,
 * reference and type and then loads the icon, while ClearProperty empties the slot and hides its
 * image. RefreshArmorData reads the slot's armor entry from MachineLabUI.Instance and stores its
 * structure ratio in tempValueList. Pointer enter reports the slot to MachineLabUI and records it
 * as LastSelectedEBUI. BanActionForSec holds ActCD true for a set time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary> 线框模型中装备框上绑定用类，附属于EquipmentLogPanel </summary>
public class EquippedGearBox : MachineLabUIButton
{
    #region 线框图装备UI
    /// <summary> 装备类型 </summary>
    [Header("线框图装备UI")]
    public Equipment.EquipmentType EType;
    /// <summary> 线框图编号 </summary>
    [Tooltip("线框图编号")]
    public int WireBoxIndex;
    /// <summary> 如果有装备，将印有装备的ID </summary>
    public int EID;
    /// <summary> 子物体上的图片组件的参考 </summary>
    public Image EImage;

    /// <summary> 装备的引用 </summary>
    [HideInInspector]
    public Equipment RelativeE;
    [Tooltip("新物品标记")]
    public GameObject NewMark;
    
    //临时WeaponDataForUI
    protected MachineLabUI.WeaponDataForUI tempWD;
    //，临时ArmorDataForUI
    protected MachineLabUI.ArmorDataForUI tempAD;
    //，临时EngineDataForUI
    protected MachineLabUI.EngineDataForUI tempED;
    //，临时CoreDataForUI
    protected MachineLabUI.CoreDataForUI tempCD;
    //行动CD，;
    [HideInInspector]
    public bool ActCD;
    #endregion
    protected List<string> tempList = new List<string>();
    protected List<float> tempValueList = new List<float>();

    protected float BanActionTime = 1.5F;

    /// <summary> 引用装备 </summary>
    /// <param name="e"></param>
    public void AssignEquipment(Equipment e)
    {
        // e is dereferenced directly, so a null equipment throws here; ClearProperty is the way to
        // empty the slot.
        EID = e.EquipmentID;
        RelativeE = e;
        EType = e.TypeOfEquipment;
        GetEqIcon();
    }
    /// <summary> 拨动行动CD（
    /// </summary>
    ///<param name="time">设置CD的时间</param>
    public IEnumerator BanActionForSec(float time)
    {
        // This is a coroutine body, so it runs only through StartCoroutine: ActCD is set, held for
        // the given scaled seconds, then cleared.
        ActCD = true;
        yield return new WaitForSeconds(time);
        ActCD = false;
    }
    /// <summary> 初始获取装备的图片
    /// </summary>
    protected void GetEqIcon()
    {
        string tempIconURL = IconManager.IconRootResURL + "EquipIcon/";
        switch (EType)
        {
            case Equipment.EquipmentType.Weapon:
                tempIconURL += "Weapon/";
                break; ;
            case Equipment.EquipmentType.Armor:
                tempIconURL += "Armor/";
                break;
            case Equipment.EquipmentType.Engine:
                tempIconURL += "Engine/";
                break;
            case Equipment.EquipmentType.Core:
                tempIconURL += "Core/";
                break;
            default:
                break;
        }
        Sprite tianxie = Resources.Load<Sprite>(tempIconURL + EID);
        if (tianxie)
        {
            EImage.sprite = tianxie;
            EImage.enabled = true;
        } 
        else
        {
            tianxie = IconManager.GenIcon;
            EImage.sprite = tianxie;
            EImage.enabled = true;
        }
        // Whichever sprite was picked above, the image ends up enabled and showing the sprite
        // IconManager.GetEquipIcon returns for EID.
        EImage.enabled = true;
        EImage.sprite = IconManager.GetEquipIcon(EID);
    }
    /// <summary> 清除属性
    /// </summary>
    public void ClearProperty()
    {
        tempList.Clear();
        tempValueList.Clear();
        EID = 0;
        RelativeE = null;
        EImage.sprite = null;
        EImage.enabled = false;
    }
    public void RefreshArmorData()
    {
        tempValueList.Clear();
        // The dictionary indexer throws when EID has no entry, so this needs a slot whose ID
        // MachineLabUI holds armor data for.
        tempAD = MachineLabUI.Instance.ArmorUIDataDic[EID];
        // Example: a structure of 300 out of a maximum of 400 stores 0.75; the casts make this a
        // float division.
        tempValueList.Add(((float)tempAD.CurrentStructValue / (float)tempAD.MaxStructValue));
    }
    public override void PointerFunc_PEnter()
    {
        base.PointerFunc_PEnter();
        MachineLabUI.Instance.OnSelectEquippedEBox(this);
        // The slot marks itself chosen and becomes LastSelectedEBUI only after MachineLabUI has
        // handled the selection.
        IfHasBeenChosen = true;
        MachineLabUI.Instance.LastSelectedEBUI = this;
    }
    public override void PointerFunc_PExit()
    {
        base.PointerFunc_PExit();
        MachineLabUI.Instance.OnLostFocusOnEquippedBox();
    }
    //装备用不在此继续往下
    public override void PointerFunc_ConfirmButtonClick()
    {
    }
    //装备用不在此继续往下
    public override void PointerFunc_CancelButtonClick()
    {
    }
    //清除进度条
    public void CancleSelectedState()
    {
        ChangeButtonActionState(2, false);
    }
    //打开新物品获取的标志
    public void ToggleNewMark(bool flag)
    {
        NewMark.SetActive(flag);
    }
}
