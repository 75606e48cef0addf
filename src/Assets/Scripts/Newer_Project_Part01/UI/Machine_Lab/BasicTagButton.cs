/*
 * A machine lab tab button managed by a TagButtonManager. A click asks the manager whether this
 * tag is already current, and only if it is not does it switch the visual state and raise
 * OnChooseEvent. The permission check needs only CanAct and ignores CanSubPageUIWork.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicTagButton : MachineLabUIButton
{
    [Header("标签按钮")]
    [Tooltip("标签序号")]
    public int TagIndex;

    [HideInInspector]
    public TagButtonManager MyTagManager;

    [Tooltip("选中事件是否在执行后清空")]
    public bool OnceEvent;

    public delegate void OnChooseHandle();
    public event OnChooseHandle OnChooseEvent;

    public BasicTagButton() : base() { }

    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
      
        // CheckIfRepeatCurTag sets IfRepeatedCurTag, which is read next, so this call must come
        // first. MyTagManager must be assigned before any click.
        MyTagManager.CheckIfRepeatCurTag(TagIndex);

        if (!MyTagManager.IfRepeatedCurTag)
        {
            ActualChooseTagFunc();
        }
    }

    public virtual void OnBeAutoChosenAsFirstTag()
    {

    }

    public virtual void ActualChooseTagFunc()
    {
        MyTagManager.ChangeTagVisualState(this);

        if (OnChooseEvent != null)
        {
            OnChooseEvent();

            // With OnceEvent set, subscribers run on the first choice only.
            if (OnceEvent)
            {
                OnChooseEvent = null;
            }
        }
    }

    public override bool IfMachineLabCanWork()
    {
        return MachineLabUI.Instance.CanAct;
    }
}
