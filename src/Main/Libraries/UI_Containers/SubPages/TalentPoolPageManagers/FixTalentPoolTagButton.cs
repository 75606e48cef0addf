/*
 * Tag button beside the talent pools, identified by TalentPoolTagIndex; on confirm it runs the
 * base click handling and writes a debug log.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于处理三个天赋池左侧的标签
/// </summary>
public class FixTalentPoolTagButton : MachineLabUIButton
{
    [Header("天赋池标签")]
    #region Basic Set
    /// <summary>
    /// 标签索引
    /// </summary>
    [Tooltip("标签索引")]
    public int TalentPoolTagIndex;
    #endregion


    #region Implement
    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
        Debug.Log("need remove ");
    }
    #endregion
}
