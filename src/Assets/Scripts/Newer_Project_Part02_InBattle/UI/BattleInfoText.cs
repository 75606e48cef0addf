/*
 * A floating battle number or message. StartLife places the text, sets its colour and content by
 * info type, and starts a scale tween and a float tween. When the float finishes, the scale tween
 * is paused and the object goes back to the pool. A coroutine fades the text over the second half
 * of the move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BattleInfoText : BasicBattleInfoUI
{
    [Tooltip("")]
    public Text MyText;

    public Color NormalDmgColor;

    public Color CriticDmgColor;

    public Color NormalHealColor;

    protected BattleInfoShowMng m_Mng;

    protected Vector3 OriLocPos;

    protected Tweener ScaleTw;

    protected Tweener FloatTw;

    [Tooltip("目标缩放倍数")]
    public float TargetScaleTimes = 1.5f;

    [Tooltip("缩放时间")]
    public float ScaleTime = 0.8f;

    [Tooltip("在Y轴移动距离")]
    public float DisOnYAxis = 50f;

    [Tooltip("位移时间")]
    public float MoveTime = 1f;

    public BattleInfoText() : base() { }

    //在喷时初始化
    public void StartLife(Vector3 locPos, BattleInfoShowMng.TypeOfDmgInfo infoType, int value)
    {
        OriLocPos = locPos;
        transform.localPosition = locPos;


        // The child text's position and scale are reset because a pooled instance keeps the last
        // tween's values.
        MyText.rectTransform.localPosition = Vector3.zero;
        MyText.rectTransform.localScale = Vector3.one;
        // NormalDmgColor is replaced by ChangeTextColor for every listed type.
        MyText.color = NormalDmgColor;
        ChangeTextColor(infoType);
        MyText.text = value.ToString();

        switch (infoType)
        {
            case BattleInfoShowMng.TypeOfDmgInfo.CriticDamage:
                MyText.text = value.ToString();
                SelfScale(true);
                break;
            case BattleInfoShowMng.TypeOfDmgInfo.NormalHeal:
                MyText.color = ColorDef.ColorIns.Heal;
                // Heals get a plus prefix, for example 25 becomes "+25".
                MyText.text = "+" + value.ToString();
                SelfScale(false);
                break;
            case BattleInfoShowMng.TypeOfDmgInfo.NormalDamage:
                MyText.text = value.ToString();
                SelfScale(false);
                break;
            case BattleInfoShowMng.TypeOfDmgInfo.String:
                // The String type is not accepted here; the string overload handles it.
                throw new System.Exception("using wrong type");
        }

        SelfFloating();

        //最低时间限制
        if (MoveTime < 0.8f)
        {
            MoveTime = 0.8f;
        }
        if (ScaleTime < 0.8f)
        {
            ScaleTime = 0.8f;
        }
    }

    public void StartLife(Vector3 locPos, BattleInfoShowMng.TypeOfDmgInfo inforType, string str, bool setScale)
    { 
        OriLocPos = locPos;
        transform.localPosition = locPos;

        MyText.rectTransform.localPosition = Vector3.zero;
        MyText.rectTransform.localScale = Vector3.one;
        MyText.color = NormalDmgColor;
        ChangeTextColor(inforType);
        MyText.text = str;
        SelfScale(false);

        SelfFloating();

        //最低时间限制
        if (MoveTime < 0.8f)
        {
            MoveTime = 0.8f;
        }
        if (ScaleTime < 0.8f)
        {
            ScaleTime = 0.8f;
        }
    }

    public void ChangeTextColor(BattleInfoShowMng.TypeOfDmgInfo infoType)
    {
        switch (infoType)
        {
            case BattleInfoShowMng.TypeOfDmgInfo.NormalDamage:
                MyText.color = ColorDef.ColorIns.NormalDmg;
                break;
            case BattleInfoShowMng.TypeOfDmgInfo.NormalHeal:
                MyText.color = ColorDef.ColorIns.Heal;
                break;
            case BattleInfoShowMng.TypeOfDmgInfo.CriticDamage:
                MyText.color = ColorDef.ColorIns.CritDmg;
                break;
            case BattleInfoShowMng.TypeOfDmgInfo.String:
                MyText.color = ColorDef.ColorIns.NormalDmg;
                break;
            default:
                break;
        }
    }

    public void SelfScale(bool critType)
    {
        if (critType)
        {
            // A critical hit scales to TargetScaleTimes times 1.5 (2.25 by default) over 0.2 s,
            // then back to 1 over 0.2 s, regardless of ScaleTime.
            ScaleTw = MyText.transform.DOScale(Vector3.one * TargetScaleTimes * 1.5f, 0.2f)
                                                .OnComplete(()=> {
                                                    ScaleTw = MyText.transform.DOScale(Vector3.one, 0.2f);

                                                });
            
        }
        else
        {
            // A normal hit grows to TargetScaleTimes over ScaleTime and stays at that size.
            ScaleTw = MyText.transform.DOScale(Vector3.one * TargetScaleTimes, ScaleTime);
        }
    }

    public void SelfFloating()
    {
        StartCoroutine(DelayFade());

        // DOLocalMoveY targets local Y equal to DisOnYAxis, and since the text was reset to zero,
        // that is a rise of 50 by default.
        FloatTw = MyText.transform.DOLocalMoveY(DisOnYAxis, MoveTime).OnComplete(() => {
            // After a critical hit, ScaleTw may already point at the shrink-back tween, so that
            // tween is the one paused.
            ScaleTw.Pause();
            RecycleTheInfoText();
        } );
    }

    private IEnumerator DelayFade()
    {
        // With MoveTime 1, the text waits 0.5 s and then fades over 0.5 s, ending with the move.
        yield return new WaitForSeconds(MoveTime * 0.5f);

        MyText.DOFade(0f, MoveTime * 0.5f);
    }

    public void RecycleTheInfoText()
    {
        UIPool.Despawn(transform);
    }
}
