using UnityEngine;

/// <summary>
/// Inherits OnAnimEnd and NoneParaFun01. Its own events go to the reborn action set by AssignObj.
/// </summary>
public class RebornBracketAnimEvent : EffectAnimEvent
{
    [HideInInspector] public AbActPlayerReborn PlayerRebornAct;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Must be called before the clip reaches its events, since they use PlayerRebornAct directly.
    /// </summary>
    public void AssignObj(AbActPlayerReborn abAct)
    {
        PlayerRebornAct = abAct;
    }



    public void OnBracketLand()
    {
        PlayerRebornAct.OnBracketLand();
    }

    public void OnCompleteHealing()
    {
        PlayerRebornAct.CompleteHealing();
    }


    public void OnRecycleBracket()
    {
        PlayerRebornAct.RecycleBracket();
    }
}
