/*
 * Pulses a Text's alpha indefinitely by chaining two DOTween fades, toward Alpha02 and back toward
 * Alpha01, each lasting FadeTime seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 呼吸效果：文字透明度变化。
/// 如果要在带有布局组件的父物体下就需要：
/// 这个脚本的父物体下还有一个直接子物体，这个直接子物体才是你要搞呼吸的文本物体。
/// </summary>
public class BreathText : MonoBehaviour
{
    [Tooltip("")]
    public Text TheText;

    protected Tweener tw01;
    protected Tweener tw02;

    [Tooltip("")]
    public float Alpha01 = 0.85f;
    [Tooltip("")]
    public float Alpha02 = 0.3f;

    public float FadeTime = 0.8f;

    void Start()
    {
        Tween01();
    }

    void Update()
    {

    }

    protected void Tween01()
    {
        // The first fade starts from the text's current alpha, which may differ from Alpha01; each
        // completion starts the opposite fade.
        tw01 = TheText.DOFade(Alpha02, FadeTime)
            .OnComplete(delegate { Tween02(); });
    }

    protected void Tween02()
    {
        tw02 = TheText.DOFade(Alpha01, FadeTime)
             .OnComplete(delegate { Tween01(); });
    }
}
