/*
 * Area marker for a skill, drawn as a rectangle or circle that fills up and then goes away.
 * InitSelfData goes through RefreshAreaData to size the base sprite and to hide and zero the fill
 * sprite. StartToFillArea shows the fill and sets CanFillFlag, after which Update grows the fill
 * each frame. When the fill reaches its target, filling stops, DisappearSelf ends the effect, and
 * OnFillCompleteEvent fires once and has all its handlers removed.
 */
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;

public class SkillAreaEffect : EffectAnimObj {
    [HeaderAttribute("技能范围区域effect")]
    [TooltipAttribute("区域几何类型")]
    public TypeOfSkillArea SkillAreaType;
    [Foldout( "矩形Tile型(固定填充width方向)" , true )]
    [TooltipAttribute( "矩形填充图" )]
    public SpriteRenderer RectFillSprite;

    [TooltipAttribute( "矩形底图(不必要)" )]
    public SpriteRenderer RectBaseSprite;

    [TooltipAttribute("矩形目标宽度（X轴长度）")]
    public float RectTargetWidth = 1f;

    [Foldout( "矩形Tile型(固定填充width方向)",false )]
    [TooltipAttribute("矩形目标高度（Y轴长度）")]
    public float RectTargetHeight = 1f;

    /// <summary>
    /// Width growth per second; the Y component is 0 because height stays at RectTargetHeight.
    /// </summary>
    protected Vector2 RectFillSpd;

    [TooltipAttribute("圆默认半径（在缩放为1时的半径）")]
    public float CircleDefaultRadius = 4f;

    [Foldout( "圆形填充型" , true )]
    [TooltipAttribute( "圆形填充图" )]
    public SpriteRenderer CircleFillSprite;

    [TooltipAttribute( "圆形底图（不必要）" )]
    public SpriteRenderer CircleBaseSprite;

    [Foldout( "圆形填充型",false )]
    [TooltipAttribute( "圆形目标半径" )]
    public float CircleTargetRadius = 1f;

    /// <summary>
    /// Scale that yields CircleTargetRadius; for example, target 2 with default 4 gives 0.5.
    /// </summary>
    protected float TargetRadiusRate = 1f;

    /// <summary>
    /// Scale growth per second, so the fill reaches TargetRadiusRate in TimeForFill seconds.
    /// </summary>
    protected float CircleFillSpd;

    [TooltipAttribute("图片填充所需时间")]
    public float TimeForFill = 1f;

    [TooltipAttribute("填充alpha目标值")]
    public float TargetFillAlpha = 0.17f;

    protected Tweener CircleAlphaTw;

    /// <summary>
    /// False when the fill sprite for the current shape is missing, which keeps StartToFillArea
    /// from enabling filling.
    /// </summary>
    protected bool FillBaseCond;

    protected bool CanFillFlag;

    public event OnFillCompleteHandle OnFillCompleteEvent;

    public enum TypeOfSkillArea
    {
        Rect,
        Circle
    }

    public delegate void OnFillCompleteHandle();

    public override void OnDespawned()
    {
        base.OnDespawned();

        CanFillFlag = false;
    }
   
    protected override void Start()
    {
        base.Start();
    }

    public void GetAssignedData()
    {
        
    }

    public override void InitSelfData()
    {
        base.InitSelfData();

        // Filling stays off until StartToFillArea is called, even after a refresh.
        CanFillFlag = false;
        RefreshAreaData();
    }

    public void RefreshAreaData()
    {
        switch (SkillAreaType)
        {
            case TypeOfSkillArea.Rect:
                InitRectData();
                break;
            case TypeOfSkillArea.Circle:
                InitCircleData();
                break;
        }
    }

    public override void AssignSpriteRenderSort( int index )
    {
        // Base sprites go one order below the index given to MySprite so they draw beneath it.
        base.AssignSpriteRenderSort( index );

        if (CircleBaseSprite)
        {
            CircleBaseSprite.sortingOrder = index - 1;
        }

        if (RectBaseSprite)
        {
            RectBaseSprite.sortingOrder = index - 1;
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if(CanFillFlag)
        {
            switch(SkillAreaType)
            {
                case TypeOfSkillArea.Rect:
                    RectAreaFill();
                    break;
                case TypeOfSkillArea.Circle:
                    CircleAreaFill();
                    break;
            }
        }
    }

    protected void InitRectData()
    {
        FillBaseCond = true;
        if (RectBaseSprite)
        {
            RectBaseSprite.size = new Vector2(RectTargetWidth, RectTargetHeight);
        }           

        if (RectFillSprite)
        {
            RectFillSprite.gameObject.SetActive( false );

            // The fill starts at zero width and full height, then grows only along X.
            RectFillSprite.size = new Vector2(0f, RectTargetHeight);
        }
        else
            FillBaseCond = false;

        // For example, width 3 with TimeForFill 1.5 gives 2 units per second.
        RectFillSpd = new Vector2( RectTargetWidth / TimeForFill , 0f);
    }

    protected void InitCircleData()
    {
        FillBaseCond = true;
        TargetRadiusRate = CircleTargetRadius / CircleDefaultRadius;
        if(CircleBaseSprite)
        {
            CircleBaseSprite.transform.localScale = Vector3.one * TargetRadiusRate;
        }           

        if (CircleFillSprite)
        {
            CircleFillSprite.gameObject.SetActive( false );

            CircleFillSprite.transform.localScale = Vector3.zero;
            // Starts at alpha 0.1; CircleAreaFill fades it toward TargetFillAlpha.
            CircleFillSprite.color = new Color(1f, 1f, 1f, 0.1f);
        }
        else
            FillBaseCond = false;

        CircleFillSpd = TargetRadiusRate / TimeForFill;
    }

    public virtual void StartToFillArea()
    {
        // Does nothing when FillBaseCond is false, so a missing fill sprite is never dereferenced
        // here.
        if(FillBaseCond)
        {
            CanFillFlag = true;
            switch(SkillAreaType)
            {
                case TypeOfSkillArea.Rect:
                    RectFillSprite.gameObject.SetActive( true );
                    break;
                case TypeOfSkillArea.Circle:
                    CircleFillSprite.gameObject.SetActive( true );
                    break;
            }
        }  
    }

    protected virtual void RectAreaFill()
    {
        // Size grows by speed times frame time, so the last frame can overshoot the target width.
        RectFillSprite.size += RectFillSpd * Time.deltaTime;

        if (RectFillSprite.size.x >= RectTargetWidth)
        {
            CanFillFlag = false;
            DisappearSelf();

            if (OnFillCompleteEvent != null)
            {
                OnFillCompleteEvent();
                // Cleared after firing so handlers subscribed for one use are not called again
                // when this pooled effect is reused.
                OnFillCompleteEvent = null;
            }
        }
    }

    protected virtual void CircleAreaFill()
    {
        CircleAlphaTw = CircleFillSprite.DOFade( TargetFillAlpha , TimeForFill );

        CircleFillSprite.transform.localScale += Vector3.one * CircleFillSpd * Time.deltaTime;

        // Only the X scale is checked because all three axes grow by the same amount.
        if (CircleFillSprite.transform.localScale.x >= TargetRadiusRate)
        {
            CanFillFlag = false;
            DisappearSelf();
            if (OnFillCompleteEvent != null)
            {
                OnFillCompleteEvent();
                OnFillCompleteEvent = null;
            }

            if (CircleAlphaTw != null)
            {
                CircleAlphaTw.Kill();
                CircleAlphaTw = null;
            }
        }
    }
}
