/*
 * Popup that changes the player's armour-piece count in the machine lab, either as a forced unload
 * after a weapon change or armour removal, or as a custom add or remove chosen with a slider. A
 * caller prepares the box with AutoUnloadShieldTipWhenChangeE, UnloadAllShieldWhenUnloadArmor or
 * CustomShieldAction, which set ActPurpose and ShieldNumToAct, and then enters it. Slider moves
 * update the target count, the signed change m_ActuChangeValue and the metal and mass previews.
 * ConfirmFunc applies forced unloads directly, while custom changes fix their direction and start
 * MachineLabUI's shield action; CallActualShieldAction then spends or refunds metal and changes
 * the count.
 */
#pragma warning disable 649
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static BehaviorDesigner.Runtime.BehaviorTree;
using UnityEngine.Events;
using DG.Tweening.Core;
using Object = UnityEngine.Object;
/// <summary>
/// 涉及装甲片数量的操作的弹窗
/// 1. 自动判断是否要因为切换武器而发生了超载进而需要调整装甲片数量
/// 2. 自定义调整装甲片数量
/// </summary>
public class ShieldActionBox : BasicConfirmBox
{
    /// <summary>
    /// Null means no pending action, and RejectFunc resets to it. The two Custom values share one
    /// flow and are told apart only when ConfirmFunc runs.
    /// </summary>
    public enum PurposeOfAct
    {
        Null = 0,
        AutoUnloadWhenChangeE,
        UnloadAllShWhenUnloadA,
        CustomShieldPlus,
        CustomShieldMinus,
    }

    /// <summary>
    /// Chooses the layout in EnterThisBox and the branch taken in ConfirmFunc, RejectFunc and
    /// CallActualShieldAction, so a preparation method must set it before the box is entered.
    /// </summary>
    public PurposeOfAct ActPurpose;
    [HideInInspector]
    public int ShieldNumToAct = 0;  //本次确认操作的装甲片数量

    protected int MaxAddNumThisTime;  //本次操作能增幅到的最大装甲片数量

    [Tooltip("装甲片数量Text")]
    public Text ActShieldNumText;
    [Tooltip("调整滑动条")]
    public UnityEngine.UI.Slider AdjustSlider;
    [Tooltip("资源图标")]
    public Image ResourceIcon;
    [Tooltip("对话框中间位置提示文本，用于不显示滑动条时")]
    public Text CenterTipText;
    [Tooltip("装甲片增加按钮")]
    public EventSingleButton Btn_AddShield;
    [Tooltip("装甲片减少按钮")]
    public EventSingleButton Btn_ReduceShield;

    /// <summary>
    /// Wires the slider and the plus/minus buttons once. CheckBtnInter is called by name through
    /// Invoke, so renaming it breaks the delayed call without a compile error.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        //slider变化时 相关内容也进行变化
        AdjustSlider.onValueChanged.AddListener(AssignShieldActionNum);
        //点击加号
        Btn_AddShield.OnClickEvent += delegate
        {
            // The slider clamps to its range, so a step past the maximum stops at it. Any change
            // fires onValueChanged and therefore AssignShieldActionNum.
            AdjustSlider.value += 1;
            if (AdjustSlider.value >= AdjustSlider.maxValue)
            {
                Btn_AddShield.ToggleInteractPermit(false);
            }
            Btn_ReduceShield.ToggleInteractPermit(true);
        };
        Btn_AddShield.OnHoldClickEvent += delegate
        {
            // Holding steps by 5; for example, from 8 with a maximum of 10 the slider clamps to 10
            // and the add button is disabled.
            AdjustSlider.value += 5;
            if (AdjustSlider.value >= AdjustSlider.maxValue)
            {
                Btn_AddShield.ToggleInteractPermit(false);
            }
            Btn_ReduceShield.ToggleInteractPermit(true);
        };
        //点击减号
        Btn_ReduceShield.OnClickEvent += delegate
        {
            AdjustSlider.value -= 1;
            if (AdjustSlider.value <= AdjustSlider.minValue)
            {
                Btn_ReduceShield.ToggleInteractPermit(false);
            }
            Btn_AddShield.ToggleInteractPermit(true);
        };
        Btn_ReduceShield.OnHoldClickEvent += delegate
        {
            AdjustSlider.value -= 5;
            if (AdjustSlider.value <= AdjustSlider.minValue)
            {
                Btn_ReduceShield.ToggleInteractPermit(false);
            }
            Btn_AddShield.ToggleInteractPermit(true);
        };

