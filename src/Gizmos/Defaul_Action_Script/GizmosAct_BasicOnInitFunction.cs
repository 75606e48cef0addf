using UnityEngine;
using SettingForGod;

public class GizmosAct_BasicOnInitFunction : BasicGizmosAction
{
    public virtual void OnInit<T>(T CallingSource)
    {
        
    }
}
