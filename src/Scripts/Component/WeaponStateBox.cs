/*
 * Drives a weapon's heat bar. The bar can sit in front or fade to the back, and above 70% heat it
 * shows a blinking bar with a marker icon at the fill edge. AssginHeatBarProcessWithAnim punches
 * the marker and two delayed copies. While the main punch runs, HeatIconShaking blocks
 * AssignHeatBarProcess, and Update derives the fill from the marker's moving position.
 * EnterOverHeat starts a countdown coroutine on OverHeatTimer. That image only becomes visible
 * when the entry animation calls OverHeatAnimComplete, and ResetBox stops the countdown. The
 * DOTween tweens are stored in fields so that each new call can pause, resume or kill the previous
 * one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


//武器热量显示框
public class WeaponStateBox : BasicUI
{
    [Tooltip("")]
    public Image HeatBarImage;
    [Tooltip("")]
    public Image BackImage;

    /// <summary>
    /// Marker icon placed at the fill edge; its punch also drives the fill while HeatIconShaking is
    /// set.
    /// </summary>
    [Tooltip("")]
    public RectTransform HeatIconAnchor;
    /// <summary>
    /// Trailing copies of the marker whose punches last 0.2 s and 0.3 s longer than the main one.
    /// </summary>
    [Tooltip("")]
    public RectTransform HeatIconAnchorDely1;
    [Tooltip("")]
    public RectTransform HeatIconAnchorDely2;

    protected Vector3 HeatIconDeltaPos;
    /// <summary>
    /// Punch distance as a fraction of the bar width; for example, 0.03 of a 200-wide bar is a
    /// 6-unit punch.
    /// </summary>
    protected float HeatIconShakeDisRate = 0.03f;
    protected float HeatIconShakeTime = 0.2f;
    protected int HeatIconShakeNum = 6;

    protected Tweener HeatIconShakeTw;
    protected Tweener HeatIconShakeTw_Dely1;
    protected Tweener HeatIconShakeTw_Dely2;
    protected Vector3 HeatIconShakePos;
    /// <summary>
    /// True from the start of the main punch until its OnComplete fires; while set,
    /// AssignHeatBarProcess does nothing.
    /// </summary>
    protected bool HeatIconShaking = false;

    [Tooltip("")]
    public Color DefColor;
    [Tooltip("")]
    public Color OverHeatColor;


    /// <summary>
    /// These overheat shake values are read only by the Kill call in EnterOverHeat.
    /// </summary>
    protected Tweener OHShakeTw;
    protected Vector3 OHShakeVec = new Vector3(4, 1, 0);
    protected float OHShakeDis = 50;
    protected float OHShakeTime = 0.4f;
    protected int OHShakeNum = 14;

    [Header("过热时长提示")]
    [Tooltip("")]
    public Image OverHeatTimer;

    [Tooltip("")]
    public float TargetAlpha = 0.45f;
    [Tooltip("")]
    public float AnimTime = 0.3f;
    [Tooltip("")]
    public Vector3 InBackScaleChange = 0.76f * Vector3.one;


    public GameObject EnterOHAnim;

    private Tweener TwFade_HB;
    private Tweener TwFade_BI;
    private Tweener TwScale;
    /// <summary>
    /// Looping blink tween used above 70% heat; it is null whenever no blink exists.
    /// </summary>
    private Tweener m_twOnOverHeatHalf;
    /// <summary>
    /// Whether the box is in front. The near-overheat blink and marker appear only while this is
    /// true.
    /// </summary>
    protected bool m_ShowUp;
    /// <summary>
    /// Handle of the countdown coroutine. BoxRecover shows OverHeatTimer only while this is
    /// non-null.
    /// </summary>
    protected Coroutine m_CoroHeatCount;
    /// <summary>
    /// Snaps without tweens to front (0: full alpha, scale 1, sibling 1) or back (1: alpha 114 of
    /// 255, reduced scale, sibling 0). Any other index changes only the bar reset that follows.
    /// </summary>
    public void SetOriginState(int stateIndex)
    {
        switch (stateIndex)
        {
            case 0:
                HeatBarImage.color = new Color32(255, 255, 255, 255);
                BackImage.color = new Color32(255, 255, 255, 255);
                transform.localScale = Vector3.one;
                transform.SetSiblingIndex(1);
                m_ShowUp = true;
                break;
            case 1:
                HeatBarImage.color = new Color32(255, 255, 255, 114);
                BackImage.color = new Color32(255, 255, 255, 114);
                transform.localScale = InBackScaleChange;
                transform.SetSiblingIndex(0);
                m_ShowUp = false;
                break;
            default:
                break;
        }
        // Clears the bar. In state 1 m_ShowUp is false, so no blink starts; the marker objects are
        // hidden right after.
        AssignHeatBarProcess(0);
        HeatIconAnchor.gameObject.SetActive(false);
        HeatIconAnchorDely1.gameObject.SetActive(false);
        HeatIconAnchorDely2.gameObject.SetActive(false);
    }

    //淡隐到后层
    public void BoxFade()
    {
        if (TwScale!=null)
        {
            TwScale.Pause();
        }
        if (m_twOnOverHeatHalf!=null)
        {
            m_twOnOverHeatHalf.Pause();
        }
        TwFade_HB = HeatBarImage.DOFade(TargetAlpha, AnimTime);
        TwFade_BI = BackImage.DOFade(TargetAlpha, AnimTime);
        TwScale = transform.DOScale(InBackScaleChange, AnimTime);
        HeatIconAnchor.gameObject.SetActive(false);
        HeatIconAnchorDely1.gameObject.SetActive(false);
        HeatIconAnchorDely2.gameObject.SetActive(false);
        m_ShowUp = false;
        OverHeatTimer.enabled = false;
        EnterOHAnim.SetActive(false);
    }

    //从背景淡出到前层
    public void BoxRecover()
    {
        if (TwFade_HB!=null)
        {
            TwFade_HB.Kill();
        }
        if (TwFade_BI!=null)
        {
            TwFade_BI.Kill();
        }
        if (TwScale!=null)
        {
            TwScale.Pause();
        }
        if (m_twOnOverHeatHalf!=null)
        {
            m_twOnOverHeatHalf.Play();
        }
        TwFade_HB = HeatBarImage.DOFade(1, 0.1f);
        TwFade_BI = BackImage.DOFade(1, 0.1f);
        TwScale = transform.DOScale(Vector3.one, AnimTime);
        m_ShowUp = true;
        if (m_CoroHeatCount != null)
        {
            OverHeatTimer.enabled = true;
        }
    }


    //赋值热控制条 不更新动画
    public void AssignHeatBarProcess(float rate)
    {
        if (HeatIconShaking == true)
        {
            return;
        }
        HeatBarImage.fillAmount = rate;

        HeatBarImage.color = Color32.Lerp(DefColor, OverHeatColor, rate);

        if (rate >= 0.7f && m_ShowUp)
        {
            FadeNearOverHeat();
            HeatIconAnchor.gameObject.SetActive(true);
            HeatIconAnchorDely1.gameObject.SetActive(false);
            HeatIconAnchorDely2.gameObject.SetActive(false);
            // Puts the marker at the fill edge relative to the bar centre. With a 200-wide bar at
            // rate 0.8, that is 200*0.8 - 100 = 60.
            HeatIconAnchor.transform.localPosition = new Vector3(HeatBarImage.GetComponent<RectTransform>().rect.width * rate - HeatBarImage.rectTransform.sizeDelta.x * 0.5f, 0, 0);
        }
        else
        {
            KillFadeNearOverHeat();
            HeatIconAnchor.gameObject.SetActive(false);
            HeatIconAnchorDely1.gameObject.SetActive(false);
            HeatIconAnchorDely2.gameObject.SetActive(false);
        }


    }

    //赋值热控制条 有动画
    public void AssginHeatBarProcessWithAnim(float rate)
    {
        if (HeatIconShakeTw != null)
        {
            HeatIconShakeTw.Kill();
        }
        if (HeatIconShakeTw_Dely1 != null)
        {
            HeatIconShakeTw_Dely1.Kill();
        }
        if (HeatIconShakeTw_Dely2 != null)
        {
            HeatIconShakeTw_Dely2.Kill();
        }
        HeatBarImage.fillAmount = rate;

        HeatBarImage.color = Color32.Lerp(DefColor, OverHeatColor, rate);

        if (rate >= 0.7f && m_ShowUp)
        {
            FadeNearOverHeat();
            HeatIconAnchor.gameObject.SetActive(true);
            HeatIconAnchorDely1.gameObject.SetActive(true);
            HeatIconAnchorDely2.gameObject.SetActive(true);
        }
        else
        {
            KillFadeNearOverHeat();
            HeatIconAnchor.gameObject.SetActive(false);
            HeatIconAnchorDely1.gameObject.SetActive(false);
            HeatIconAnchorDely2.gameObject.SetActive(false);
        }
        HeatIconAnchor.transform.localPosition = Vector3.zero;
        HeatIconAnchorDely1.transform.localPosition = Vector3.zero;
        HeatIconAnchorDely2.transform.localPosition = Vector3.zero;

        //锚点初始位置偏差
        HeatIconDeltaPos = new Vector3(-HeatBarImage.rectTransform.sizeDelta.x / 2 + HeatBarImage.rectTransform.sizeDelta.x * rate, 0, 0);
        HeatIconAnchor.transform.localPosition += HeatIconDeltaPos;
        HeatIconAnchorDely1.transform.localPosition += HeatIconDeltaPos;
        HeatIconAnchorDely2.transform.localPosition += HeatIconDeltaPos;

        //执行动画
        HeatIconShaking = true;
        HeatIconShakePos = new Vector3(HeatBarImage.rectTransform.sizeDelta.x * HeatIconShakeDisRate, 0, 0);
        // DOPunchPosition shakes around the current position and returns to it. Only this tween's
        // completion clears HeatIconShaking; the two delayed tweens run on afterwards.
        HeatIconShakeTw = HeatIconAnchor.transform.DOPunchPosition(HeatIconShakePos, HeatIconShakeTime, HeatIconShakeNum);
        HeatIconShakeTw.OnComplete(() => { HeatIconShaking = false; });
        HeatIconShakeTw_Dely1 = HeatIconAnchorDely1.transform.DOPunchPosition(HeatIconShakePos, HeatIconShakeTime + 0.2f, HeatIconShakeNum);
        HeatIconShakeTw_Dely2 = HeatIconAnchorDely2.transform.DOPunchPosition(HeatIconShakePos, HeatIconShakeTime + 0.3f, HeatIconShakeNum);


    }

    //同步热栏与锚点
    protected void SyncHeatBarFillWithHeatIcon()
    {
        float tarFillVal = HeatBarImage.rectTransform.sizeDelta.x - Mathf.Abs(HeatBarImage.transform.localPosition.x + HeatBarImage.rectTransform.sizeDelta.x / 2 - HeatIconAnchor.transform.localPosition.x);
        HeatBarImage.fillAmount = tarFillVal / HeatBarImage.rectTransform.sizeDelta.x;
    }
    //显示过热状态
    public void EnterOverHeat(float overHeatTime)
    {
        KillFadeNearOverHeat();

        if (OHShakeTw != null)
        {
            OHShakeTw.Kill();
        }
        HeatIconShaking = false;
        HeatBarImage.fillAmount = 1f;
        HeatIconAnchor.gameObject.SetActive(false);
        HeatIconAnchorDely1.gameObject.SetActive(false);
        HeatIconAnchorDely2.gameObject.SetActive(false);
        OverHeatTimer.enabled = false;
        // Overwrites the previous handle without stopping that coroutine; only ResetBox stops one.
        m_CoroHeatCount = StartCoroutine(UpdateOverHeat(overHeatTime));
        EnterOHAnim.SetActive(true);
    }

    //从过热状态恢复
    public void RecoverFromOH(float animTime)
    {
        HeatBarImage.DOFillAmount(0, animTime);
    }
    //在靠近过热状态时的闪烁动画
    private void FadeNearOverHeat()
    {
        if (m_twOnOverHeatHalf == null)
        {
            // The loop count of -1 with Yoyo fades to alpha 0.3 and back indefinitely. The null
            // check keeps repeated calls above 70% from stacking loops.
            m_twOnOverHeatHalf = HeatBarImage.DOFade(0.3f, 0.2f).SetLoops(-1, LoopType.Yoyo);
        }

    }
    //从闪烁动画恢复
    private void KillFadeNearOverHeat()
    {
        if (m_twOnOverHeatHalf != null)
        {
            m_twOnOverHeatHalf.Kill();
            // Nulled so that the next crossing of 70% creates a fresh loop.
            m_twOnOverHeatHalf = null;
        }

    }
    /// <summary>
    /// Yields before each update, so the first fill is set a frame after the start. For example,
    /// with overHeatTime 2, after 0.5 s the fill is 1 - 0.25 = 0.75.
    /// </summary>
    protected IEnumerator UpdateOverHeat(float overHeatTime)
    {
        float passedTime = 0;
        while (passedTime < overHeatTime)
        {
            yield return null;
            OverHeatTimer.fillAmount = 1 - (passedTime / overHeatTime);
            passedTime += Time.deltaTime;
        }
        OverHeatTimer.enabled = false;
    }

    //通过update 把热条与热锚同步起来
    protected override void Update()
    {
        base.Update();
        if (HeatIconShakeTw != null)
        {
            if (HeatIconShaking == true)
            {
                SyncHeatBarFillWithHeatIcon();
            }
        }
    }

    //anim动画调用
    public void OverHeatAnimComplete()
    {
        EnterOHAnim.SetActive(false);
        OverHeatTimer.enabled = true;
    }

    /// <summary>
    /// Returns the overheat display to idle, hiding the entry animation and timer and stopping any
    /// countdown.
    /// </summary>
    public void ResetBox()
    {
        EnterOHAnim.SetActive(false);
        OverHeatTimer.enabled = false;
        if (m_CoroHeatCount != null)
        {
            StopCoroutine(m_CoroHeatCount);
            m_CoroHeatCount = null;
        }
        
    }
}
