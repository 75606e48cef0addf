/*
 * Plays background music as a pooled audio object and counts time per loop so a track switch can
 * wait for the loop to finish. Each frame adds Time.deltaTime to a counter measured against the
 * clip length minus 0.05 s. When the counter wraps and AddFlagToWaitLoopEnd has been called, the
 * music stops at once and AudioManager is asked for the next track. Both stop modes end in
 * ActualDespawnMusic, which notifies AudioManager, fades out over 0.15 s, pauses the source and
 * returns the object to the pool if it is still spawned.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;


/// <summary>
/// 背景音乐类
/// </summary>
public class MusicObj : BasicAudioObj
{
    [HideInInspector]
    public float BGMVolumeRateBySystem;

    protected float MyFadeTime;

    //真正的音乐时长：最后一部分总有空白，因此循环时间需要减去一部分
    //鉴于播放音频的Update几乎是0.03秒运行一次，自定义的时长是0.05
    protected float CorrectedLoopTime;
    protected float PassedTimeInOneLoop;
    protected float RemainTimeInOneLoop;
    
    #region Events

    /// <summary>
    /// 下次循环结束时间
    /// </summary>
    public delegate void OnLoopEndHandle();
    public event OnLoopEndHandle OnLoopEndEvent;
    
    #endregion

    protected bool WaitForLoopEndFlag;
    

    public enum TypeOfMusicStop
    {
        //立刻停止
        Immediately,
        //渐弱逐渐停止
        FadeGradually
    }

    protected override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
        
        // Example: a 120 s clip gives a loop time of 119.95 s.
        CorrectedLoopTime = ClipLength - 0.05f;
        MyFadeTime = AudioManager.AudioMngIns.BGMFadeTime;

        PassedTimeInOneLoop = 0;
        RemainTimeInOneLoop = CorrectedLoopTime;
    }

    /// <summary>
    /// 添加flag，以便未来进行音乐的切换
    /// </summary>
    public void AddFlagToWaitLoopEnd()
    {
        WaitForLoopEndFlag = true;
    }

    protected override void Update()
    {
        base.Update();
        // The count uses scaled frame time, not MyAS.time, so it stops while Time.timeScale is 0.
        PassedTimeInOneLoop += Time.deltaTime;
        RemainTimeInOneLoop = CorrectedLoopTime - PassedTimeInOneLoop;
        
        // Any overshoot past the loop time is dropped, because the counter restarts from exactly
        // 0.
        if (PassedTimeInOneLoop >= CorrectedLoopTime)
        {
            PassedTimeInOneLoop = 0;
            RemainTimeInOneLoop = CorrectedLoopTime;
            // Without the flag, the counter only restarts and the track keeps playing.
            if (WaitForLoopEndFlag)
            {
                OnEveryLoopEnd();
            }
        }
            
    }

    public void OnEveryLoopEnd()
    {
        // The flag is cleared first, so exactly one switch happens for each AddFlagToWaitLoopEnd
        // call.
        WaitForLoopEndFlag = false;
        StopMusic(TypeOfMusicStop.Immediately);
        AudioManager.AudioMngIns.PlayNextBGM();
    }

    /// <summary>
    /// 关闭音乐
    /// </summary>
    /// <param name="stopType">2种不同的关闭方式</param>
    public void StopMusic(TypeOfMusicStop stopType)
    {
        switch (stopType)
        {
            //立刻停止就是直接停止并释放
            case TypeOfMusicStop.Immediately:
                ActualDespawnMusic();
                break;
            
            //逐渐淡出 - 淡出至目标音量后进行despawn
            case TypeOfMusicStop.FadeGradually:
                // The volume fades to 0 over the BGMFadeTime read at spawn, and only then does the
                // despawn start.
                MyAS.DOFade(0, MyFadeTime).OnComplete(() =>
                {
                    ActualDespawnMusic();
                });
                break;
            
        }
    }

    protected void ActualDespawnMusic()
    {
        //释放当前播放的背景音乐
        AudioManager.AudioMngIns.OnCurBGMEnd(this);
        
        //实现真正的拿回
        //添加一个0.15秒的延时，否则音频很可能无法归零，并会突兀切歌
        MyAS.DOFade(0, 0.15f).OnComplete(() =>
        {
            MyAS.Pause();
            // The check skips Despawn when the object is already back in the pool.
            if (m_pool.IsSpawned(transform))
            {
                m_pool.Despawn(transform);
            }
        });
    }
}
