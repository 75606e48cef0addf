/*
 * Local prefab ability subtype that declares nothing beyond its base.
 */
using UnityEngine;

public class LocPrePAbLaunchPro : LocalPrefabTPAb
{
}
