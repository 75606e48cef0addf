/*
 * A dialogue choice button that remembers the choice index it was given and reports that index to
 * DialogueUIManager when confirmed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 此脚本负责单个可进行选择的对话框
/// </summary>
public class DialogueChoiceBox : BasicSingleButton
{
    public int AssignedIndex;

    /// <summary>
    /// 指定对话文本的序号，当对话的后续节点仅有该节点内有选择项时，由于会更新所有对话框约定的位置结点序号。
    /// 因此需要在脚本信息更新前记录最近一次当前选择对话框的序号。
    /// </summary>
    /// <param name="index"></param>
    public void AssignCommentIndex(int index)
    {
        AssignedIndex = index;
    }
    /// <summary>
    /// 拦截对话框类型模块，改用对话专属函数
    /// </summary>
    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
        // The base confirm runs first, and then the stored index is passed to SelectChoice.
        DialogueUIManager.DialogueMng.SelectChoice(AssignedIndex);
    }
}
