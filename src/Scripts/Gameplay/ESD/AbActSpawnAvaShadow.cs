/*
 * Spawns colored afterimages of the player, either once or repeatedly at intervals until a timer
 * runs out. Two coroutines share IsInTime: Timer switches it on and off, and KeepSpawnShadow
 * spawns while it is true. A failure or suspend stops both coroutines and clears the flag.
 */
using System.Collections;
using UnityEngine;

public class AbActSpawnAvaShadow : BasicAbAction
{
    public enum TypeOfSpawn
    {
        Once,
        OneByOneUntilTimeUp
    }
    public TypeOfSpawn SpawnType;

    [Tooltip("残影颜色")]
    public Color      FakeImageColor;

    [Tooltip("残影持续时间")]
    public float      FakeImageLastTime = 0.2f;

    [Tooltip("残影Alpha初始值")]
    public byte FakeImageAlpha = 255;

    [Tooltip("持续生成的时间")]
    public float ContinTime;

    [Tooltip("间隔时间")]
    public float BreakTime;

    #region 计时相关
    protected bool      IsInTime;
    #endregion

    #region 生成残影
    protected override bool CheckSpecificExtraCond()
    {
        // The check also clamps the settings: the interval is at least 0.05 s and the duration at
        // least 0.1 s. It passes only when a player is present.
        if (BreakTime < 0.05f)
        {
            BreakTime = 0.05f;
        }

        ContinTime = ContinTime < 0.1f ? 0.1f : ContinTime;


        if (MyPlayer)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        switch (SpawnType)
        {
            case TypeOfSpawn.Once:
                SpawnOneShadow();
                break;
            case TypeOfSpawn.OneByOneUntilTimeUp:
                // Timer must start first. StartCoroutine runs it up to its first yield, setting
                // IsInTime to true before KeepSpawnShadow checks the flag. In the other order the
                // loop would see false and spawn nothing.
                StartCoroutine(Timer());
                StartCoroutine(KeepSpawnShadow());
                break;
        }
    }

    protected void SpawnOneShadow()
    {
        MyPlayer.SpawnColorFakeImageOnce(FakeImageColor, FakeImageAlpha, FakeImageLastTime, true);
    }

    protected IEnumerator KeepSpawnShadow()
    {
        // For example, with ContinTime 1 and BreakTime 0.3, shadows appear at about 0, 0.3, 0.6
        // and 0.9 s, and the check at 1.2 s ends the loop.
        while (IsInTime)
        {
            SpawnOneShadow();

            yield return new WaitForSeconds(BreakTime);
        }
    }
    #endregion

    #region 计时处理
    protected IEnumerator Timer()
    {
        IsInTime = true;


        yield return new WaitForSeconds(ContinTime);

        IsInTime = false;
    }
    #endregion

    #region 中断相关
    public override void FailureAction()
    {
        StopAllCoroutines();
        IsInTime = false;
    }

    public override void SuspendAction()
    {
        StopAllCoroutines();
        IsInTime = false;
    }
    #endregion
}
