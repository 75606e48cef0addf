/*
 * Graphics settings page with no options: its hooks do nothing and leaving is always allowed.
 */
using UnityEngine;

public class GraphSetting : BasicSettingPage
{
    public override void UseDefValue()
    {
    }

    public override void ConfirmChange()
    {
    }

    public override void GiveUpChange()
    {
    }

    public override bool CheckCanDireQuit(bool isExitCheck)
    {
        return true;
    }
}
