/*
 * A machine lab button that also recolours a Text when action state index 1 is toggled. It uses
 * AfterChangedTextColor when on and DefTextColor when off; other indices run only the base
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SingleButtonWithTextColorChange : MachineLabUIButton
{
    [Tooltip("需要修改字体颜色的Text组件")]
    public Text TextCom;

    [Tooltip("修改后的字体颜色")]
    public Color AfterChangedTextColor;

    [Tooltip("默认字体颜色")]
    public Color DefTextColor;

    public SingleButtonWithTextColorChange() : base() { }

    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
    }

    public override void ChangeButtonActionState(int actionIndex, bool toggle)
    {
        base.ChangeButtonActionState(actionIndex, toggle);

        // Only index 1 drives the colour.
        if (actionIndex == 1)
        {
            TextCom.color = toggle ? AfterChangedTextColor : DefTextColor;
        }
    }
}
