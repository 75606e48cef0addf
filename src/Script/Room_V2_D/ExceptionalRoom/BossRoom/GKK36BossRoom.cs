/*
 * Boss room holding GKK36 wreckage base points and the wreckage spawned at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class GKK36BossRoom : BasicBossRoom
{
    [Tooltip("GKK36残骸基础点位")]
    public List<Transform> WreckageBaseTransList;

    [HideInInspector]
    public List<GKK36Wreckage> SpawnedWreckageList;
}
