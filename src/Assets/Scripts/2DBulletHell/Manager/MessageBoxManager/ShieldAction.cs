/*
 * Drives a confirmation dialog that removes or adds shield plates on the player held by
 * MetalMindGameManager.PlayerSc. A setup call sets ActionType, the starting count and the prompt,
 * and shows the adjust box only in custom mode. Buttons then step the count through CheckNum.
 * ConfirmAction parses the count back from ConfirmNum.text, calls the matching player method and
 * hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldAction : BasicUI
{
    public Text ConfirmInfo;
    public Text ConfirmNum;
    public GameObject AdjustBox;
    /// <summary>
    /// Working count. ConfirmNum.text mirrors it and is what ConfirmAction parses, so every write
    /// keeps the text an integer.
    /// </summary>
    int ShieldNum;
    ShieldActionType ActionType;
    public enum ShieldActionType
    {
        Auto,
        CustomMinus,
        CustomPlus,

    }

    public void AutoShieldAction(int num)
    {
        ActionType = ShieldActionType.Auto;
        // The count is fixed here: with the adjust box hidden, the player can only confirm or
        // cancel.
        AdjustBox.SetActive(false);
        ShieldNum = num;
        ConfirmInfo.text = "超重，将卸下装甲片数量：";
        ConfirmNum.text = ShieldNum.ToString();
    }
    public void UnloadAllShieldByUnloadArmor(int num)
    {
        ActionType = ShieldActionType.Auto;
        AdjustBox.SetActive(false);
        ShieldNum = num;
        ConfirmInfo.text = "所有装甲片将被卸下，共计数量：";
        ConfirmNum.text = ShieldNum.ToString();
    }
    /// <summary>
    /// =1卸盾,=2加盾/装盾
    /// </summary>
    /// <param name="type"></param>
    public void CustomShieldAction(int type)
    {
        AdjustBox.SetActive(true);
        // Custom mode starts from zero, and the text is reset to match.
        ShieldNum = 0;
        ConfirmNum.text = "0";
        switch (type)
        {
            //卸盾
            case 1:
                ActionType = ShieldActionType.CustomMinus;
                ConfirmInfo.text = "将卸下装甲片数量：";
                break;
            //加盾
            case 2:
                ActionType = ShieldActionType.CustomPlus;
                ConfirmInfo.text = "将添加装甲片数量：";
                break;

            // Other values leave ActionType and the prompt from the previous call unchanged.
            default:
                break;
        }
    }
    public void ChangeShieldNumByButton(int index)
    {
        // index is added as a step to the current count, and the sum is clamped before it is
        // shown.
        ShieldNum = CheckNum(ShieldNum + index);
        ConfirmNum.text = ShieldNum.ToString();
    }
    public void ConfirmAction(bool b)
    {
        if (b)
        {
            switch (ActionType)
            {
                case ShieldActionType.Auto:
                    MetalMindGameManager.PlayerSc.UnloadAndEquip(int.Parse(ConfirmNum.text));
                    break;
                case ShieldActionType.CustomMinus:
                    MetalMindGameManager.PlayerSc.UnloadShield(int.Parse(ConfirmNum.text));
                    break;
                case ShieldActionType.CustomPlus:
                    MetalMindGameManager.PlayerSc.AddShieldOnce(int.Parse(ConfirmNum.text));
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Cancel drops the pending equipment instead of applying any shield change.
            MetalMindGameManager.PlayerSc.EquipmentToBeEquipped = null;

        }
        gameObject.SetActive(false);
    }
    public int CheckNum(int index)
    {
        // Auto mode is not clamped. Minus clamps to 0..ShieldValue, so with 3 held, 4 becomes 3.
        // Plus clamps to 0..MaxShieldValue-ShieldValue, so with max 5 and 3 held, 4 becomes 2.
        switch (ActionType)
        {
            case ShieldActionType.CustomMinus:
                if (index <= 0)
                {
                    index = 0;
                }
                else if (index >= MetalMindGameManager.PlayerSc.MaxShieldValue)
                {
                    index = MetalMindGameManager.PlayerSc.ShieldValue;
                }
                else if (index >= MetalMindGameManager.PlayerSc.ShieldValue)
                {
                    index = MetalMindGameManager.PlayerSc.ShieldValue;
                }
                break;
            case ShieldActionType.CustomPlus:
                if (index <= 0)
                {
                    index = 0;
                }
                else if (index >= MetalMindGameManager.PlayerSc.MaxShieldValue - MetalMindGameManager.PlayerSc.ShieldValue)
                {
                    index = MetalMindGameManager.PlayerSc.MaxShieldValue - MetalMindGameManager.PlayerSc.ShieldValue;
                }
                break;
            default:
                break;

        }
        return index;
    }
}
