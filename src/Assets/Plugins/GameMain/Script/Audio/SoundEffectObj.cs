/*
 * Plays pooled sound effects, either once or on loop. On spawn, a Once effect turns looping off
 * and starts a coroutine that despawns it after 1.2 times the clip length. A Loop effect turns
 * looping on and has no automatic despawn, so something must call StopAndDespawnSFX, which cancels
 * any pending timer, fades the volume to 0 and then despawns. While following a target, Update
 * copies the target's position every frame. OnDespawned stops coroutines, notifies AudioManager
 * and restores the volume and pitch for the next spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;


/// <summary>
/// 音效类
/// </summary>
public class SoundEffectObj: BasicAudioObj
{
    public enum TypeOfPlay
    {
        Once,       //一次性
        Loop        //循环播放
    }
    [Tooltip("despawn类型")]
    public TypeOfPlay PlayType;

    /// <summary>
    /// Handle to the pending AutoDespawn coroutine; AssignPlayType treats null as "no timer
    /// running".
    /// </summary>
    protected Coroutine AutoDespawnCoro;
    protected bool IfFollowObj;
    protected GameObject FollowTargetObj;

    protected Coroutine FadeThenDespawnCoro;
    //渐隐导致音效减速的粒度
    [HideInInspector]
    public float SEVolumeRateBySystem = 1;

    [Tooltip("留给音效的渐隐时间")]
    public float FadeTimeBeforeDespawn = 0.3f;


    protected override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);

        switch (PlayType)
        {
            case TypeOfPlay.Once:
                MyAS.loop = false;
                // base.OnSpawned has already cached this clip's ClipLength, so the timer uses the
                // current clip.
                AutoDespawnCoro = StartCoroutine(AutoDespawn());
                break;
            case TypeOfPlay.Loop:
                MyAS.loop = true;
                // Any auto-despawn timer still held in the handle is stopped, so a looping effect
                // is not released on a timer.
                if (AutoDespawnCoro!=null)
                {
                    StopCoroutine(AutoDespawnCoro);
                }
                break;
        }
        
        
        //重置初始和结束时间
        if(IfRandomStartPoint)
            RandomResetPlayStartPoint();
        
    }

    protected override void OnDespawned()
    {
        // The fields are nulled after StopAllCoroutines so that later null checks treat both
        // coroutines as finished.
        StopAllCoroutines();
        AutoDespawnCoro = null;
        FadeThenDespawnCoro = null;
        IfFollowObj = false;
        
        AudioManager.OnSEDespawned(this);
      
        ClipLength = 0;
        
        // A rate of 1 puts the volume back to OriginSEVolume, undoing any fade to 0.
        UpdateVolumeByOriginRate(1);
        //不论从什么角度来讲，对象池管理的音效，spawn时的音高恢复默认值才是合理的
        UpdateSEPitch(OriginSEPitch);
    }

    protected override void Start()
    {
        
    }

    protected override void Update()
    {
        // Only the position is copied; if the target is destroyed, the Unity null check fails and
        // the effect stays where it last was.
        if (IfFollowObj)
        {
            //跟踪对象的位置同步
            if(FollowTargetObj)
                transform.position = FollowTargetObj.transform.position;
        }
    }
    
    /// <summary>
    /// 重新设置播放类型
    /// </summary>
    /// <param name="desType"></param>
    public void AssignPlayType(TypeOfPlay desType)
    {
        PlayType = desType;
        switch (PlayType)
        {
            case TypeOfPlay.Once:
                MyAS.loop = false;
                // The timer starts only when none is pending, so repeated calls do not stack
                // despawns; it waits the full 1.2 × ClipLength from now.
                if(AutoDespawnCoro==null)
                    AutoDespawnCoro = StartCoroutine(AutoDespawn());
                break;
            case TypeOfPlay.Loop:
                MyAS.loop = true;
                if (AutoDespawnCoro!=null)
                {
                    StopCoroutine(AutoDespawnCoro);
                    AutoDespawnCoro = null;
                }
                break;
        }
    }

    
    /// <summary>
    /// 直接设置音高
    /// </summary>
    /// <param name="newPitch"></param>
    public void UpdateSEPitch(float newPitch)
    {
        // Only an upper limit of 3 applies here: 4.5 becomes 3, while lower values pass through.
        if (newPitch > 3)
            newPitch = 3;

        MyAS.pitch = newPitch;
    }
    
    /// <summary>
    /// 自定义调整 - 音高
    /// </summary>
    protected virtual void AdjustPitchByTimeScale()
    {
        // This multiplies the current pitch, so repeated calls compound; for example, pitch 1 at
        // timeScale 0.5 called twice gives 0.25.
        MyAS.pitch *= Time.timeScale;
    }


    /// <summary>
    /// 靠近跟踪对象
    /// </summary>
    /// <param name="target"></param>
    public void StartToFollowTargetObj(GameObject target)
    {
        IfFollowObj = true;
        FollowTargetObj = target;
    }

    /// <summary>
    /// 一次性音效的自动归还
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator AutoDespawn()
    {
        //播放时长长度的1.2倍时间，音效就该从对象池里释放
        yield return new WaitForSeconds(ClipLength * 1.2f);
        // Example: a 2 s clip is released 2.4 s after spawn.
        DespawnTheSFX();
        AutoDespawnCoro = null;
    }

    /// <summary>
    /// 在混乱存储或移除音源无效对象时，gameObject因为自动消除，可能导致重复回收音源的情况
    /// 从而导致【InvalidOperationException: Unable to prepare AudioClip for playing.】的报错
    /// 本函数对此做了兼容——判断传入的对象是否已被 despawn，如果没有，回收它
    /// </summary>
    public void StopAndDespawnSFX()
    {
        // An object already returned to the pool is left alone, so a second call cannot despawn it
        // twice.
        if (!m_pool.IsSpawned(transform))
            return;
       
        if(FadeThenDespawnCoro!=null)
            StopCoroutine(FadeThenDespawnCoro);
        
        if (AutoDespawnCoro != null)
        {
            StopCoroutine(AutoDespawnCoro);
            AutoDespawnCoro = null;
        }
        
        // Pending coroutines are stopped first, so only this fade path can despawn the effect.
        FadeThenDespawnCoro = StartCoroutine(FadeThenDespawn());
    }

    protected IEnumerator FadeThenDespawn()
    {
        //停止音效前给渐弱处理
        MyAS.DOFade(0, FadeTimeBeforeDespawn);
        // Waits exactly the fade duration, so the despawn happens once the volume has reached 0.
        yield return new WaitForSeconds(FadeTimeBeforeDespawn);
            
        DespawnTheSFX();

        FadeThenDespawnCoro = null;
    }

    protected void DespawnTheSFX()
    {
        MyAS.Stop();

        if (m_pool.IsSpawned(transform))
        {
            m_pool.Despawn(transform);
        }

        // Despawn does not reparent, so the object is moved back under the pool's transform in
        // case it was parented elsewhere.
        transform.parent = m_pool.transform;
    }
}
