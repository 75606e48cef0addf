/*
 * Keeps one tab button of a list marked as chosen. Awake points every button back at this manager.
 * Selection goes through ChangeTagVisualState and RecordCurTag, which set visual state 2 off on
 * the other buttons and store the chosen button and its TagIndex. CheckIfRepeatCurTag flags a
 * press on the tag that is already current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//标签页管理总脚本，需要调用其中的标签按钮List中的按钮脚本，来管理整体功能
public class TagButtonManager : MonoBehaviour
{
    [Tooltip("标签按钮List")]
    public List<BasicTagButton> TagButtonList;
    public BasicSingleButton m_CurChosenTag;//当前被选中的标签

    /// <summary>
    /// -1 means no tag has been chosen yet; Awake resets it to this.
    /// </summary>
    [HideInInspector] public int CurChosenTagIndex = -1;
    [HideInInspector] public bool IfRepeatedCurTag = false;//当前所选的标签是否重复按下

    protected virtual void Awake()//将所有标签页的manager索引赋值为自身
    {
        for(int i = 0; i < TagButtonList.Count; i++)
        {
            TagButtonList[i].MyTagManager = this;
        }
        CurChosenTagIndex = -1;
    }

    public virtual void AutoFirstTagChosen()//默认按下第一个标签页
    {
        for (int i = 0; i < TagButtonList.Count; i++)
        {
            TagButtonList[i].ChangeButtonActionState(2, false);
        }
        // The list must hold at least one button, or this line throws.
        TagButtonList[0].ChangeButtonActionState(2, true);
        m_CurChosenTag = TagButtonList[0];
        CurChosenTagIndex = TagButtonList[0].TagIndex;
        TagButtonList[0].OnBeAutoChosenAsFirstTag();//这个相当于模拟了一下OnClick，因为自动选择不会触发OnClick
    }

    public void CheckIfRepeatCurTag(int tagIndex)//这个函数用于防止重复按下导致索引修改，会导致tag按键失效
    {
        if(CurChosenTagIndex == tagIndex)
        {
            IfRepeatedCurTag = true;
        }
        else
        {
            IfRepeatedCurTag = false;
        }
    }

    public void ChangeTagVisualState(BasicTagButton theTag)//标签视觉效果修改
    {
        for (int i = 0; i < TagButtonList.Count; i++)//将所有标签的视觉状态变更为未选中的视觉效果
        {
            TagButtonList[i].ChangeButtonActionState(2, false);
        }
        theTag.ChangeButtonActionState(2, true);

        RecordCurTag(theTag);
    }

    public void ChooseTagByIndex(int TagSort)//外挂代码调用，将索引为TagSort的按钮点亮，方便教程引导
    {
        // TagSort counts from 1, so TagSort 1 clicks TagButtonList[0]; 0 or a value above Count
        // throws.
        TagButtonList[TagSort - 1].PointerFunc_ConfirmButtonClick();
        CurChosenTagIndex = TagButtonList[TagSort - 1].TagIndex;
    }

    public void StopTabCoro()//终止当前按钮列表内所有标签页的所有协程(在标签页管理器的OnDisable内部调用)
    {
        for(int i = 0; i < TagButtonList.Count; i++)
        {
            (TagButtonList[i] as ModuleTagButton).CancleCoro();
        }
    }

    public void RecordCurTag(BasicTagButton tag)
    {
        // A Unity object tests false when it is null or destroyed.
        if (m_CurChosenTag)
        {
            m_CurChosenTag.ChangeButtonActionState(2, false);//恢复上个Tag的视觉效果
        }
        m_CurChosenTag = tag;//记载当前选中的tag

        CurChosenTagIndex = tag.TagIndex;//更新当前选中的标签的索引值
    }
}
