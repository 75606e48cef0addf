/*
 * BasicEngine subclass whose equip handler only forwards to the base implementation.
 */
using UnityEngine;
using Object = System.Object;

public class TutorialEngine : BasicEngine
{
    public override void OnBeEquiped(Equipment.TypeOfEquipInstall actType)
    {
        base.OnBeEquiped(actType);
    }
}
