/*
 * Holds neon gizmo settings: whether it breaks, which layers damage it, its spark style and
 * related light objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Neon : BasicGizmos {
    public bool CanBeBreak;

    [Tooltip("从属于哪些层级的物体与霓虹碰撞时会引起霓虹受损")]
    public LayerMask BreakInterLayer;

    public ESparkType SparkType;

    public enum ESparkType
    {
        DONT_SPARK,
        SPRITE_CHANGE,
        ALPHA_CHANGE
    }

    public List<GameObject> RelativeLightEffect;
}
