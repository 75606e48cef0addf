/*
 * Each frame, stretches the sprite's width to the distance to the end point set by GetWireData and
 * turns the effect toward that point. Without an end point, size and direction keep their last
 * values. Despawning resets the width to zero.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 控制电线缩放的效果
/// </summary>
public class WireScaleEffect : EffectAnimObj
{
    protected Transform TargetPos;
    protected float Dis;
    protected Vector3 EffectToward;

    public override void OnDespawned()
    {
        base.OnDespawned();
        MySprite.size = new Vector2(0, MySprite.size.y);
    }

    public void GetWireData(Transform endP)
    {
        TargetPos = endP;
    }

    protected override void Update()
    {
        base.Update();
        //对象为空则默认值不改变
        if (TargetPos)
        {
            Dis = Vector3.Distance(transform.position, TargetPos.position);
            // Only the width follows the distance; the height keeps its current value. A 3-unit
            // gap gives a width of 3.
            MySprite.size = new Vector2(Dis, MySprite.size.y);
            // If both positions coincide, normalizing the zero vector yields a zero direction.
            EffectToward = (TargetPos.position- transform.position).normalized;
            SetEffectToward(EffectToward);
        }
        
    }
}
