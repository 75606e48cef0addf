/*
 * Heal pickup: interacting heals the player by a share of the player's max values, spawns a heal
 * effect at the player's centre, hides the outline, clears the cooldown flag and returns the
 * object to the game manager's InteractObjPool.
 */
using UnityEngine;
using DG.Tweening;

public class RepairPackage : InteractiveObj
{
    [Header("修复包")]
    [Tooltip("修复类型")]
    public BasicAvatar.TypeOfDmgOrHeal PackageHealType;
    [Tooltip("总生命值治疗百分比")]
    public float TotalHealRate;
    [Tooltip("结构值治疗百分比")]
    public float StructHealRate;
    [Tooltip("装甲值治疗百分比")]
    public float ShieldHealRate;
    protected int actualHealValue;
    [Tooltip("治疗特效")]
    public GameObject HealEffectPre;
    [Tooltip("")]
    public SpriteRenderer EffectSprite;

    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
        // Normal heals a share of max shield plus max structure: max shield 100, max structure 200
        // and TotalHealRate 0.25 give RoundToInt(300 * 0.25) = 75. Any other type keeps the
        // previous actualHealValue.
        switch (PackageHealType)
        {
            case BasicAvatar.TypeOfDmgOrHeal.Normal:
                actualHealValue = Mathf.RoundToInt((RelativePlayer.MaxShieldValue + RelativePlayer.MaxStructValue) * TotalHealRate);
                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyShield:
                actualHealValue = Mathf.RoundToInt(RelativePlayer.MaxShieldValue * ShieldHealRate);
                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:
                actualHealValue = Mathf.RoundToInt(RelativePlayer.MaxStructValue * StructHealRate);
                break;
            default:
                break;
        }
        RelativePlayer.BeHealed(this.gameObject, PackageHealType, actualHealValue);
        RelativePlayer.SpawnEffectAtSpecificPos(HealEffectPre, RelativePlayer.VEffectTrans_Center.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
        ToggleOutLine(false);
        StopCoroutine(EnterCD());
        // The cooldown flag is cleared directly before the object goes back to the pool.
        IsInCD = false;
        MetalMindGameManager.GMInstance.InteractObjPool.Despawn(transform);
    }

    /// <summary>
    /// orderinlayer is not used; the effect sprite is always placed one sorting order above
    /// BaseSprite.
    /// </summary>
    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        if (EffectSprite)
        {
            EffectSprite.sortingOrder = BaseSprite.sortingOrder + 1;
        }
    }
}
