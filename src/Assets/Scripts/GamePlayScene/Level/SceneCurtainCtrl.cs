/*
 * Drives the full-screen UI overlays: a black curtain faded in and out for room transitions and
 * player death, a loading icon, letterbox movie borders, and the chained player-death sequence.
 * That sequence is a relay. StartPlayerDeathCurtainShow turns on the boom-line effect, and each
 * effect's OnAnimEndEvent, subscribed in Start, starts the next step. When the upload effect ends,
 * every overlay is hidden and the game manager returns the player to the start place. The instance
 * that last ran Awake is reachable through CurtainCtrlIns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Pixeye.Unity;


/// <summary>
/// 场景幕布控制器
/// </summary>
public class SceneCurtainCtrl : MonoBehaviour
{

    public enum TypeForUse 
    {
        /// <summary>
        /// 过房间门
        /// </summary>
        PassRoomDoor,
        /// <summary>
        /// 玩家死亡
        /// </summary>
        PlayerDeath
    }


    public static SceneCurtainCtrl CurtainCtrlIns;

    [Tooltip("底层基础幕布")]
    public Image BottomCurtain;
    [Tooltip("加载关卡的图标")]
    public GameObject GenerateIcon;
    [Tooltip("红光闪烁幕布")]
    public Image ScreenFx_RedFlash;
    [Tooltip("玩家死亡爆炸线特效")]
    public UIEffectObj UIEffect_PDeathBoomLine;
    [Tooltip("爆炸结束时花屏幕布")]
    public UIEffectObj UIEffect_PDeathFinalBoom;
    [Tooltip("玩家死亡屏幕标志")]
    public GameObject UIEffect_PDeathFlag;
    [Tooltip("玩家死亡屏幕文字")]
    public Text PDeathWord;
    [Tooltip("玩家死亡后 数据上传特效")]
    public UIEffectObj UIEffect_PlayerUpload;

    //时长等参数-------------------------------

    [Foldout("屏幕效果相关",true)]
    [Tooltip("电影边框组")]
    public GameObject MovieBorderGroup;
    [Tooltip("上边框")]
    public Image MovieBorder_Up;
    [Tooltip("下边框")]
    public Image MovieBorder_Down;
    /// <summary>
    /// The show tweens are kept so HideMovieBorder can kill them before sliding the borders back
    /// out.
    /// </summary>
    protected Tweener MovieUpBorderTw_Show, MovieDownBorderTw_Show, MovieUpBorderTw_Hide, MovieDownBorderTw_Hide;
    [Tooltip("玩家通过房门时的幕布变暗时间")]
    public float FadeTimeWhenPassDoor = 0.5f;

    [Foldout("玩家死亡相关",true)]
    [Tooltip("玩家死亡时幕布变暗时间")]
    public float FadeTimeWhenPlayerDie = 1.5f;
    [Tooltip("进入死亡最终爆炸的等待时间")]
    public float WaitTimeForEnterFinalBoom = 1.5f;
    [Tooltip("重回大厅前等待时间")]
    public float WaitTimeBeforeBackToHall = 2f;

    /// <summary>
    /// Fraction of a 1080-unit-high canvas that each border covers; with 0.12, each bar is 129.6
    /// units tall.
    /// </summary>
    [Tooltip("边框高度占比")]
    public float MovieBorderHeightRate = 0.12f;
    [Foldout("屏幕效果相关", false)]
    [Tooltip("边框移动时间")]
    public float MovieBorderMoveTime = 0.6f;

    void Awake()
    {
        CurtainCtrlIns = this;
    }

    void Start()
    {
        // The death sequence advances only through these handlers, so they have to be attached
        // before StartPlayerDeathCurtainShow runs.
        UIEffect_PDeathBoomLine.OnAnimEndEvent += OnPDeathBoomLineEnd;
        UIEffect_PDeathFinalBoom.OnAnimEndEvent += OnPDeathFinalBoomEnd;
        UIEffect_PlayerUpload.OnAnimEndEvent += OnUploadEffectEnd;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// 设置生成游戏场景icon与暗幕
    /// </summary>
    /// <param name="toggle"></param>
    public void ToggleGenerationStuff(bool toggle) 
    {
        // Colour is reset to opaque black on every call, so showing after an earlier fade starts
        // fully opaque.
        BottomCurtain.color = Color.black;
        BottomCurtain.gameObject.SetActive(toggle);
        GenerateIcon.SetActive(toggle);
    }

    /// <summary>
    /// 幕布淡入关闭
    /// </summary>
    /// <param name="useType"></param>
    public void CurtainFadeCover(TypeForUse useType) 
    {
        // Starting from alpha 0 makes the fade run from clear to black even if the curtain was
        // already visible.
        BottomCurtain.color = new Color(0, 0, 0, 0);
        BottomCurtain.gameObject.SetActive(true);
        // Fallback duration for a use type without a case below.
        float tTime = 0.5f;
        switch (useType)
        {
            case TypeForUse.PassRoomDoor:
                tTime = FadeTimeWhenPassDoor;
                break;
            case TypeForUse.PlayerDeath:
                tTime = FadeTimeWhenPlayerDie;
                break;
        }
        BottomCurtain.DOFade(1, tTime);
    }

    /// <summary>
    /// 幕布淡入打开，配合CurtainFadeCover食用
    /// </summary>
    public void CurtainFadeRemove(TypeForUse useType) 
    {
        float tTime = 0.5f;
        switch (useType)
        {
            case TypeForUse.PassRoomDoor:
                tTime = FadeTimeWhenPassDoor;
                break;
            case TypeForUse.PlayerDeath:
                tTime = FadeTimeWhenPlayerDie;
                break;
        }
        // Deactivation waits for the fade to complete, so the curtain stays visible while it
        // clears.
        BottomCurtain.DOFade(0, tTime).OnComplete(() => 
        {
            BottomCurtain.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 底层幕布变黑色戏份
    /// </summary>
    private void OpenBottomCurtainAsBlack() 
    {
        BottomCurtain.gameObject.SetActive(true);
        BottomCurtain.color = new Color(0, 0, 0, 1f);
    }

    //玩家死亡表现相关=======================
    /// <summary>
    /// 死亡发生后，表现出屏幕爆炸的效果
    /// 假定黑幕已经打开了
    /// 需要MMManager播放死亡的第一个粒子
    /// </summary>
    public IEnumerator StartPlayerDeathCurtainShow() 
    {
        // The red flash starts at 40% alpha and rises to full over 0.6 s; the borders start
        // sliding in 0.2 s later.
        ScreenFx_RedFlash.color = new Color(1, 1, 1, 0.4f);
        ScreenFx_RedFlash.gameObject.SetActive(true);
        ScreenFx_RedFlash.DOFade(1, 0.6f);
        yield return new WaitForSeconds(0.2f);
        ShowMovieBorder();
        // After this wait the boom-line effect is activated, and its animation end, through
        // OnPDeathBoomLineEnd, carries the sequence on.
        yield return new WaitForSeconds(WaitTimeForEnterFinalBoom);
        UIEffect_PDeathBoomLine.gameObject.SetActive(true);
        MetalMindGameManager.PlayerSc.StopDeathBoom01Effect();
    }

    protected void OnPDeathBoomLineEnd() 
    {
        UIEffect_PDeathBoomLine.gameObject.SetActive(false);
        StartCoroutine(PDeathFinalBoom());
    }

    protected IEnumerator PDeathFinalBoom() 
    {
        // The second boom spawns first, the environment curtain opens 0.2 s later, and the
        // final-boom overlay appears 0.1 s after that.
        MetalMindGameManager.PlayerSc.SpawnDeathBoom02();
        yield return new WaitForSeconds(0.2f);
        MetalMindGameManager.GMInstance.MainCamControl.OpenEnviCurtainAsPlayerDeath();
        yield return new WaitForSeconds(0.1f);
        UIEffect_PDeathFinalBoom.gameObject.SetActive(true);
    }

    protected void OnPDeathFinalBoomEnd() 
    {
        // Sets solid black under the death flag, word and upload effect; the end of the upload
        // effect moves the sequence on.
        OpenBottomCurtainAsBlack();
        MetalMindGameManager.GMInstance.MainCamControl.CloseEnviCurtain();
        UIEffect_PDeathFinalBoom.gameObject.SetActive(false);
        UIEffect_PDeathFlag.SetActive(true);
        PDeathWord.gameObject.SetActive(true);
        UIEffect_PlayerUpload.gameObject.SetActive(true);
    }

    protected void OnUploadEffectEnd() 
    {
        UIEffect_PlayerUpload.gameObject.SetActive(false);
        StartCoroutine(WaitThenBackToBornPlace());
    }

    protected IEnumerator WaitThenBackToBornPlace() 
    {
        yield return new WaitForSeconds(WaitTimeBeforeBackToHall);
        // Overlays are cleared before the return to the start place begins, and that return runs
        // as a coroutine on this object.
        TotalExitPlayerDeathEffect();
        StartCoroutine(MetalMindGameManager.GMInstance.BackToBornPlace());
    }

    /// <summary>
    /// 玩家死亡相关表现内容全部退场
    /// </summary>
    protected void TotalExitPlayerDeathEffect() 
    {
        // Turns off every death overlay, including the black curtain, then slides the movie
        // borders out.
        ScreenFx_RedFlash.gameObject.SetActive(false);
        UIEffect_PDeathBoomLine.gameObject.SetActive(false);
        BottomCurtain.gameObject.SetActive(false);
        UIEffect_PDeathFinalBoom.gameObject.SetActive(false);
        UIEffect_PDeathFlag.SetActive(false);
        PDeathWord.gameObject.SetActive(false);
        UIEffect_PlayerUpload.gameObject.SetActive(false);
        HideMovieBorder();
    }
    //界面电影黑边相关-----------------------
    public void ShowMovieBorder() 
    {
        MovieBorderGroup.SetActive(true);
        // Sizes and positions assume a 1920 by 1080 canvas. With rate 0.12 each bar is 129.6 tall.
        // The upper bar starts centred at 540 + 64.8 = 604.8, just above the top edge, and slides
        // down 129.6 to 475.2, ending inside the top edge. The lower bar mirrors this below.
        Vector2 tDeltaSize = new Vector2(1920, 1080 * MovieBorderHeightRate);
        MovieBorder_Up.rectTransform.sizeDelta = tDeltaSize;
        MovieBorder_Down.rectTransform.sizeDelta = tDeltaSize;
        float tDeltaY = 540 + 1080 * MovieBorderHeightRate / 2f;
        MovieBorder_Up.rectTransform.localPosition = new Vector3(0, tDeltaY, 0);
        MovieUpBorderTw_Show = MovieBorder_Up.rectTransform.DOLocalMoveY(tDeltaY - 1080 * MovieBorderHeightRate, MovieBorderMoveTime);
        tDeltaY = -540 - 1080 * MovieBorderHeightRate / 2f;
        MovieBorder_Down.rectTransform.localPosition = new Vector3(0, tDeltaY, 0);
        MovieDownBorderTw_Show = MovieBorder_Down.rectTransform.DOLocalMoveY(tDeltaY + 1080 * MovieBorderHeightRate, MovieBorderMoveTime);
    }
    public void HideMovieBorder() 
    {
        // Killing the show tweens keeps them from competing with the hide tweens if the borders
        // are still sliding in.
        if (MovieUpBorderTw_Show != null)
        {
            MovieUpBorderTw_Show.Kill();
        }
        if (MovieDownBorderTw_Show != null)
        {
            MovieDownBorderTw_Show.Kill();
        }
        // Uses the current Screen.height. On a 1080-pixel screen with rate 0.12, the upper bar
        // moves to 475.2 + 129.6 = 604.8 and the lower bar to -604.8. The group is turned off when
        // the lower tween completes.
        float tDeltaY = Screen.height / 2f - Screen.height * MovieBorderHeightRate / 2f;
        MovieUpBorderTw_Hide = MovieBorder_Up.rectTransform.DOLocalMoveY(tDeltaY + Screen.height * MovieBorderHeightRate, MovieBorderMoveTime);
        tDeltaY = -Screen.height / 2f + Screen.height * MovieBorderHeightRate / 2f;
        MovieDownBorderTw_Hide = MovieBorder_Down.rectTransform.DOLocalMoveY(tDeltaY - Screen.height * MovieBorderHeightRate, MovieBorderMoveTime).OnComplete(() => 
        {
            MovieBorderGroup.SetActive(false);
        });
    }
}
