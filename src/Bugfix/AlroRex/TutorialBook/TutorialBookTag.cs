/*
 * Tutorial book tab that shows or hides its content panel, reports its TagIndex to the book
 * manager when chosen, and can be revealed with a "new" marker that stays until HideNewTagIcon
 * clears it.
 */
using UnityEngine;

/// <summary>
/// 教程书 标签
/// </summary>
public class TutorialBookTag : BasicTagButton
{
    [HideInInspector]
    public TutorialBookMng MyTutoBookMng;

    [Header("教程内容标签")]
    [Tooltip("关联的内容面板")]
    public GameObject RelativeContentPanel;

    [Tooltip("作为新内容解锁时的Icon")]
    public GameObject NewTagIcon;

    #region 在单继承下采用的 伪抽象类条件函数
    public override bool IfMachineLabCanWork() { return true;}
    #endregion 在单继承下采用的 伪抽象类条件函数

    public void ToggleMyContent(bool toggle)
    {
        RelativeContentPanel.SetActive(toggle);
    }

    public override void ActualChooseTagFunc()
    {
        base.ActualChooseTagFunc();

        // MyTutoBookMng must be assigned before a tag is chosen, since it is used here without a
        // null check.
        MyTutoBookMng.ShowContentOfSelectedTag(TagIndex);
    }


    public void UnlockThisTag()
    {
        gameObject.SetActive(true);
        NewTagIcon.SetActive(true);
    }

    public void HideNewTagIcon()
    {
        NewTagIcon.SetActive(false);
    }
}
