/*
 * Two talents built on TalentBoxNonEntityPAb that act through the BuffPrefabBase singleton instead
 * of spawning anything. Each caches that singleton in InitPAbBoxData, so init must run before any
 * level update or cancel. The flame dot talent pushes per-level max stack count and duration into
 * the player's dot prefab and restores the defaults when cancelled. The spread talent currently
 * only applies the base level bookkeeping.
 */
using System.Collections.Generic;
using UnityEngine;

public class Talent_FlameDotUpgrade : TalentBoxNonEntityPAb
{
    [Header("升级玩家Dot基础数值天赋")]
    [Tooltip("各级Dot原始最大叠加层数(从Lv1开始)")]
    public List<int> DotOriMaxSupTimes;
    [Tooltip("各级Dot原始持续时间")]
    public List<float> DotOriDTime;

    private BuffPrefabBase buffbase;
    public override void InitPAbBoxData()
    {
        base.InitPAbBoxData();
        buffbase = BuffPrefabBase.Instance;
    }
    public override void UpdateMyPAbToLvEffect(int LvIndex)
    {
        base.UpdateMyPAbToLvEffect(LvIndex);
        // LvIndex is 1-based while the lists are 0-based. For example, LvIndex 3 needs both lists
        // to hold at least 3 entries and reads index 2. A level beyond either list leaves the dot
        // values unchanged.
        if (DotOriMaxSupTimes.Count >= LvIndex && DotOriDTime.Count >= LvIndex)
        {
            buffbase.UpdatePlayerDotPrefabProperty(DotOriMaxSupTimes[LvIndex - 1], DotOriDTime[LvIndex - 1]);
        }
    }

    protected override void CanclePAbEffect()
    {
        base.CanclePAbEffect();
        // Runs during uninstall, after the base clears the level, and puts the player's dot prefab
        // back to its initial properties.
        buffbase.InitPlayerDotProp();
    }
}

public class Talent_SpreadDotOnHop : TalentBoxNonEntityPAb
{
    [Header("为玩家的Dot开启每跳时扩散的效果")]
    [Tooltip("各级扩散几率")]
    public List<float> SpreadChanceList;

    private BuffPrefabBase buffbase;
    public override void InitPAbBoxData()
    {
        base.InitPAbBoxData();
        buffbase = BuffPrefabBase.Instance;
    }
    public override void UpdateMyPAbToLvEffect(int LvIndex)
    {
        base.UpdateMyPAbToLvEffect(LvIndex);
    }
}
