/*
 * On spawn, fades the sprite to full alpha over 0.2 s and starts a coroutine. After
 * FullAlphaLastTime it fades the sprite to zero over DisappearTime and then calls DisappearSelf.
 * With the defaults, the fade-out starts 5 s after spawn and ends 1.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 爆炸后的痕迹效果，先做一个保持原来透明度的效果，一定时间后逐渐透明消失。
/// </summary>
public class ExplosionTrace : EffectAnimObj
{
    [Header("爆炸痕迹相关")]
    [Tooltip("满透明度持续时间")]
    public float FullAlphaLastTime = 5;
    
    [Tooltip("消散过程时间")]
    public float DisappearTime = 1.5f;


    public override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
        MySprite.GetComponent<SpriteRenderer>().DOFade(1,0.2f);
        StartCoroutine(DelayToDisappear());
    }

    //延时触发消散动画过程
    protected IEnumerator DelayToDisappear()
    {
        yield return new WaitForSeconds(FullAlphaLastTime);
        MySprite.GetComponent<SpriteRenderer>().DOFade(0, DisappearTime).OnComplete(()=>
        {
            DisappearSelf();
        });
    }
}
