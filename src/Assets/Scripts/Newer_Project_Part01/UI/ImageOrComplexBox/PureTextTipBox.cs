/*
 * A complex box that shows one info text, set through an overridable method.
 */
using UnityEngine;
using UnityEngine.UI;

public class PureTextTipBox : BasicComplexBoxUI
{
    public Text InfoText;

    public PureTextTipBox() : base() { }

    public virtual void UpdateInfoText(string infoStr)
    {
        InfoText.text = infoStr;
    }
}
