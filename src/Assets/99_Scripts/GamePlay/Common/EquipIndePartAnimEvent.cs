/// <summary>
/// Relays animation events and switch transitions from body equipment to its independent part.
/// InitAnimEvent picks up the part from the equipment and must run first. Each switch override runs
/// the base handler before notifying the part.
/// </summary>
public class EquipIndePartAnimEvent : BodyEquipAnimEvent
{
    [UnityEngine.HideInInspector]
    public IndependentPartComp MyIndePartComp;
    //
    public override void InitAnimEvent(BodyEquipment be)
    {
        base.InitAnimEvent(be);
        // RelativeBE is filled by the base InitAnimEvent, so this line has to come after it.
        MyIndePartComp = RelativeBE.IndiePartObj;
    }
    //
    void Start()
    {

    }

    void Update()
    {

    }
    //
    public void EndIndiePartWorkAnim()
    {
        bool meetConditionFlag = true;
        // If no execute-state name is set, the work animation always ends. If one is set, it ends
        // only when the current animator state has that name.
        if (MyIndePartComp.SNameOnWorkExecute != string.Empty)
        {
            if (!MyIndePartComp.AnimInfo.IsName(MyIndePartComp.SNameOnWorkExecute))
            {
                meetConditionFlag = false;
            }
        }
        if (!meetConditionFlag)
        {
            return;
        }
        //
        MyIndePartComp.EndWorkAnim();
    }
    //
    public override void OnEnterPositiveSwitch()
    {
        base.OnEnterPositiveSwitch();
        MyIndePartComp.OnEnterPositiveSwitchAnim();
    }
    public override void OnExitPositiveSwitch()
    {
        base.OnExitPositiveSwitch();
        MyIndePartComp.OnExitPositiveSwitchAnim();
    }
    public override void OnEnterNegativeSwitch()
    {
        base.OnEnterNegativeSwitch();
        MyIndePartComp.OnEnterNegativeSwitchAnim();
    }
    public override void OnExitNegativeSwitch()
    {
        base.OnExitNegativeSwitch();
        MyIndePartComp.OnExitNegativeSwitchAnim();
    }
}
