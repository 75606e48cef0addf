/*
 * Shows one boss's shield and structure as two adjacent segments of a single bar, plus a hit-down
 * bar. ActiveSelf binds the boss, shows the object, and lays out and fills every bar from the
 * boss's current values. The Update methods then take fill ratios in 0..1 and move the bars. Each
 * value bar can have an effect bar behind it that trails the real bar with a tween and fades, so
 * the lost portion lingers briefly. InactiveSelf only hides the object, and the boss reference
 * stays in place until the next ActiveSelf.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// BossIndieHPBar类型UI脚本，充当BossInfoUI控制底层的UI具体表现
/// </summary>
public class BossIndieHPBar : BasicBattleInfoUI
{
    [HideInInspector]
    public BasicBoss RelativeBoss;
    #region 具体逻辑实现接口
    /// <summary>
    /// 取得相关Boss敌人敌人资料
    /// </summary>
    /// <param name="boss"></param>
    public void ActiveSelf(BasicBoss boss)
    {
        // The boss must be set before InitAllBarValue, because that method reads its maximum and
        // current values.
        RelativeBoss = boss;
        gameObject.SetActive(true);
        InitAllBarValue();
    }
    /// <summary>
    /// BossHPBar不受制于敌人，敌人死亡仅吐出相关事件，相关UI自行关闭
    /// </summary>
    public void InactiveSelf()
    {
        gameObject.SetActive(false);
    }
    #endregion
    #region 底层信息的呈现逻辑
    [Header("基础相关")]
    [Tooltip("HP血条根节点")]
    public RectTransform HPBarParent;
    [Tooltip("装甲值条")]
    public Image ShieldBar;
    [Tooltip("结构值条")]
    public Image StructBar;
    //需重写底层UI初始化
    protected int MaxShieldV; //装甲上限
    protected int MaxStructV; //结构上限
    protected float ShieldVRate;//装甲比率占总体比率
    protected float StructVRate;//结构比率占总体比率
    protected float BarTotalLength;//装甲值+结构值总长度
    [Tooltip("装甲值下降表现条")]
    public Image ShieldEffectBar;
    [Tooltip("结构值下降表现条")]
    public Image StructEffectBar;
    [Tooltip("血条下降表现时间")]
    public float HpBarFallEffectTime=1.2f;
    [Tooltip("Boss击倒值条")]
    public Image BossHitDownBar;
    /// <summary>
    /// 进行血量条初始化,Boss表现
    /// </summary>
    protected virtual void InitAllBarValue()
    {
        // Segment widths come from the width of HPBarParent at the moment the boss is activated.
        BarTotalLength = HPBarParent.sizeDelta.x;
        MaxShieldV = RelativeBoss.MaxShieldValue;
        MaxStructV = RelativeBoss.MaxStructValue;
        // Each segment's width is proportional to its maximum. With MaxShield 300, MaxStruct 700
        // and a 500-wide parent, the structure segment is 350 wide and the shield segment is 150
        // wide, starting at x = 350 right after it.
        ShieldVRate = (float)MaxShieldV / (MaxShieldV + MaxStructV);
        StructVRate = (float)MaxStructV / (MaxShieldV + MaxStructV);
        //设置结构值条
        StructBar.rectTransform.sizeDelta = new Vector2(BarTotalLength * StructVRate, StructBar.rectTransform.sizeDelta.y);
        //设置装甲值条
        ShieldBar.rectTransform.sizeDelta = new Vector2(BarTotalLength * ShieldVRate, ShieldBar.rectTransform.sizeDelta.y);
        //一层一层套叠
        ShieldBar.rectTransform.anchoredPosition = new Vector3(BarTotalLength * StructVRate, 0, 0);
        if (StructEffectBar)
        {
            StructEffectBar.rectTransform.anchoredPosition = StructBar.rectTransform.anchoredPosition;
            StructEffectBar.rectTransform.sizeDelta = StructBar.rectTransform.sizeDelta;

            // Making the effect bars opaque and full clears any fade or partial fill left by a
            // previous boss, before their fill is copied from the main bars below.
            StructEffectBar.color = new Color(1, 1, 1, 1);
            StructEffectBar.fillAmount = 1f;
        }
        if (ShieldEffectBar)
        {
            ShieldEffectBar.rectTransform.anchoredPosition = ShieldBar.rectTransform.anchoredPosition;
            ShieldEffectBar.rectTransform.sizeDelta = ShieldBar.rectTransform.sizeDelta;
            
            ShieldEffectBar.color = new Color(1, 1, 1, 1);
            ShieldEffectBar.fillAmount = 1f;
        }

        // Fills are the current/max ratios, so a boss at 350 of 700 structure shows the structure
        // segment half full. The effect bars are then matched, so no trailing animation plays on
        // activation.
        StructBar.fillAmount = (float)RelativeBoss.StructValue / MaxStructV;
        ShieldBar.fillAmount = (float)RelativeBoss.ShieldValue/ MaxShieldV;
        if (StructEffectBar) StructEffectBar.fillAmount = StructBar.fillAmount;
        if (ShieldEffectBar) ShieldEffectBar.fillAmount = ShieldBar.fillAmount;
        // The hit-down bar is set directly here, while later changes go through the 0.65-second
        // tween in UpdateHiDownBar.
        BossHitDownBar.fillAmount = RelativeBoss.CurHitDownV / RelativeBoss.HitDownMaxValue;
    }
    /// <summary>
    /// 负责处理装甲值的变动时，如何对其进行表现
    /// </summary>
    /// <param name="targetRate"></param>
    public void UpdateShieldBar(float targetRate)
    {
        // The real bar jumps straight to the new ratio. The effect bar behind it tweens over
        // HpBarFallEffectTime and fades to 0.4 alpha, so the lost portion shows as a fading strip.
        // Setting it opaque first restarts the fade on every hit.
        ShieldBar.fillAmount = targetRate;
        if (ShieldEffectBar)
        {
            ShieldEffectBar.color = new Color(1, 1, 1, 1);
            ShieldEffectBar.DOFillAmount(targetRate, HpBarFallEffectTime);
            //添加一个渐变表现以辅助血量损失表现
            ShieldEffectBar.DOFade(0.4f, HpBarFallEffectTime);
        }
            
    }
    /// <summary>
    /// 负责处理结构值的变动时，如何对其进行表现
    /// </summary>
    /// <param name="targetRate"></param>
    public void UpdateStructBar(float targetRate)
    {
        // Follows the same two-stage pattern as UpdateShieldBar, for the structure segment.
        StructBar.fillAmount = targetRate;
        if (StructEffectBar)
        {
            StructEffectBar.color = new Color(1, 1, 1, 1);
            StructEffectBar.DOFillAmount(targetRate, HpBarFallEffectTime);
            StructEffectBar.DOFade(0.4f, HpBarFallEffectTime);
        }
    }
    /// <summary>
    /// 负责处理击倒条时
    /// </summary>
    /// <param name="targetRate"></param>
    public void UpdateHiDownBar(float targetRate)
    {
        // Only this tween moves the hit-down bar; it has no separate effect bar.
        BossHitDownBar.DOFillAmount(targetRate,0.65f);
    }
    #endregion
}
