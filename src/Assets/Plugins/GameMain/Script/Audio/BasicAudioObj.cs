/*
 * Plays a pooled audio clip and shapes its sound through optional filters. Each time the pool
 * spawns the object, OnSpawned caches the pool, the clip and the clip length, resets the volume,
 * disables every filter present and clears the filter state. After that, callers can move the
 * start point as a fraction of the clip length and scale the volume relative to OriginSEVolume.
 * They can also ramp the low-pass or high-pass cutoff in and out with linear DOTween tweens, and
 * each direction pauses the opposite tween so the two don't both drive cutoffFrequency. Reverb is
 * switched on with parameters copied from the shared AudioManager instance and switched off again.
 */
using UnityEngine;
using PathologicalGames;
using Pixeye.Unity;
using DG.Tweening;

/// <summary>
/// SpawnPool中的基本音效类
/// </summary>
public class BasicAudioObj: MonoBehaviour
{
    [Tooltip("AudioSource")]
    public AudioSource MyAS;

    /// <summary>
    /// Pool that spawned this object, stored in OnSpawned; subclasses use it to check IsSpawned and
    /// to despawn themselves.
    /// </summary>
    protected SpawnPool m_pool;
    protected AudioClip MyClip;
    /// <summary>
    /// Clip length in seconds, cached at spawn; ResetPlayStartPoint multiplies it by a rate, so the
    /// start-point methods need OnSpawned to have run first.
    /// </summary>
    protected float ClipLength;

    /// <summary>
    /// Volume last set through UpdateVolumeByOriginRate, that is OriginSEVolume times the given
    /// rate.
    /// </summary>
    protected float CurVolume;
    
    [Tooltip("是否随机播放起点")]
    public bool IfRandomStartPoint;

    [Tooltip("低频通过 filter")]
    public AudioLowPassFilter LFFilter;
    [Tooltip("默认的低频通过值")]
    public float LFPassDefAmount;

    /// <summary>
    /// Enter and exit tweens are kept so that starting one direction can pause a still-running
    /// tween of the other direction.
    /// </summary>
    protected Tweener EnterLFTw;
    protected Tweener ExitLFTw;


    [Tooltip("高频通过 Filter")]
    public AudioHighPassFilter HFFilter;
    [Tooltip("默认的高频通过值")]
    public float HFPassDefAmount;

    protected Tweener EnterHFTw;
    protected Tweener ExitHFTw;

    public enum StateOfFrequencyPass
    {
        Null,
        LowPass,
        HighPass,
    }
    /// <summary>
    /// Set to LowPass or HighPass as soon as an enter tween starts, and back to Null only in an
    /// exit tween's completion callback.
    /// </summary>
    public StateOfFrequencyPass FrequencyPassState;

    [Tooltip("混响 Filter")]
    public AudioReverbFilter ReverbFilter;

    [Tooltip("默认自定义的一些混响的参数")]
    public AudioManager.DefaultCustomReverbData DefaultReverData;

    [Foldout("音频效果组件Group", false)]
    [Tooltip("合唱 Filter")]
    public AudioChorusFilter ChorusFilter;

    [Tooltip("原始音效音量")]
    public float OriginSEVolume = 1;
    [Tooltip("原始音效音高")]
    public float OriginSEPitch = 1;

    [Foldout("音频效果组件Group", true)]
    [Tooltip("完成频率通过的时间")]
    public float DefEnterFrePassTime = 2.5f;
    [Tooltip("退出频率通过的时间")]
    public float DefExitFrePassTime = 2.5f;



    #region spawnpool所接管的生命周期函数
    protected virtual void OnSpawned(SpawnPool pool)
    {
        m_pool = pool;
        // MyAS.clip must already be assigned, because its length is read two lines below.
        MyClip = MyAS.clip;
        MyAS.volume = OriginSEVolume;
        ClipLength = MyClip.length;
        // Filters are disabled on every spawn so that a reused object does not keep the filtering
        // of its previous use.
        InitAudioComponent();

        FrequencyPassState = StateOfFrequencyPass.Null;
    }

    protected virtual void OnDespawned()
    {
    }
    #endregion


