/*
 * A dash action that, on failure, hides its smoke effect object 0.1 seconds later through a named
 * Invoke.
 */
using UnityEngine;

public class AbAct_RoGorilla_Dash : AbActDashOnce
{
    [Tooltip("冲刺相关烟尘特效")]
    public GameObject RelatSmokeEffect;

    public AbAct_RoGorilla_Dash()
    {

    }
    public override void FailureAction()
    {
        base.FailureAction();
        Invoke("DelyRecyEffect", 0.1f);
    }
    protected void DelyRecyEffect()
    {
        RelatSmokeEffect.SetActive(false);
    }
}
