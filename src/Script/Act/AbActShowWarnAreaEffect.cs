/*
 * Spawns an area warning effect through the base class. It then passes the chosen shape, the
 * circle and rectangle sizes and the fill time to that effect's SkillAreaEffect, and starts the
 * fill. All three size fields are copied whatever the shape. Failure or suspension makes the
 * spawned effect disappear and drops the reference, so a second call does nothing.
 */
using UnityEngine;
using Pixeye.Unity;
public class AbActShowWarnAreaEffect : AbActSpawnEffectObj
{
    //----------------------部分 public -----------
    [Header("生成警戒区域特效")]
    [Tooltip("区域几何类型")]
    public SkillAreaEffect.TypeOfSkillArea WarnAreaType;

    protected SkillAreaEffect SpawnedWarnEffect;

    [Tooltip("填充所需时间")]
    public float TimeForFill = 1f;

    [Foldout("圆形填充型", true)]
    [Tooltip("圆形目标半径")]
    public float CircleTargetRadius = 1f;

    [Foldout("矩形Tile型(固定填充width方向)", true)]
    [Tooltip("矩形目标宽度（X轴长度）")]
    public float RectTargetWidth = 1f;
    [Foldout("矩形Tile型(固定填充width方向)")]
    [Tooltip("矩形目标高度（Y轴长度）")]
    public float RectTargetHeight = 1f;


    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        // 动态传递
        SpawnedWarnEffect = SpawnedEffect.GetComponent<SkillAreaEffect>();

        SpawnedWarnEffect.SkillAreaType = WarnAreaType;

        SpawnedWarnEffect.RectTargetWidth = RectTargetWidth;
        SpawnedWarnEffect.RectTargetHeight = RectTargetHeight;
        SpawnedWarnEffect.CircleTargetRadius = CircleTargetRadius;

        SpawnedWarnEffect.TimeForFill = TimeForFill;

        SpawnedWarnEffect.StartToFillArea();
    }

    public override void FailureAction()
    {
        if (SpawnedWarnEffect)
        {
            SpawnedWarnEffect.DisappearSelf();

            SpawnedWarnEffect = null;
        }
    }
    public override void SuspendAction()
    {
        if (SpawnedWarnEffect)
        {
            SpawnedWarnEffect.DisappearSelf();

            SpawnedWarnEffect = null;
        }
    }
}
