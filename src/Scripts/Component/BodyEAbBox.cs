/*
 * Shows the charge progress of one body part's active skill and tints its box by whether the skill
 * can be used. InitData must run first: it binds the box to a BodyEquipment and decides whether
 * the box tracks anything at all. After that, a caller feeds the current electricity into
 * UpdateElecChargeRate. That call fills the bar and restarts the ready tip on the first frame the
 * charge reaches the cost. Separately, Update re-checks the skill's release condition every 0.2 s
 * and recolours the box from CanReleaseSkill.
 */
using UnityEngine;
using UnityEngine.UI;

//身体器官技能充能CD显示框，里面显示已充能钟的红色进度
public class BodyEAbBox : BasicUI
{

    [HideInInspector]
    public BodyEquipment MyBE;
    /// <summary>
    /// Fill image whose fillAmount is the charge ratio; it is hidden once the charge reaches the
    /// cost.
    /// </summary>
    [Tooltip("")]
    public Image ElecChargeImage;
    /// <summary>
    /// Image that carries the active or inactive tint set by ToggleActiveState.
    /// </summary>
    [Tooltip("")]
    public Image BackImage;
    [HideInInspector]
    public bool IfHasAAb = false;
    /// <summary>
    /// Last charge ratio, where 1 or more means fully charged.
    /// </summary>
    private float m_elecRate = 0;
    [HideInInspector]
    public float AbElecCost = 1;

    [Tooltip("失活时的alpha 比例")]
    public Color32 InactiveColor;
    [Tooltip("可用时颜色")]
    public Color32 ActiveColor;

    [Tooltip("充能完毕提示")]
    public Animator CoolCompleteTip;     

    /// <summary>
    /// Resets the box for new equipment. A box without an active ability is tinted inactive and
    /// stays inert, because UpdateElecChargeRate and BreakCheckBEAbCondt both return at once when
    /// IfHasAAb is false.
    /// </summary>
    public void InitData(BodyEquipment be)
    {
        IfHasAAb = false;
        MyBE = be;
        if (MyBE.MyActiveAbility)
        {
            //放这里 才能显示CD完成之后的马上技能提示，CoolCompleteTip
            IfHasAAb = true;
            AbElecCost = MyBE.MyActiveAbility.SkillElecCostV;
            MyBE.MyActiveAbility.CheckAAbExeCondition();
        }
        else
        {
            IfHasAAb = false;
        }
        // Starts empty; the first UpdateElecChargeRate call sets the real fill.
        ElecChargeImage.fillAmount = 0;
        if (IfHasAAb)
        {
        }
        else
        {
            ToggleActiveState(false);
        }
    }

    //更新能量值比例
    public void UpdateElecChargeRate(float curElecV)
    {
        if (!IfHasAAb)
        {
            return;
        }
        AbElecCost = MyBE.MyActiveAbility.SkillElecCostV;
        m_elecRate = curElecV / AbElecCost;
        ElecChargeImage.fillAmount = m_elecRate;
        if (m_elecRate >= 1)
        {
            ElecChargeImage.enabled = false;

            ToggleActiveState(true);
            // m_LastFalse is true only when the previous call was below full charge, so this block
            // runs once per recharge and not on every frame while the box is full.
            if (m_LastFalse)//从false变ture的第一帧
            {
                MyBE.MyActiveAbility.CheckAAbExeCondition();
                if (!CoolCompleteTip.enabled)//动画还没播放
                {
                    CoolCompleteTip.enabled = true;
                    // Rebind resets the animator so that the ready tip plays from its start.
                    CoolCompleteTip.Rebind();
                }

                #region CheckTargetOnlyBossMimic

                // Even when fully charged, the final tint follows CanReleaseSkill, so a charged
                // skill whose other conditions fail still shows as inactive.
                if (MyBE.MyActiveAbility.CanReleaseSkill)
                {
                    ToggleActiveState(true);
                }
                else
                {
                    ToggleActiveState(false);
                }
                #endregion

            }
            m_LastFalse = false;
        }
        else
        {
            ElecChargeImage.enabled = true;
            ToggleActiveState(false);
            // Arms the first-full-frame block for the next time the charge reaches the cost.
            m_LastFalse = true;
        }
    }

    //切换可用/不可用状态
    public void ToggleActiveState(bool toggle)
    {
        Color32 targetCol = toggle ? ActiveColor : InactiveColor;
        BackImage.color = targetCol;
    }


    protected override void Update()
    {
        base.Update();
        BreakCheckBEAbCondt();
    }

    /// <summary>
    /// Time accumulated since the last condition check; it is reset to 0 each time
    /// BEAbCheckBreakTime (0.2 s) is exceeded.
    /// </summary>
    protected float BEAbCheckPassTime;
    protected float BEAbCheckBreakTime = 0.2f;

    protected bool m_LastFalse = true;
    /// <summary>
    /// Polls about five times a second rather than every frame. Because this recolours from
    /// CanReleaseSkill alone, it can change the tint set by UpdateElecChargeRate within 0.2 s.
    /// </summary>
    protected void BreakCheckBEAbCondt()
    {
        if (!IfHasAAb)
        {
            return;
        }
        BEAbCheckPassTime += Time.deltaTime;
        if (BEAbCheckPassTime > BEAbCheckBreakTime)
        {
            BEAbCheckPassTime = 0;

            MyBE.MyActiveAbility.CheckAAbExeCondition();

            #region CheckTargetOnlyBossMimic
            if (MyBE.MyActiveAbility.CanReleaseSkill)
            {
                ToggleActiveState(true);
            }
            else
            {
                ToggleActiveState(false);
            }
            #endregion
        }
    }

}
