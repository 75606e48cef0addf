/*
 * Three-stage boss. DecideWhichStage moves it between stages using the time spent in stage 1, the
 * throws counted in stage 2, and both the count of ready medium rocks and the time spent in stage
 * 3. The rocks register and leave the ready list through OnGetNewReadyMRock and OnConsumeMRock,
 * and CheckThrowStoneTimes counts each throw. Entering stage 1 or stage 2 randomises that stage's
 * target and writes it into a behaviour tree variable.
 */
using System. Collections;
using System. Collections. Generic;
using UnityEngine;
using DG.Tweening;

public class RobGorilla : BasicBoss
{
    /// <summary>
    /// Reset to 0 when stage 2 ends.
    /// </summary>
    protected int CurThrowStoneCount;
    protected int CurReadyMRockNum;

    [HeaderAttribute("RobGorilla")]
    [HeaderAttribute("阶段转换条件相关")]
    [TooltipAttribute("1阶段最大持续时间")]
    public float MaxStage1Time = 15f;
    [TooltipAttribute("1阶段最小持续时间")]
    public float MinStage1Time = 6f;
    /// <summary>
    /// Stays 13 until the first ConvertToStage01 draws a random value.
    /// </summary>
    protected float TargetTimeOfStage01 = 13f;

    [TooltipAttribute("2阶段最大扔石块次数")]
    public int MaxThrowStoneCount = 3;
    [TooltipAttribute("2阶段最少扔石块次数")]
    public int MinThrowStoneCount = 1;
    protected int TargetThrowStoneCount = 2;
    /// <summary>
    /// Holds no duplicates; add and remove both check for membership first.
    /// </summary>
    protected List<RobGorillaMRock> CurReadyMRockList = new List<RobGorillaMRock>();

    [TooltipAttribute("进入3阶段所需的中型石块数量")]
    public int MRockNumForStage03 = 9;
    [TooltipAttribute("第3阶段最大停留时间")]
    public float MaxTimeForStage03 = 6f;

    public override void StartTheBoss()
    {
        base.StartTheBoss();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void DecideWhichStage()
    {
        base.DecideWhichStage();

        switch (BossStage)
        {
            case StageOfBoss.Stage01:
                if (TimeInStage01 > TargetTimeOfStage01)
                {
                    // When stage 1 runs out of time, 25 or fewer ready rocks lead to stage 2 and
                    // more lead to stage 3.
                    if (CurReadyMRockList.Count <= 25) ConvertToStage02();
                    else ConvertToStage03();
                }
                break;
            case StageOfBoss.Stage02:
                if (CurThrowStoneCount >= TargetThrowStoneCount)
                {
                    CurThrowStoneCount = 0;
                    // With the default of 9, 8 ready rocks send the boss back to stage 1 and 9
                    // send it to stage 3.
                    if (CurReadyMRockList.Count < MRockNumForStage03)
                    {
                        ConvertToStage01();
                    }
                    else
                    {
                        ConvertToStage03();
                    }
                }
                break;
            case StageOfBoss.Stage03:
                // Within the stage 3 time limit, the boss drops back to stage 2 once 3 or fewer
                // rocks remain ready. When time runs out, it returns to stage 1.
                if (TimeInStage03 < MaxTimeForStage03)
                {
                    if (CurReadyMRockList.Count <= 3)
                    {
                        ConvertToStage02();
                    }
                }
                else
                {
                    ConvertToStage01();
                }
                break;
        }       
    }

    public override void ConvertToStage01()
    {
        base.ConvertToStage01();

        TargetTimeOfStage01 = Random.Range(MinStage1Time, MaxStage1Time);
        int swingCount = 1;
        // A roll above 0.75 gives two swings, a 25% chance; otherwise it swings once.
        float val = Random.Range(0f,1f);

        if (val > 0.75f)
        {
            swingCount = 2;
        }
        MyBT.SetVariableValue("Stage01SwingTimes", swingCount);
    }

    public override void ConvertToStage02()
    {
        base.ConvertToStage02();

        // The stage 1 timer is cleared on entering stage 2.
        TimeInStage01 = 0f;
        // Integer Random.Range excludes its maximum, so the +1 makes MaxThrowStoneCount reachable;
        // the defaults give 1 to 3 throws.
        TargetThrowStoneCount = Random.Range(MinThrowStoneCount, MaxThrowStoneCount + 1);
        MyBT.SetVariableValue("ThrowStoneCount", TargetThrowStoneCount);
    }

    public override void ConvertToStage03()
    {
        base.ConvertToStage03();
    }

    public void OnGetNewReadyMRock(RobGorillaMRock rock)
    {
        if (!CurReadyMRockList.Contains(rock))
        {
            CurReadyMRockList.Add(rock);
        }
    }

    public void OnConsumeMRock(RobGorillaMRock rock)
    {
        if (CurReadyMRockList.Contains(rock))
        {
            CurReadyMRockList.Remove(rock);
        }
    }

    public void CheckThrowStoneTimes()
    {
        CurThrowStoneCount++;
    }
}
