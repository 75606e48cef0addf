/*
 * Enemy with a heal-power cycle. It is Ready when spawned, OutOfPower after a heal wave and Ready
 * again after charging. CheckSpecificStateByIndex tests the state by its integer value: Ready is
 * 1, InCharge is 2 and OutOfPower is 3.
 */
using UnityEngine;

public class MedicalRob01 : Enemy
{
    public enum StateOfMedicalPower
    {
        Ready = 1,
        InCharge ,
        OutOfPower
    }

    public StateOfMedicalPower MedicalPowerState;

    protected override void OnSpawned()
    {
        base.OnSpawned();

        MedicalPowerState = StateOfMedicalPower.Ready;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    public override bool CheckSpecificStateByIndex(int index)
    {
        if ((int)MedicalPowerState == index)
        {
            return true;
        }
        return false;
    }

    public void OnFinishHealWave()
    {
        MedicalPowerState = StateOfMedicalPower.OutOfPower;
    }

    public void OnFinishCharge()
    {
        MedicalPowerState = StateOfMedicalPower.Ready;
    }
}
