/*
 * Base class for complex boxes with a confirm button and a reject button. Awake links both
 * FixFuncButtonForComplexBox buttons back to this box and fills their normal and hover labels from
 * UITextManager. Subclasses override ConfirmFunc and RejectFunc, which the buttons call on click.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 含有确认框的复合框体，都应继承此类
/// </summary>
public class BasicConfirmBox : BasicComplexBoxUI
{
    [Tooltip("Tip")]
    public Text TipText;

    [Tooltip("确认按钮")]
    public FixFuncButtonForComplexBox ConfirmButton;

    [Tooltip("拒绝按钮")]
    public FixFuncButtonForComplexBox RejectButton;

    public BasicConfirmBox() : base() { }

    protected override void Awake()
    {
        base.Awake();

        // The owner link must exist before any click, because the buttons reach ConfirmFunc and
        // RejectFunc through it.
        ConfirmButton.OwnerComplexBoxUI = this;
        RejectButton.OwnerComplexBoxUI = this;

        string _text = UITextManager.Confirm;
        ConfirmButton.RelText.text = _text;
        ConfirmButton.RelTextOnPEnter.text = _text;

        _text = UITextManager.Cancle;
        RejectButton.RelText.text = _text;
        RejectButton.RelTextOnPEnter.text = _text;
    }

    public virtual void ConfirmFunc()
    {

    }
    public virtual void RejectFunc()
    {

    }
}
