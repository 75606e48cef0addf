/*
 * Forwards generator animation events for thunder and the final explosion to the bound
 * ElectricGenerator.
 */
using UnityEngine;

public class ElectricGeneratorEffectAnimEvent : EffectAnimEvent
{
    [Tooltip("绑定该电力发生器")] public ElectricGenerator RelativeEleGen;

    public void StartSpawnThunder()
    {
        RelativeEleGen.SpawnThunder();
    }


    public void FinalExplosion()
    {
        RelativeEleGen.FinalExplosion();
    }
}