    /// <summary>
    /// 一些相关的音频组件的初始化
    /// </summary>
    protected virtual void InitAudioComponent()
    {
        // Each filter is optional; the Unity object check skips any that is not assigned.
        if(LFFilter)
            LFFilter.enabled = false;
        if(HFFilter)
            HFFilter.enabled = false;
        if (ReverbFilter)
            ReverbFilter.enabled = false;
        if (ChorusFilter)
            ChorusFilter.enabled = false;
    }

    

    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
        
    }

    /// <summary>
    /// 搭配spawn pool使用，设置current time
    /// </summary>
    /// <param name="clipRate"></param>
    public void ResetPlayStartPoint(float clipRate)
    {
        //考虑到0 和 1 都不能生效，因此归零
        if (clipRate >= 1)
            clipRate = 0.99f;
        // Example of the clamping: with a 10 s clip, a rate of 1.5 becomes 0.99 and starts at 9.9
        // s, and a rate of -0.2 becomes 0.01 and starts at 0.1 s.
        if (clipRate <= 0)
            clipRate = 0.01f;
        
        float Target = ClipLength * clipRate;
        MyAS.time = Target;
    }

    /// <summary>
    /// 是否随机音效播放的起点 - 需要在 ResetPlayStartPoint 之后调用才有效果
    /// </summary>
    public void RandomResetPlayStartPoint()
    {
        // The float Range includes both ends, so 0 or 1 can be drawn; ResetPlayStartPoint then
        // pulls these to 0.01 or 0.99.
        float randomRate = Random.Range(0f, 1f);
        ResetPlayStartPoint(randomRate);
    }
    
    
    /// <summary>
    /// 以百分比的方式重设音量
    /// </summary>
    /// <param name="volRate"></param>
    public void UpdateVolumeByOriginRate(float volRate)
    {
        // Example: with OriginSEVolume 0.8 and volRate 0.5, the source plays at 0.4.
        MyAS.volume = OriginSEVolume * volRate;
        CurVolume = OriginSEVolume * volRate;
    }

    #region Filter相关
    /// <summary>
    /// 设置低频通过
    /// </summary>
    /// <param name="limitF"></param>
    /// <param name="time"></param>
    public void SetLowFrequencyFilter(float limitF, float time)
    {
        //没有AKFilter组件
        if (!LFFilter)
            return;

        //修正时间至合理值
        if (time > 5)
            time = 5;
        // Duration is held in [0.2, 5] seconds, so 8 becomes 5 and 0.05 becomes 0.2; the high-pass
        // version caps it at 4.
        if (time < 0.2f)
            time = 0.2f;
        
        //打开Filter开关
        LFFilter.enabled = true;
        // The state changes now, before the tween has reached limitF.
        FrequencyPassState = StateOfFrequencyPass.LowPass;

        //停止正在运行的退出计时器的动画
        if (ExitLFTw != null)
            ExitLFTw.Pause();
        
        //记录 tweening 动画信息
        EnterLFTw = DOTween.To(() => LFFilter.cutoffFrequency,
                x => LFFilter.cutoffFrequency = x,
                limitF,
                time)
            .SetEase(Ease.Linear);
    }
    
    /// <summary>
    /// 设置高频通过
    /// </summary>
    /// <param name="limitF"></param>
    /// <param name="time"></param>
    public void SetHighFrequencyFilter(float limitF, float time)
    {
        //没有AKFilter组件
        if (!HFFilter)
            return;

        //修正时间至合理值
        if (time > 4)
            time = 4;
        // Duration is held in [0.2, 4] seconds, for example 6 becomes 4.
        if (time < 0.2f)
            time = 0.2f;
        
        //打开Filter开关
        HFFilter.enabled = true;
        // As with low-pass, the state is set when the ramp begins, not when it ends.
        FrequencyPassState = StateOfFrequencyPass.HighPass;

        //停止正在运行的退出计时器的动画
        if (ExitHFTw != null)
            ExitHFTw.Pause();
        
        //记录 tweening 动画信息
        EnterHFTw = DOTween.To(() => HFFilter.cutoffFrequency,
                x => HFFilter.cutoffFrequency = x,
                limitF,
                time)
            .SetEase(Ease.Linear);
    }

    /// <summary>
    /// 取消滤波
    /// </summary>
    /// <param name="time">过滤器归零的时间</param>
    public void CloseLowFrequencyFilter(float time)
    {
        //没有AKFilter组件
        if (!LFFilter)
            return;
        
        //停止正在运行的Enter过滤器的动画
        if(EnterLFTw!=null)
            EnterLFTw.Pause();
        
        //开始一个过滤器退出的动画，Enter动画是给定一个低频值，Exit动画是加大到8000
        ExitLFTw = DOTween.To(() => LFFilter.cutoffFrequency,
                x => LFFilter.cutoffFrequency = x,
                //之前有一个问题：一开始默认以为过滤器关闭的值是100
                //但是实际上8000相关闭的频率，甚至电脑麦过去播，还可以听到底波……
                8000,
                time)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // The filter is switched off only after the cutoff has reached 8000, so the sound
                // opens up gradually instead of jumping.
                LFFilter.enabled = false;
                FrequencyPassState = StateOfFrequencyPass.Null;
            });
    }
    
    /// <summary>
    /// 取消滤波
    /// </summary>
    /// <param name="time">过滤器归零的时间</param>
    public void CloseHighFrequencyFilter(float time)
    {
        //没有AKFilter组件
        if (!HFFilter)
            return;
        
        //停止正在运行的Enter过滤器的动画
        if(EnterHFTw!=null)
            EnterHFTw.Pause();
        
        //开始一个过滤器退出的动画，Enter动画是给定一个低频值
        //低切高频的滤波器应当从目标值直接退回0
        ExitHFTw = DOTween.To(() => HFFilter.cutoffFrequency,
                x => HFFilter.cutoffFrequency = x,
                0,
                time)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // The cutoff has just reached 0, so the filter passes the whole range before it is
                // disabled.
                HFFilter.enabled = false;
                FrequencyPassState = StateOfFrequencyPass.Null;
            });
    }
    
    /// <summary>
    /// 用默认的时间和频率值来打开LF过滤器
    /// </summary>
    public void EnterLFPassDefaultly()
    {
        // The default 2.5 s lies inside the [0.2, 5] clamp, so it is used unchanged.
        SetLowFrequencyFilter(LFPassDefAmount, DefEnterFrePassTime);
    }

    /// <summary>
    /// 用默认的退出时间结束LF过滤器
    /// </summary>
    public void ExitLFPassDefaultly()
    {
        // The close methods apply no clamping, so DefExitFrePassTime goes to the tween exactly as
        // set.
        CloseLowFrequencyFilter(DefExitFrePassTime);
    }
    #endregion

    #region 混响区相关
    /// <summary>
    /// 实际情况的修改Tag的混响默认值
    /// </summary>
    public void SetReverbFilterAsDefault()
    {
        // Without a reverb filter, DefaultReverData is not refreshed from AudioManager either.
        if (!ReverbFilter)
            return;
        
        //获取默认值：AudioManager.Ins中的值
        DefaultReverData = AudioManager.AudioMngIns.DefaultReverData;
      
        //这个音效组件有混响组件
        ReverbFilter.enabled = true;
          
        //每个Tag设置默认混响值
        ReverbFilter.reverbPreset = AudioReverbPreset.User;
        // Because the preset is set to User just above, these custom values are written onto the
        // filter rather than a built-in preset's values.
        ReverbFilter.dryLevel = DefaultReverData.DryLv;
        ReverbFilter.room = DefaultReverData.Room;
        ReverbFilter.roomHF = DefaultReverData.RoomHF;
        ReverbFilter.roomLF = DefaultReverData.RoomLF;
        ReverbFilter.reverbLevel = DefaultReverData.ReverbLv;
    }

    /// <summary>
    /// 出了区域关闭混响
    /// </summary>
    public void CloseReverbFilter()
    {
        if (!ReverbFilter)
            return;
        
        // Only the enabled flag changes; the copied parameters stay on the filter until
        // SetReverbFilterAsDefault runs again.
        ReverbFilter.enabled = false;
    }
    #endregion
}
