/*
 * Draws an enemy's shield and structure on a pooled HUD bar, together with dot-layer markers and
 * buff/debuff icons. InitEnemyHPBar binds the enemy, registers the bar on it, and lays out two
 * adjacent segments sized by the enemy's maximum shield and structure. UpdateShieldBar and
 * UpdateStructBar then take 0..1 ratios, snapping the real bar and tweening an optional effect bar
 * behind it. In Update, a head-type bar follows the enemy's HPBarPos. Markers and icons come from
 * UIPool and are tracked in a list and two dictionaries, and OnDespawned returns the icons and
 * unbinds the enemy so the instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;

/// <summary>
/// 用于负责敌人头上的HUD的实时血量
/// </summary>
public class EnemyHPBar : BasicBattleInfoUI
{
    /// <summary>
    /// This is null while the bar sits in the pool, and Update skips following while it is null.
    /// </summary>
    [HideInInspector]
    //无论何种血条类型，都负责传递敌人护盾，结构等信息给UI底层
    public Enemy RelativeEnemy;

    #region 血条底层相关

    /// <summary>
    /// Only EnemyHeadHPBar has behaviour in Update; a BossFixedHPBar stays where it was placed.
    /// </summary>
    public enum TypeOfEnemyHPBar
    {
        EnemyHeadHPBar,
        BossFixedHPBar
    }
    [Header("基础相关")]
    [Tooltip("血条类型")]
    public TypeOfEnemyHPBar EnemyHPBarType;

    [Tooltip("装甲值条")]
    public Image ShieldBar;
    [Tooltip("结构值条")]
    public Image StructBar;
    [Tooltip("底层背景条")]
    public Image BottomBar;
    protected int MaxShieldV; //装甲上限
    protected int MaxStructV; //结构上限
    protected float ShieldVRate;//装甲比率占总体比率
    protected float StructVRate;//结构比率占总体比率
    protected float BarTotalLength;//装甲值+结构值总长度
    [Tooltip("装甲值下降表现条")]
    public Image ShieldEffectBar;
    [Tooltip("结构值下降表现条")]
    public Image StructEffectBar;
    /// <summary>
    /// 从对象池初始化
    /// </summary>
    public override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
    }
    /// <summary>
    /// InitAllBar runs while RelativeEnemy is still set, because it reads the enemy's values; the
    /// reference is cleared only afterwards. Each icon is despawned only if the pool still counts
    /// it as spawned. Both dictionaries are then emptied, so the next enemy starts with no icons.
    /// </summary>
    public override void OnDespawned()
    {
        base.OnDespawned();
        InitAllBar();
        RelativeEnemy = null;
        foreach (var i in m_SpawnedBuffIconDic.Keys)
        {
            if (UIPool.IsSpawned(m_SpawnedBuffIconDic[i]))
            {
                UIPool.Despawn(m_SpawnedBuffIconDic[i]);
            }
        }
        m_SpawnedBuffIconDic.Clear();
        foreach (var i in m_SpawnedDebuffIconDic.Keys)
        {
            if (UIPool.IsSpawned(m_SpawnedDebuffIconDic[i]))
            {
                UIPool.Despawn(m_SpawnedDebuffIconDic[i]);
            }
        }
        m_SpawnedDebuffIconDic.Clear();
    }
    protected override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// 将血条与敌人绑定，传递Enemy类型敌人引用
    /// </summary>
    /// <param name="e"></param>
    public virtual void InitEnemyHPBar(Enemy e)
    {
        RelativeEnemy = e;
        RelativeEnemy.MyHPBar = this;
        // Unlike the boss bar, this bar takes its segment widths from its own RectTransform width.
        BarTotalLength = transform.GetComponent<RectTransform>().sizeDelta.x;
        InitAllBar();
        // The pool is looked up only when unset. InitAllBar does not need it, but the dot tips and
        // icons spawned later do.
        if (UIPool == null)
        {
            UIPool = UIManager.UIMInstance.UIPool;
        }
    }

    /// <summary>
    /// 进行血量条初始化
    /// </summary>
    protected virtual void InitAllBar()
    {
        MaxShieldV = RelativeEnemy.MaxShieldValue;
        MaxStructV = RelativeEnemy.MaxStructValue;
        // The rates split the bar by maximum values. MaxShield 100 and MaxStruct 300 give 0.25 and
        // 0.75, so on a 200-wide bar the structure segment is 150 wide and the shield segment is
        // 50 wide, placed at x = 150.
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

            // Setting the colour opaque undoes a fade left by an earlier damage tween.
            StructEffectBar.color = new Color(1, 1, 1, 1);
        }
        if (ShieldEffectBar)
        {
            ShieldEffectBar.rectTransform.anchoredPosition = ShieldBar.rectTransform.anchoredPosition;
            ShieldEffectBar.rectTransform.sizeDelta = ShieldBar.rectTransform.sizeDelta;

            ShieldEffectBar.color = new Color(1, 1, 1, 1);
        }
        // Fills start at current/max; for example, 60 of 300 structure gives 0.2. The effect bars
        // copy these values, so nothing trails when the bar is bound.
        StructBar.fillAmount = (float)RelativeEnemy.StructValue / MaxStructV;
        ShieldBar.fillAmount = (float)RelativeEnemy.ShieldValue / MaxShieldV;
        if (StructEffectBar) StructEffectBar.fillAmount = StructBar.fillAmount;
        if (ShieldEffectBar) ShieldEffectBar.fillAmount = ShieldBar.fillAmount;
    }
    /// <summary>
    /// 让血条不可见
    /// </summary>
    public void SetHPBarInvisible()
    {
        // Zero scale hides the bar but keeps it active, so Update keeps tracking the enemy.
        transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// 恢复血条的可见状态
    /// </summary>
    public void SetHPBarVisible()
    {
        // The visible scale comes from BattleInfoShowMng's EnemyHPBarScale rather than 1.
        transform.localScale = Vector3.one * BattleInfoShowMng.BIMInstance.EnemyHPBarScale;
    }
    protected override void Update()
    {
        base.Update();
        switch (EnemyHPBarType)
        {
            case TypeOfEnemyHPBar.EnemyHeadHPBar://会追踪敌人头部的血条
                if (RelativeEnemy)
                {
                    // Head bars reposition themselves every frame at the enemy's HPBarPos through
                    // FollowAWorldPos.
                    FollowAWorldPos(RelativeEnemy.HPBarPos);
                }
                break;
        }
    }
    /// <summary>
    /// 负责处理装甲值的变动时如何对其进行表现
    /// </summary>
    /// <param name="targetRate"></param>
    public virtual void UpdateShieldBar(float targetRate)
    {
        // The real segment jumps to the new ratio, while the effect bar tweens to it over
        // HpBarFallEffectTime and fades to 0.4 alpha. Resetting the colour to opaque first
        // restarts the fade on each hit. BossStateBar overrides this method to forward to the boss
        // bar.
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
    /// 负责处理结构值的变动时如何对其进行表现
    /// </summary>
    /// <param name="targetRate"></param>
    public virtual void UpdateStructBar(float targetRate)
    {
        // Follows the same two-stage display as UpdateShieldBar, for the structure segment.
        StructBar.fillAmount = targetRate;
        if (StructEffectBar)
        {
            StructEffectBar.color = new Color(1, 1, 1, 1);
            StructEffectBar.DOFillAmount(targetRate, HpBarFallEffectTime);
            StructEffectBar.DOFade(0.4f, HpBarFallEffectTime);
        }
    }
    [Tooltip("血条下降表现时间")]
    public float HpBarFallEffectTime = 1.2f;
    #endregion

    #region Dot层数表面相关
    [Header("Dot层数提示")]
    [Tooltip("")]
    public GameObject DotLayerTipPre;
    [Tooltip("")]
    public Transform DotTipParent;
    /// <summary>
    /// Holds every dot marker currently spawned, so RemoveAllDotTip can return them to the pool.
    /// </summary>
    protected List<Transform> LitDotTipList = new List<Transform>();
    /// <summary>
    /// 织入层数提示
    /// </summary>
    /// <param name="dotTipNum"></param>
    public void UpdateDotLayerTips(int dotTipNum)
    {
        //出现层数变动时，全部清除后重新生成以避免无法判断提示点数位置
        RemoveAllDotTip();
        // Every change rebuilds the markers from scratch. Going from 3 layers to 2 despawns all 3
        // and spawns 2, and a count of 0 or less leaves none.
        for (int i = 0; i < dotTipNum; i++)
        {
            Transform dTip = UIPool.Spawn(DotLayerTipPre);
            dTip.transform.SetParent(DotTipParent);
            // Scale is reset after parenting, so the marker keeps unit scale under DotTipParent.
            dTip.localScale = Vector3.one;
            LitDotTipList.Add(dTip);
        }
    }
    /// <summary>
    /// 全部取消某种Dot层数提示
    /// </summary>
    public void RemoveAllDotTip()
    {
        for (int i = 0; i < LitDotTipList.Count; i++)
        {
            UIPool.Despawn(LitDotTipList[i]);
        }
        // The list is cleared after despawning, so the next rebuild starts empty.
        LitDotTipList.Clear();
    }
    #endregion

    #region BufflIcon默认实现，原型阶段较简洁，后续添加逻辑后增加内容
    [Header("BuffIcon相关")]
    [Tooltip("")]
    public RectTransform BuffIconPos;
    [Tooltip("")]
    public RectTransform DebuffPos;
    /// <summary>
    /// 通过此处添加Buff
    /// </summary>
    public void AddBuffIcono()
    {

    }
    /// <summary>
    /// 通过此处移除Buff
    /// </summary>
    public void RemoveBuffIcon()
    {

    }
    #endregion
    #region 检查Dynamic Icon 变化机制
    /// <summary>
    /// 按数值正负检查Buff/Debuff图标
    /// </summary>
    /// <param name="buffIconType"></param>
    /// <param name="function"></param>
    public void CheckBuffIcon(IconManager.IconForEnemy buffIconType, float function)
    {
        // At most one icon is kept per type and direction. A positive value ensures a buff icon
        // and drops any debuff icon of that type; zero drops both; a negative value ensures a
        // debuff icon and drops the buff icon. For example, Atk at 0.2 shows the up icon, a later
        // -0.1 swaps it for the down icon, and a later 0 clears Atk entirely. Repeating the same
        // sign does not spawn a second icon.
        switch (function)
        {
            case float p when p > 0:
                if (!m_SpawnedBuffIconDic.ContainsKey(buffIconType))
                {
                    m_SpawnedBuffIconDic.Add(buffIconType, GetBuffIcon(buffIconType, 1));
                }
                if (m_SpawnedDebuffIconDic.ContainsKey(buffIconType))
                {
                    if (UIPool.IsSpawned(m_SpawnedDebuffIconDic[buffIconType]))
                    {
                        UIPool.Despawn(m_SpawnedDebuffIconDic[buffIconType]);
                    }
                    m_SpawnedDebuffIconDic.Remove(buffIconType);
                }
                break;
            case float p when p == 0:
                if (m_SpawnedBuffIconDic.ContainsKey(buffIconType))
                {
                    if (UIPool.IsSpawned(m_SpawnedBuffIconDic[buffIconType]))
                    {
                        UIPool.Despawn(m_SpawnedBuffIconDic[buffIconType]);
                    }
                    m_SpawnedBuffIconDic.Remove(buffIconType);
                }
                if (m_SpawnedDebuffIconDic.ContainsKey(buffIconType))
                {
                    if (UIPool.IsSpawned(m_SpawnedDebuffIconDic[buffIconType]))
                    {
                        UIPool.Despawn(m_SpawnedDebuffIconDic[buffIconType]);
                    }
                    m_SpawnedDebuffIconDic.Remove(buffIconType);
                }
                break;
            case float p when p < 0:
                if (!m_SpawnedDebuffIconDic.ContainsKey(buffIconType))
                {
                    m_SpawnedDebuffIconDic.Add(buffIconType, GetBuffIcon(buffIconType, -1));
                }
                if (m_SpawnedBuffIconDic.ContainsKey(buffIconType))
                {
                    if (UIPool.IsSpawned(m_SpawnedBuffIconDic[buffIconType]))
                    {
                        UIPool.Despawn(m_SpawnedBuffIconDic[buffIconType]);
                    }
                    m_SpawnedBuffIconDic.Remove(buffIconType);
                }
                break;
        }
    }
    /// <summary>
    /// 获取图标资源
    /// </summary>
    /// <returns></returns>
    protected Transform GetBuffIcon(IconManager.IconForEnemy buffIconType, int detailType)
    {
        // Without a pool no icon can be spawned, so null is returned.
        if (UIPool == null)
        {
            return null;
        }
        Transform iconModel=null;
        switch (buffIconType)
        {
            // A detailType above zero picks the up prefab and parents it under BuffIconPos;
            // otherwise the down prefab goes under DebuffPos.
            case IconManager.IconForEnemy.Atk:
                iconModel = UIPool.Spawn(detailType > 0 ? IconManager.IconIns.AtkUp : IconManager.IconIns.AtkDown);
                break;
            case IconManager.IconForEnemy.DmgAvoid:
                iconModel = UIPool.Spawn(detailType > 0 ? IconManager.IconIns.AvoidUp : IconManager.IconIns.AvoidDown);
                break;
            case IconManager.IconForEnemy.Spd:
                iconModel = UIPool.Spawn(detailType > 0 ? IconManager.IconIns.SpdUp : IconManager.IconIns.SpdDown);
                break;
            case IconManager.IconForEnemy.AtkSpd:
                iconModel = UIPool.Spawn(detailType > 0 ? IconManager.IconIns.AtkSpdUp : IconManager.IconIns.AtkSpdDown);
                break;
            case IconManager.IconForEnemy.CritChance:
                iconModel = UIPool.Spawn(detailType > 0 ? IconManager.IconIns.CritChanceUp : IconManager.IconIns.CritChanceDown);
                break;
            // Unstop and Invincible each have one prefab used for both directions; only the parent
            // differs.
            case IconManager.IconForEnemy.Unstop:
                iconModel = UIPool.Spawn(IconManager.IconIns.UnStop);
                break;
            case IconManager.IconForEnemy.Invincible:
                iconModel = UIPool.Spawn(IconManager.IconIns.Invincible);
                break;
        }
        iconModel.SetParent(detailType > 0 ? BuffIconPos : DebuffPos);
        // Position and scale are reset, so pooled icons sit at the container origin at unit size.
        iconModel.localPosition = Vector3.zero;
        iconModel.localScale = Vector3.one;
        return iconModel;
    }
    //Buff,Debuff表现
    protected Dictionary<IconManager.IconForEnemy, Transform> m_SpawnedBuffIconDic = new Dictionary<IconManager.IconForEnemy, Transform>();
    /// <summary>
    /// Both dictionaries are keyed by icon type. CheckBuffIcon keeps their keys disjoint, so a type
    /// never shows a buff and a debuff icon at once.
    /// </summary>
    protected Dictionary<IconManager.IconForEnemy, Transform> m_SpawnedDebuffIconDic = new Dictionary<IconManager.IconForEnemy, Transform>();
    #endregion
}
