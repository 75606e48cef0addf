/*
 * Talent whose levels set the player's AM max count from a per-level table, and which restores the
 * count through ReInitAMMaxNum when its effect is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Talent_AMMaxNum : TalentBoxNonEntityPAb
{
    [Tooltip("")]
    public List<int> LvEffectGroup = new List<int>();

    protected override void CanclePAbEffect()
    {
        base.CanclePAbEffect();
        MetalMindGameManager.GMInstance.PlayerAmManager.ReInitAMMaxNum();
    }

    public override void UpdateMyPAbToLvEffect(int LvIndex)
    {
        base.UpdateMyPAbToLvEffect(LvIndex);
        int tmpIndex = LvIndex - 1;
        // Levels beyond the table reuse its last entry: LvIndex 5 with 3 entries gives index 4,
        // clamped to 2.
        tmpIndex = tmpIndex < LvEffectGroup.Count ? tmpIndex : LvEffectGroup.Count - 1;
        MetalMindGameManager.GMInstance.PlayerAmManager.ChangeAMMaxNum(LvEffectGroup[tmpIndex]);
    }
}
