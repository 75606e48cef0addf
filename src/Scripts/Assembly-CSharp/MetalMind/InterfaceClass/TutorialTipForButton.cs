/*
 * Blinks a tutorial hint image toward TwinkleAlpha with an endless yoyo-looping DOTween fade,
 * which is paused on despawn while the hint is moved back to the UI pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 带闪烁效果的，用于各按钮提示教程的
/// </summary>
public class TutorialTipForButton : BasicUI
{
    [Header("按钮UI 教程提示")]
    [Tooltip("")]
    public Image MainImage;

    Tweener tw;
    [Tooltip("")]
    public float TwinkleTime = 0.65f;

    [Tooltip("")]
    public float TwinkleAlpha = 0.3f;

    public override void OnDespawned()
    {
        base.OnDespawned();

        tw.Pause();

        // Reparenting under UIPool at the local origin takes the hint out of its former button's
        // hierarchy.
        transform.SetParent(UIPool.transform);
        transform.localPosition = Vector3.zero;
    }

    protected override void Start()
    {
        base.Start();

        tw = MainImage.DOFade(TwinkleAlpha, TwinkleTime)
            .SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
    }

}
