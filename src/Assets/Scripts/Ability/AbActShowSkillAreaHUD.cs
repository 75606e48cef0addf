/*
 * Extends the effect-spawning action: after the base spawns its effect, this sets the area shape
 * and sizes, refreshes it and can start the fill. It can also spawn a cursor marker from the
 * effect pool, which each Update moves to the virtual cursor, clamped to the circle's edge for
 * circle areas. Failure and suspension make both spawned objects disappear and drop the
 * references, which also stops the cursor updates.
 */
using UnityEngine;
using Pixeye.Unity;
using DG.Tweening;
public class AbActShowSkillAreaHUD : AbActSpawnEffectObj
{
    [Header("生成技能范围 特效")]

    [Tooltip("区域几何类型")]
    public SkillAreaEffect.TypeOfSkillArea WarnAreaType;

    [Tooltip("是否进行自动填充")]
    public bool IfAutoFill;


    [Foldout("光标相关", true)]
    [Tooltip("是否设置光标的指示器")]
    public bool IfSetCursorHUD;

    [Tooltip("光标指示特效prefab")]
    public GameObject CursorEffectPre;
    [HideInInspector]
    public EffectAnimObj SpawnedCursorEffect;
    protected Vector3 CursorWorldPos;


    protected Vector3 CursorEffectFollowPos;
    protected Vector3 Vec_CenterToCursor;

    protected SkillAreaEffect SpawnedAreaEffect;
    [Tooltip("填充所需时间")]
    public float TimeForFill = 1f;


    //圆形填充型
    [Foldout("圆形填充型", true)]
    [Tooltip("圆形目标半径")]
    public float CircleTargetRadius = 1f;

    //矩形填充型
    [Foldout("矩形Tile型(固定填充width方向)", true)]
    [Tooltip("矩形目标宽度（X轴长度）")]
    public float RectTargetWidth = 1f;
    [Foldout("矩形Tile型(固定填充width方向)", false)]
    [Tooltip("矩形目标高度（Y轴长度）")]
    public float RectTargetHeight = 1f;


    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        // Relies on the base ExecuteAction having set SpawnedEffect, and the spawned prefab must
        // carry a SkillAreaEffect for these assignments.
        SpawnedAreaEffect = SpawnedEffect.GetComponent<SkillAreaEffect>();
        SpawnedAreaEffect.SkillAreaType = WarnAreaType;
        SpawnedAreaEffect.RectTargetWidth = RectTargetWidth;
        SpawnedAreaEffect.RectTargetHeight = RectTargetHeight;
        SpawnedAreaEffect.CircleTargetRadius = CircleTargetRadius;
        SpawnedAreaEffect.TimeForFill = TimeForFill;
        // Called after every size is assigned and before any fill starts.
        SpawnedAreaEffect.RefreshAreaData();
        if (IfAutoFill)
        {
            SpawnedAreaEffect.StartToFillArea();
        }

        

        //光标相关
        if (IfSetCursorHUD)
        {
            SpawnedCursorEffect = EffectPool.Spawn(CursorEffectPre).GetComponent<EffectAnimObj>();
            SpawnedCursorEffect.transform.SetParent(EffectPool.transform);
            SpawnedCursorEffect.transform.position = MyAvaOwner.transform.position;
            // The draw order 550 is fixed here and is not taken from RenderSortType.
            SpawnedCursorEffect.AssignSpriteRenderSort(550);
            //位置随着光标实时移动

        }

    }


    protected override void Update()
    {
        base.Update();

        if (SpawnedCursorEffect)
        {
            UpdateCursorEffectPos();
        }
    }


    protected void UpdateCursorEffectPos()
    {
        CursorWorldPos = VirtualCursorManager.VCursorMngIns.GetCursorCurrentWorldPos();
        //根据区域类型划定光标特效位置
        switch (WarnAreaType)
        {
            case SkillAreaEffect.TypeOfSkillArea.Circle:
                Vec_CenterToCursor = CursorWorldPos - SpawnedAreaEffect.transform.position;
                // Example: with radius 1 and the cursor 3 units right of the centre, the marker
                // sits 1 unit right of the centre; a cursor inside the circle is used as it is.
                if (Vec_CenterToCursor.magnitude > CircleTargetRadius)
                {
                    //将光标特效固定到区域边缘
                    CursorEffectFollowPos = SpawnedAreaEffect.transform.position + Vec_CenterToCursor.normalized* CircleTargetRadius;
                }
                else
                {
                    CursorEffectFollowPos = CursorWorldPos;
                }
                break;
            case SkillAreaEffect.TypeOfSkillArea.Rect:
                // Rect areas apply no clamp, so the marker follows the cursor freely.
                CursorEffectFollowPos = CursorWorldPos;
                break;
        }
        // Z is forced to 0 so the marker stays on the 2D plane whatever depth the cursor position
        // carries.
        CursorEffectFollowPos = new Vector3(CursorEffectFollowPos.x, CursorEffectFollowPos.y,0);
        //根据指定方式，跟随调整光标位置
         SpawnedCursorEffect.transform.position = CursorEffectFollowPos ;
    }

    public override void FailureAction()
    {
        CleanAreaEffect();
    }


    public override void SuspendAction()
    {
        CleanAreaEffect();
    }
    protected void CleanAreaEffect() {

        if (SpawnedAreaEffect)
        {
            SpawnedAreaEffect.DisappearSelf();
            SpawnedAreaEffect = null;
        }
        if (SpawnedCursorEffect)
        {
            SpawnedCursorEffect.DisappearSelf();
            SpawnedCursorEffect = null;
        }
    }

}
