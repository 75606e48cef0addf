/*
 * Plays a pooled pop-up for a currency gain or loss. StartLife sets the icon, colour and signed
 * amount, then starts a scale tween on the text and a rise of the whole object. Halfway through
 * the rise the text starts to fade. When the rise completes, the scale tween is paused and the
 * object is despawned back to UIPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 此脚本负责货币获取提示HUD的效果设置
/// </summary>
public class CurrencyInfoTip : BasicBattleInfoUI
{
    #region 基础逻辑执行
    /// <summary>
    /// 开始执行整个提示的流程
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void StartLife(CurrencyMng.TypeOfCurrency type, int value)
    {
        // The text's position and scale are reset because a pooled instance keeps whatever the
        // last scale tween left.
        MyText.rectTransform.localPosition = Vector3.zero;
        MyText.rectTransform.localScale = Vector3.one;
        // Assigning the colour also restores the alpha that the previous fade brought to zero.
        // Exactly one of the three icons is left active for a matched type.
        switch (type)
        {
            case CurrencyMng.TypeOfCurrency.SyntheticMetal:
                MyText.color = SyMetalColor;
                SynMetalSprite.gameObject.SetActive(true);
                SecDataSprite.gameObject.SetActive(false);
                HESprite.gameObject.SetActive(false);
                break;
            case CurrencyMng.TypeOfCurrency.SecrectData:
                MyText.color = SecDataColor;
                SynMetalSprite.gameObject.SetActive(false);
                SecDataSprite.gameObject.SetActive(true);
                HESprite.gameObject.SetActive(false);
                break;
            case CurrencyMng.TypeOfCurrency.HammondEmblem:
                MyText.color = HEColor;
                SynMetalSprite.gameObject.SetActive(false);
                SecDataSprite.gameObject.SetActive(false);
                HESprite.gameObject.SetActive(true);
                break;
        }
        // Positive values get a "+". Zero and negative values take the else branch, so 0 shows as
        // "-0" and -25 shows as "-25".
        if (value>0)
        {
            MyText.text = "+"+value.ToString();
        }
        else
        {
            MyText.text = "-" + Mathf.Abs(value).ToString();
        }

        SelfScale();
        SelfFloating();

        // The tweens have already started with the current times, so raising MoveTime and
        // ScaleTime to at least 0.8 seconds only takes effect the next time this pooled tip runs.
        if (MoveTime<0.8f)
        {
            MoveTime = 0.8f;
        }
        if (ScaleTime<0.8f)
        {
            ScaleTime = 0.8f;
        }
    }
    /// <summary>
    /// 缩放表现执行
    /// </summary>
    public void SelfScale()
    {
        ScaleTw=MyText.transform.DOScale(Vector3.one*TargetScaleTimes, ScaleTime);
    }
    /// <summary>
    /// 位移Y轴并在协程最后回收生命周期结束的文本
    /// </summary>
    public void SelfFloating()
    {
        StartCoroutine(DelayFade());
        // The rise is relative to the current local Y, so wherever the tip was placed is its
        // starting point. If ScaleTime is longer than MoveTime, the pause stops the scale tween
        // partway before recycling.
        FloatTw = transform.DOLocalMoveY(transform.localPosition.y + DisOnYAxis, MoveTime).OnComplete(()=> {
            ScaleTw.Pause();
            RecycleTheInfoText();
        });
    }
    /// <summary>
    /// 延迟淡出文本
    /// </summary>
    /// <returns></returns>
    IEnumerator DelayFade()
    {
        // Waiting half of MoveTime and fading over the other half makes the fade end together with
        // the rise. With MoveTime 1, the fade runs from 0.5 s to 1 s.
        yield return new WaitForSeconds(MoveTime * 0.5f);
        MyText.DOFade(0f, MoveTime * 0.5f);
    }
    /// <summary>
    /// 回收文本到对象池
    /// </summary>
    public void RecycleTheInfoText()
    {
        UIPool.Despawn(transform);
    }
    #endregion
    #region 基础组件

    [Tooltip("合成金属图标")]
    public Image SynMetalSprite;
    [Tooltip("机密数据图标")]
    public Image SecDataSprite;
    [Tooltip("哈蒙德徽章图标")]
    public Image HESprite;

    [Tooltip("")]
    public Text MyText;

    [Tooltip("合成金属文本颜色")]
    public Color SyMetalColor;
    [Tooltip("机密数据文本颜色")]
    public Color SecDataColor;
    [Tooltip("哈蒙德徽章文本颜色")]
    public Color HEColor;

    protected Tweener ScaleTw;//效果相关
    protected Tweener FloatTw;
    [Tooltip("目标缩放倍数")]
    public float TargetScaleTimes = 1.5f;
    [Tooltip("缩放时间")]
    public float ScaleTime = 0.8f;
    [Tooltip("在Y轴移动距离")]
    public float DisOnYAxis = 0.5f;
    [Tooltip("位移时间")]
    public float MoveTime = 1f;
    #endregion
}
