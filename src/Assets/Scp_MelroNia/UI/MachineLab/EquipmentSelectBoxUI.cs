/*
 * Represents one slot of the machine lab's storage list. InitStoredE takes an equipment, records
 * its ID and maps its kind to a MachineLabUI.UIEquipmentType, while ClearStoredE puts the slot
 * back to empty with type All. ActiveBox keeps IsActived in step with the GameObject's active
 * state, and ChangeChildSort moves the slot among its siblings. Pointer enter and exit are passed
 * to the MachineLabUI singleton, while confirm and cancel do nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
//机械实验室UI的装备栏
public class EquipmentSelectBoxUI : MachineLabUIButton
{
    #region 储存区的装备选择框
    /// <summary> 激活标记（即是否有存储着的装备引用） </summary>
    [Header("储存区的装备选择框")]
    [HideInInspector]
    public bool IsActived;
    /// <summary>该装备框的同物体中的层级序号 </summary>
    [Tooltip("该装备栏序号")]
    public int SelfIndex;
    /// <summary> 存储着的装备引用 </summary>
    [HideInInspector]
    public Equipment StoredEquipment;
    /// <summary> 存储着的装备ID </summary>
    [HideInInspector]
    public int EID;
    /// <summary> 存储着的装备的类型 </summary>
    public MachineLabUI.UIEquipmentType EType;
    public GameObject NewItemMark;//新装备用点
    #endregion
    /// 子物体上的图片组件的参考
    [HideInInspector]
    public Image EImage;
    /// <summary> 初始化（用储存着的装备引用来初始化）
    /// </summary>
    /// <param name="e"></param>
    public void InitStoredE(Equipment e)
    {
        // When e tests false, the slot keeps whatever it held before.
        if (!e)
        { return; }
        StoredEquipment = e;
        EID = StoredEquipment.EquipmentID;
        // The icon path is the root, then EquipIcon/, then a kind folder, then the ID; an armor
        // piece with ID 20003 loads EquipIcon/Armor/20003 under IconManager.IconRootResURL.
        string tempIconURL = IconManager.IconRootResURL + "EquipIcon/";
        switch (e.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Weapon:
                EType = MachineLabUI.UIEquipmentType.Weapon;
                tempIconURL += "Weapon/";
                break; ;
            case Equipment.EquipmentType.Armor:
                EType = MachineLabUI.UIEquipmentType.Armor;
                tempIconURL += "Armor/";
                break;
            case Equipment.EquipmentType.Engine:
                EType = MachineLabUI.UIEquipmentType.Engine;
                tempIconURL += "Engine/";
                break;
            case Equipment.EquipmentType.Core:
                EType = MachineLabUI.UIEquipmentType.Core;
                tempIconURL += "Core/";
                break;
            // An unlisted kind adds no folder and leaves EType at its previous value.
            default:
                break;
        }
        Sprite temp = Resources.Load<Sprite>(tempIconURL + EID);
        // If Resources.Load finds no sprite at that path, the generic icon is shown instead.
        EImage.sprite = temp ? temp : IconManager.GenIcon;
    }
    /// <summary> 存储引用清除与初始化（清除储存着的装备信息）
    /// </summary>
    public void ClearStoredE()
    {
        StoredEquipment = null;
        EID = 0;
        EImage.sprite = null;
        EType = MachineLabUI.UIEquipmentType.All;
    }
    /// <summary> 激活/关闭
    /// </summary>
    public void ActiveBox(bool b)
    {
        IsActived = b;
        gameObject.SetActive(b);
    }
    /// <summary> 更改子层级顺序
    /// </summary>
    /// <param name="index"> 改变到的序列 </param>
    public void ChangeChildSort(int index)
    {
        // The sibling index sets this slot's position under its parent, and layout groups and UI
        // draw order follow that position.
        transform.SetSiblingIndex(index);
    }
    /// <summary> 按键接口实装
    /// </summary>
    public override void PointerFunc_PEnter()
    {
        base.PointerFunc_PEnter();
        MachineLabUI.Instance.OnSelectEleOfInventory(this);
    }
    public override void PointerFunc_PExit()
    {
        base.PointerFunc_PExit();
        MachineLabUI.Instance.OnLostFocusOnInventoryEle();
    }
    public override void PointerFunc_ConfirmButtonClick()
    {
    }
    public override void PointerFunc_CancelButtonClick()
    {
    }
    //标记新物品获取的标志
    public void ToggleNewMark(bool flag)
    {
        NewItemMark.SetActive(flag);
    }
}
