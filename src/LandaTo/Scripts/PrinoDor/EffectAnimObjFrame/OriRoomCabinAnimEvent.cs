/*
 * Animation event receiver that asks its cabin to spawn landing effects and door smoke.
 */
using UnityEngine;

public class OriRoomCabinAnimEvent : MonoBehaviour
{
    public OriRoomCabin MyCabin;


    //在动画事件中实例化粒子特效
    public void SpawnLandEffect()
    {
        MyCabin.SpawnLandEffect();
    }

    public void SpawnDoorSmoke()
    {
        MyCabin.SpawnDoorSmoke();
    }
}
