/*
 * Forwards animation events to an ER102Facility and its engineer; the talk after overload runs as
 * a coroutine on this component.
 */
using UnityEngine;

public class ER102FacilityAnimEvent : MonoBehaviour
{
    public ER102Facility MyFacility;

    public void SpawnCurrentEffect()
    {
        MyFacility.MyEngineer.SpawnCurrentEffect();
    }

    public void WhenExplode()
    {
        MyFacility.WhenExplode();
    }

    public void TalkAfterOverload()
    {
        StartCoroutine(MyFacility.MyEngineer.TalkAfterOverload());
    }
}