        //有些函数只能在start过后执行
        Invoke("CheckBtnInter", 0.02f);
    }

    /// <summary>
    /// Forced unloads hide the slider and show the centre tip, custom actions show the slider
    /// instead, and a Null purpose leaves both unchanged.
    /// </summary>
    public override void EnterThisBox()
    {
        //进入前取消机体实验室其他ui的点击交互
        MachineLabUI.Instance.ToggleActPermission(false, this.gameObject);

        //进入该界面时所需进行的一些UI操作
        switch (ActPurpose)
        {
            case PurposeOfAct.AutoUnloadWhenChangeE:
            case PurposeOfAct.UnloadAllShWhenUnloadA:
                AdjustSlider.gameObject.SetActive(false);
                CenterTipText.gameObject.SetActive(true);
                break;
            case PurposeOfAct.CustomShieldPlus:
            case PurposeOfAct.CustomShieldMinus:
                AdjustSlider.gameObject.SetActive(true);
                CenterTipText.gameObject.SetActive(false);
                break;
        }

        base.EnterThisBox();
    }

    public override void ExitThisBox()
    {
        base.ExitThisBox();

        //恢复机体实验室ui的点击交互
        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);
    }

    #region 弹窗专属功能方法

    /*更换武器武器导致超载 准备弹窗资料*/
    //由于更换武器，导致要调整装甲片数量
    public void AutoUnloadShieldTipWhenChangeE(int shieldNum)
    {
        AdjustSlider.gameObject.SetActive(false);

        ActPurpose = PurposeOfAct.AutoUnloadWhenChangeE;
        ShieldNumToAct = shieldNum;
        // No slider summary applies here, so it is emptied. TipText shows the metal gained as the
        // count times Param_ShieldToSM; for example, 3 pieces at 2 each shows "+ 6".
        ActShieldNumText.text = string.Empty;
        //本次装甲降低或增加的质量
        TipText.text = "+ " + ShieldNumToAct * MachineLabUI.Instance.ShieldActManager.Param_ShieldToSM;
        //置于滑动条上方的辅助提示文本
        CenterTipText.text =
            UITextManager.OverWeightWillNeed2UnloadArmorPieces + $"\u00A0：\u00A0{ShieldNumToAct}";
    }

    /*卸载武器导致超载 准备弹窗资料*/
    //由于卸载武器，导致要卸载全部装甲片
    public void UnloadAllShieldWhenUnloadArmor()
    {
        AdjustSlider.gameObject.SetActive(false);

        ActPurpose = PurposeOfAct.UnloadAllShWhenUnloadA;
        // The count comes from the player script, so this box does not decide how many pieces are
        // removed.
        ShieldNumToAct = MetalMindGameManager.PlayerSc.CheckUnloadShieldNumWhenUnloadArmor();
        //本次装甲降低或增加的质量
        TipText.text = "+ " + ShieldNumToAct * MachineLabUI.Instance.ShieldActManager.Param_ShieldToSM;
        ActShieldNumText.text = string.Empty;
        //置于滑动条上方的辅助提示文本
        CenterTipText.text =
                UITextManager.AllArmorPiecesWillBeUnloadNum + $"\u00A0：\u00A0{ShieldNumToAct}";
    }
    #endregion 弹窗专属功能方法

    #region 公用的工具性质方法
    /// <summary>
    /// Sets both buttons from the current slider position; with a range of 0..0, both end up
    /// disabled.
    /// </summary>
    protected void CheckBtnInter()
    {
        if (AdjustSlider.value >= AdjustSlider.maxValue)
        {
            Btn_AddShield.ToggleInteractPermit(false);
        }
        else
        {
            Btn_AddShield.ToggleInteractPermit(true);
        }
        if (AdjustSlider.value <= AdjustSlider.minValue)
        {
            Btn_ReduceShield.ToggleInteractPermit(false);
        }
        else
        {
            Btn_ReduceShield.ToggleInteractPermit(true);
        }
    }

    /*装甲片操作相关方法*/
    //准备自定义装配装甲片的弹窗展示信息
    public bool CustomShieldAction()
    {
        //原本的装甲片数量
        ShieldNumToAct = MetalMindGameManager.PlayerSc.ShieldValue;
        //当前武器情况下最大装甲片数量 不可超过的上限
        var CurMaxShieldValue = MetalMindGameManager.PlayerSc.ArmorMode.CurMaxShieldV;
        //同步金属量最多能增加的装甲片量也是上限 避免钱不够使用装甲片后重新要钱的尴尬
        CurMaxShieldValue = 
            (CurMaxShieldValue * MachineLabUI.Instance.ShieldActManager.Param_SMToShield) 
            > CurrencyMng.CurrencyMngIns.SynMetalNum
            ? Mathf.FloorToInt((float)
                (CurrencyMng.CurrencyMngIns.SynMetalNum / 
                    MachineLabUI.Instance.ShieldActManager.Param_SMToShield))
            : MetalMindGameManager.PlayerSc.ArmorMode.CurMaxShieldV;
        //此次能增幅到的最大装甲片数量
        MaxAddNumThisTime 
            = MetalMindGameManager.PlayerSc.CalculateAddToMaxShieldNum(CurMaxShieldValue);

        //滑动条调整和装甲片操作数量无关
        AdjustSlider.maxValue = MaxAddNumThisTime + ShieldNumToAct;
        // The cap above limits pieces to what metal can pay for: if the cap times Param_SMToShield
        // exceeds SynMetalNum, the cap becomes floor(SynMetalNum / Param_SMToShield). For example,
        // a cap of 20 at a price of 5 with 60 metal gives 12. The slider then spans 0 to the
        // current count plus the addable amount, and values below the current count mean removal.
        AdjustSlider.minValue = 0;
        // Setting the value may fire AssignShieldActionNum; the texts written below then reset the
        // preview to the zero-change state.
        AdjustSlider.value = MetalMindGameManager.PlayerSc.ShieldValue;
        AdjustSlider.gameObject.SetActive(true);
        //调整加减按钮
        CheckBtnInter();
        //购买和贩卖的数量计算
        ActPurpose = PurposeOfAct.CustomShieldPlus;
        //本次装甲降低或增加的质量
        TipText.text = "±\u00A00";
        //置于滑动条上方的辅助提示文本
        ActShieldNumText.text =
            string.Format
            (UITextManager.ExpectShieldNumAfterAction + "\u00A0:\u00A0({0}±<color=\"yellow\">0</color>)/{1}",
                MetalMindGameManager.PlayerSc.ShieldValue, AdjustSlider.maxValue);  //初始状态

        return true;
    }

    /// <summary>
    /// 调整滑动条後 实时获取装甲片调整变化量 后续确认时传入自定义装甲片调整方法
    /// </summary>
    /// <param name="value"></param>
    public void AssignShieldActionNum(float value)
    {
        // Reads the slider rather than the argument and truncates to int. For example, with a
        // current count of 4, a slider at 7 gives a change of +3 and a slider at 2 gives -2.
        ShieldNumToAct = (int)AdjustSlider.value;
        m_ActuChangeValue = ShieldNumToAct - MetalMindGameManager.PlayerSc.ShieldValue;
        // Zero counts as an increase, so an unchanged slider shows a "+" sign and a cost of zero.
        m_shieldChangeType = m_ActuChangeValue >= 0;

        ActShieldNumText.text =
            string.Format(
                UITextManager.ExpectShieldNumAfterAction + "\u00A0:\u00A0({0}{1}{2})/{3}"
                , MetalMindGameManager.PlayerSc.ShieldValue  //第一个参数
                , m_shieldChangeType ? "+" : string.Empty  //第二个参数
                , ColorDef.GetColoredString(m_ActuChangeValue.ToString(), Color.yellow)  //第三个参数
                , AdjustSlider.maxValue);  //第四个参数
        // Adding previews metal spent at Param_SMToShield per piece, and removing previews metal
        // returned at Param_ShieldToSM per piece; for example, +3 at 5 shows "- 15". The mass sent
        // to PayloadChange is TotalMass plus the change times PerShieldMass.
        if (m_shieldChangeType)
        {
            TipText.text = "- " + m_ActuChangeValue * MachineLabUI.Instance.ShieldActManager.Param_SMToShield;
        }
        else
        {
            TipText.text = "+ " + (-m_ActuChangeValue) * MachineLabUI.Instance.ShieldActManager.Param_ShieldToSM;
        }
        //调整之前，总质量由前面调整的量导致的质量大小
        MachineLabUI.PayloadChange(MetalMindGameManager.PlayerSc.TotalMass + 
            m_ActuChangeValue * MetalMindGameManager.PlayerSc.PerShieldMass, 
            MetalMindGameManager.PlayerSc.CurMaxCarryWeight);
    }

    /// <summary>
    /// Forced unloads are applied at once: pieces are removed and metal is credited for the same
    /// count.
    /// </summary>
    public override void ConfirmFunc()
    {
        switch (ActPurpose)
        {
            case PurposeOfAct.AutoUnloadWhenChangeE:
                //执行卸载操作
                MetalMindGameManager.PlayerSc.UnloadAndEquip(ShieldNumToAct);
                //执行重算获得金属量
                MachineLabUI.Instance.ShieldActManager.GetCurrencyByUnloadShield(ShieldNumToAct);
                break;
            case PurposeOfAct.UnloadAllShWhenUnloadA:
                //执行卸载操作
                m_ActuChangeValue = ShieldNumToAct;
                MetalMindGameManager.PlayerSc.UnloadAndEquip(m_ActuChangeValue);
                //执行重算获得金属量
                MachineLabUI.Instance.ShieldActManager.GetCurrencyByUnloadShield(m_ActuChangeValue);
                break;
            case PurposeOfAct.CustomShieldPlus:
            case PurposeOfAct.CustomShieldMinus:
                // The direction comes from comparing the chosen total with the current count,
                // whichever Custom value was set; for example, a count of 4 and a target of 7
                // becomes Plus.
                if (ShieldNumToAct > MetalMindGameManager.PlayerSc.ShieldValue)
                {
                    ActPurpose = PurposeOfAct.CustomShieldPlus;
                }
                else if (ShieldNumToAct < MetalMindGameManager.PlayerSc.ShieldValue)
                {
                    ActPurpose = PurposeOfAct.CustomShieldMinus;
                }
                else  //ShieldNumToAct == MetalMindGameManager.PlayerSc.ShieldValue
                { ExitThisBox(); return; }

                // With no change, the box only exits. Otherwise CallActualShieldAction later reads
                // the ActPurpose set here and the m_ActuChangeValue set in AssignShieldActionNum.
                MachineLabUI.Instance.StartShieldAction();
                break;
        }
    }
    /// <summary>
    /// Undoes the preparation according to the purpose, then resets ActPurpose to Null and restores
    /// interaction for this box.
    /// </summary>
    public override void RejectFunc()
    {
        switch (ActPurpose)
        {
            case PurposeOfAct.AutoUnloadWhenChangeE:
            case PurposeOfAct.UnloadAllShWhenUnloadA:
                //上面这种状态下要撤销按钮状态切换的准备
                MachineLabUI.Instance.ToggleActPermission(true, MachineLabUI.Instance.gameObject);
                break;
            case PurposeOfAct.CustomShieldPlus:
            case PurposeOfAct.CustomShieldMinus:
                //这两种状态是用来判断下一步算钱要交易还是退钱的
                MetalMindGameManager.PlayerSc.EquipmentToBeEquipped = null;
                break;
        }

        ActPurpose = PurposeOfAct.Null;
        //恢复之后的滑动状态
        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);
    }

    /// <summary>
    /// Set only in AssignShieldActionNum, and true for a zero change as well.
    /// </summary>
    bool m_shieldChangeType; //被影响武器调整装甲片时的状态（增减弹药）：true代表装甲片增加，反正为假。
    /// <summary>
    /// Signed: positive adds pieces and negative removes them. Removal paths negate it, so -2
    /// refunds and unloads 2.
    /// </summary>
    protected int m_ActuChangeValue; //本次调整中，使武器装甲片实际改变的量
    /// <summary>
    /// Plus charges metal and then adds pieces; Minus credits metal and then removes pieces. Any
    /// other purpose only restores interaction.
    /// </summary>
    public void CallActualShieldAction()
    {
        switch (ActPurpose)
        {
            case PurposeOfAct.CustomShieldPlus:
                //执行重算获得金属量
                MachineLabUI.Instance.ShieldActManager
                    .CostCurrencyByAddShield(m_ActuChangeValue);
                //执行加装甲片操作
                MetalMindGameManager.PlayerSc.AddShieldOnce(m_ActuChangeValue);
                break;
            case PurposeOfAct.CustomShieldMinus:
                //执行重算获得金属量
                MachineLabUI.Instance.ShieldActManager
                    .GetCurrencyByUnloadShield(-m_ActuChangeValue);
                //执行卸载装甲片操作
                MetalMindGameManager.PlayerSc.UnloadShield(-m_ActuChangeValue);
                break;
        }

        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);
    }
    #endregion
}
