/*
 * Local prefab ability subtype with no members beyond its base.
 */
using UnityEngine;

public class LocPrePAbAddBuff : LocalPrefabTPAb
{
}
