using UnityEngine;

/// <summary>
/// 最重要也是最基本的复合型UI框体 包含各种自定义的功能的组件 是很多功能实现的基础
/// 大部分 UI界面都是用这个作为基础框架实现 比较重要
/// </summary>
public class BasicComplexBoxUI : BasicUI
{
    [Header("复合框体相关")]
    [Tooltip("关闭该框体按钮")]
    public FixFuncButtonForComplexBox ExitButton;

    /// <summary>
    /// 关联的上一个框体 供返回按钮直接返回上一个ComplexBoxUI使用
    /// </summary>
    [HideInInspector]
    public BasicComplexBoxUI RelativeLastBoxUI;

    /// <summary>
    /// 关联的下一个框体 供直接进入下一个ComplexBoxUI使用
    /// </summary>
    [HideInInspector]
    public BasicComplexBoxUI RelativeNextBoxUI;

    /// <summary>
    /// Base Awake runs first; then the exit button is told which box it closes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //对关闭按钮的所属框体进行一个赋值
        if (ExitButton) { ExitButton.OwnerComplexBoxUI = this; }
    }

    /// <summary>
    /// 进入当前这个复合框体时需要的逻辑
    /// </summary>
    public virtual void EnterThisBox()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 离开这个复合框体时要执行的逻辑
    /// </summary>
    public virtual void ExitThisBox()
    {
        // This only hides the box. ReturnLastRelaBoxUI and GotoNextRelaBoxUI enter the related box
        // but do not hide this one.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 返回上一个关联的框体
    /// </summary>
    public virtual void ReturnLastRelaBoxUI()
    {
        //然后进入上一个界面
        if (RelativeLastBoxUI) { RelativeLastBoxUI.EnterThisBox(); }
    }

    /// <summary>
    /// 进入下一个关联的框体
    /// </summary>
    public virtual void GotoNextRelaBoxUI()
    {
        //然后进入下一个界面
        if (RelativeNextBoxUI) { RelativeNextBoxUI.EnterThisBox(); }
    }
}
