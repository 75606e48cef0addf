/*
 * Confirmation dialog with a slider. AdjustPanelDetail sets the range and the tip text, and slider
 * changes are forwarded through SliderChangeEvent. Confirm and reject run the base behaviour first
 * and then raise their own events. Callers subscribe before showing the box and can drop
 * subscriptions with CleanButtonEvent and CleanSliderEvent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带滑动条的确认对话框
/// </summary>
public class SliderConfirmBox : BasicConfirmBox
{
    #region 委托信号及相应事件
    public delegate void ConfirmDelegate();
    public delegate void RejectDelegate();
    public delegate void SliderChangeDelegate();
    public event ConfirmDelegate ConfirmEvent; 
    /// <summary>
    /// Clears both the confirm and the reject handlers; the slider handler is kept and has its own
    /// clear method.
    /// </summary>
    public void CleanButtonEvent()
    {
        ConfirmEvent = null;
        RejectEvent = null;
    }

    public event RejectDelegate RejectEvent;

    public event SliderChangeDelegate SliderChangeEvent;

    public void CleanSliderEvent()
    {
        SliderChangeEvent = null;
    }

    #endregion 委托信号及相应事件

    [Tooltip("slider数量文本")]
    public Text ActElectricText;
    [Tooltip("调整滑动条")]
    public UnityEngine.UI.Slider AdjustSlider;

    #region 对话框步骤相关方法
    /// <summary>
    /// 设置滑动选择框的数值和提示语
    /// </summary>
    /// <param name="maxValue"></param>
    /// <param name="minValue"></param>
    /// <param name="tips"></param>
    public void AdjustPanelDetail(int maxValue, int minValue, string tips)
    {
        AdjustSlider.maxValue = maxValue;
        AdjustSlider.minValue = minValue;
        // Starting at the minimum means a reused box never carries over the previous choice; for
        // example, a range of 1..10 opens at 1.
        AdjustSlider.value = minValue;
        TipText.text = tips;
    }

    /// <summary>
    /// 对话框滑动条的变化带动的操作，需要外部传入
    /// </summary>
    public void OnSliderChange()
    {
        if (SliderChangeEvent != null)
        {
            SliderChangeEvent.Invoke();
        }
    }

    public override void ConfirmFunc()
    {
        base.ConfirmFunc();

        if (ConfirmEvent != null)
        {
            ConfirmEvent.Invoke();
        }
    }

    public override void RejectFunc()
    {
        base.RejectFunc();

        if (RejectEvent != null)
        {
            RejectEvent.Invoke();
        }
    }
    #endregion 对话框步骤相关方法
}
