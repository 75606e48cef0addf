/*
 * Local prefab ability subtype that adds no members of its own.
 */
using UnityEngine;

public class LocalPAbAddTimelessBuff : LocalPrefabTPAb
{
}
