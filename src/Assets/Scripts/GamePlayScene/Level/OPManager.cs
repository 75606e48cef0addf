/*
 * Plays the opening cutscene. After a one-second pause behind an opaque white curtain, the first
 * slogan types out, then the first scene picture appears as the curtain fades away and the slogan
 * fades. ReadyToEnterScene02 covers the scene again, hides the first picture and types the second
 * slogan, which reveals the second picture the same way. Coroutines and DOTween completion
 * callbacks chain the steps, so each step starts only after the previous one finishes or waits out
 * its delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 开场设置脚本，包括演出等等
/// </summary>
public class OPManager : MonoBehaviour
{
    // 标语1文本
    private string Slogan01 = "The closer intelligent machines get to humans, the more fearful humans become.";
    // 标语2文本
    private string Slogan02 = "An organization called 'AWC' think intelligent machines \ndon't deserve independent consciousness.";

    [Header("Option")]
    [Tooltip("标语弹出动画持续时间")]
    public float SloganTwTime = 1.5f;
    [Tooltip("标语等待时间")]
    public float SloganWaitingTime = 1.0f;
    /// <summary>
    /// Seconds between the start of the curtain fade and the start of the slogan fade in
    /// DelayShowSceneSprite.
    /// </summary>
    [Tooltip("场景提前预备的时间差")]
    public float DeltaTime = 0.15f;
    [Tooltip("1、2转场时间")]
    public float SwitchSceneTime = 1.2f;

    [Tooltip("标语Text")]
    public Text SloganText;
    [Tooltip("幕布")]
    public SpriteRenderer CurtainSprite;

    [Tooltip("")]
    public Animator SceneAnim;
    public GameObject Scene01Sprite;
    public GameObject Scene02Sprite;

    private Tweener m_SloganTw01;
    private Tweener m_SloganTw02;

    void Start()
    {
        StartCoroutine(DelayOpening());
        
    }

    void Update()
    {
        
    }

    private IEnumerator DelayOpening() 
    {
        InitComponents();
        yield return new WaitForSeconds(1.0f);
        SetSlogan(1);
    }

    private void InitComponents()
    {
        CurtainSprite.gameObject.SetActive(true);
        // Full alpha hides the scene before the first slogan, and the later fades to 0 start from
        // this value.
        CurtainSprite.color = new Color(1, 1, 1, 1);
        SloganText.text = string.Empty;
        Scene01Sprite.SetActive(false);
        Scene02Sprite.SetActive(false);
    }

    /// <summary>
    /// 设置标语部分文本
    /// </summary>
    /// <param name="index"></param>
    private void SetSlogan(int index) 
    {
        SloganText.text = string.Empty;
        // Restores the text alpha, which DelayShowSceneSprite faded to 0 after the previous
        // slogan.
        SloganText.DOFade(1, 0.3f);
        switch (index) 
        {
            case 1:
                // DOText reveals the string over SloganTwTime, and the picture step starts only
                // when it completes. An index other than 1 or 2 just leaves the text cleared.
                SloganText.DOText(Slogan01, SloganTwTime).SetEase(Ease.Linear).OnComplete(() => 
                {
                    StartCoroutine(DelayShowSceneSprite(1));
                });
                break;
            case 2:
                SloganText.DOText(Slogan02, SloganTwTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    StartCoroutine(DelayShowSceneSprite(2));
                });
                break;
        }
    }

    /// <summary>
    /// 延时展示场景贴图表现
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayShowSceneSprite(int index) 
    {
        // Waits a fifth of SloganWaitingTime (0.2 s with the default 1.0) before showing the
        // picture, while the curtain fade then runs for the full SloganWaitingTime.
        yield return new WaitForSeconds(SloganWaitingTime * 0.2f);
        switch (index)
        {
            case 1:
                Scene01Sprite.SetActive(true);
                break;
            case 2:
                Scene02Sprite.SetActive(true);
                break;
        }
        CurtainSprite.DOFade(0, SloganWaitingTime);
        yield return new WaitForSeconds(DeltaTime);
        SloganText.DOFade(0, 0.5f);
    }

    /// <summary>
    /// 提示马上进入场景二
    /// 动画事件调用
    /// </summary>
    public void ReadyToEnterScene02() 
    {
        StartCoroutine(DelayToEnterScene02());
    }
    
    private IEnumerator DelayToEnterScene02() 
    {
        // The first picture is hidden only once the curtain is fully opaque, so the swap happens
        // out of sight. The second slogan starts 0.8 s in, while the default 1.2 s fade is still
        // running.
        CurtainSprite.DOFade(1, SwitchSceneTime).OnComplete(() =>
        {
            Scene01Sprite.SetActive(false);
        });
        yield return new WaitForSeconds(0.8f);
        SetSlogan(2);
    }
}
