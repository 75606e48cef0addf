/*
 * Layers are kept only when exactly one weapon is held. A count of 1 passes through, while 0 or 2
 * become 0 layers, which hides the icon and zeroes the buffs.
 */
using UnityEngine;

/// <summary>
/// 玩家手持武器多一把加成，影响范围为只拿一件物品
/// </summary>
public class LTWPropByWeaponNum : LTWPropByCountLayers
{
    public LTWPropByWeaponNum() { }

    protected override void CalculateEffectVByStage(int targetCountNum)
    {
        if (targetCountNum == 1)
        {
            base.CalculateEffectVByStage(targetCountNum);
        }
        else
        {
            base.CalculateEffectVByStage(0);
        }
    }
}
