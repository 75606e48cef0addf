/*
 * Launches projectiles from the positions of randomly chosen automata owned by the player.
 * ExecuteAction picks up to SelectAmNum distinct automata. It then either fires the linked launch
 * action once per pick in the same frame, or runs a coroutine that fires them with random pauses.
 * The launch action is initialised together with this one, and each projectile it spawns is moved
 * onto its automaton after launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 在随机选择的一定数量的无人机位置生成Pro
/// 使用在药剂师EX技能
/// EX为随机选取5个无人机位置生成五枚玉瓶pro
/// </summary>
public class AbActSelectAmPosToPro : BasicAbAction
{
    public enum TypeOfLaunch
    {
        AllAtOnce,
        ByRandomBreakTime,
    }


    [Header("随机选择现有无人机位置来发射Pro")]
    [Tooltip("选择无人机数量")]
    public int SelectAmNum = 1;
    /// <summary>
    /// SelectAmNum capped by the current automaton count; for example, 3 automata with SelectAmNum
    /// 5 gives 3.
    /// </summary>
    protected int actualSelectAmNum;
   [Tooltip("发射Pro的Action")]
    public AbActLaunchSinglePro LaunchProAct;
    [Tooltip("发射Pro方式")]
    public TypeOfLaunch LaunchType;


    [Tooltip("最大随机间隔时间")]
    public float BreakRandomTimeMax = 0.6f;
    /// <summary>
    /// Last pause drawn in LaunchProOneByOne, between 0 and BreakRandomTimeMax.
    /// </summary>
    protected float BreakTime;

    protected List<Automata> SelectedAmList=new List<Automata>();

    public override void TotalInitAbAction(BasicAbility ba)
    {
        base.TotalInitAbAction(ba);

        LaunchProAct.TotalInitAbAction(ba);
    }

    protected override bool CheckSpecificExtraCond()
    {
        bool ifNoProb = false;
        if (MyPlayer&& MyPlayer.MyAutomataList.Count>0)
        {//有无人机

            ifNoProb = true;
        }

        return ifNoProb;
    }

    protected override void ExecuteAction()
    {
        if (MyPlayer.MyAutomataList.Count < SelectAmNum)
        {//少于随机数量
            actualSelectAmNum = MyPlayer.MyAutomataList.Count;
        }
        else
        {//足够 设置为目标值
            actualSelectAmNum = SelectAmNum;
        }

        SelectedAmList.Clear();

        //随机选取特定数量的无人机位置发射玉瓶
        //存储每个被选位置无人机的数组下标（不是队列的下标）
        List<int> amNumSelected = new List<int>();

        //存储可被选择的数组下标
        List<int> abSelectableNum = new List<int>();

        //初始化可选择列表
        for(int i=0;i < MyPlayer.MyAutomataList.Count;i++)
        {
            abSelectableNum.Add(i);
        }

        for(int i=0;i< actualSelectAmNum; i++)
        {
            // Draws from the remaining indices and removes the drawn one, so no automaton is
            // picked twice; with indices [0,1,2] and a draw of 1, the next draw is from [0,2].
            int rNum = abSelectableNum[UnityEngine.Random.Range(0, abSelectableNum.Count)];
            amNumSelected.Add(rNum);
            abSelectableNum.Remove(rNum);
        }
        //从可选序列中移除已选数组下标


        for (int i = 0; i < amNumSelected.Count; i++)
        {
            SelectedAmList.Add(MyPlayer.MyAutomataList[amNumSelected[i]]);
        }




        switch (LaunchType)
        {
            case TypeOfLaunch.AllAtOnce:
                LaunchAllProAtOnce();
                break;

            case TypeOfLaunch.ByRandomBreakTime:
                StartCoroutine(LaunchProOneByOne());
                break;

            default:break;
        }
    }

    protected void LaunchAllProAtOnce()
    {
        for(int i=0;i<SelectedAmList.Count;i++)
        {
            LaunchProAct.ReadyToExeAction();
            // A launch may spawn nothing, in which case there is no projectile to move.
            if (LaunchProAct.SpawnedPro)
            {
                LaunchProAct.SpawnedPro.transform.position = SelectedAmList[i].transform.position;
            }
        }
    }

    protected IEnumerator LaunchProOneByOne()
    {
        int i = 0;
        while (i < SelectedAmList.Count)
        {
            // An automaton picked earlier may have left the player's list during a pause; it is
            // skipped without firing or waiting.
            if (MyPlayer.MyAutomataList.Contains(SelectedAmList[i]))
            {//当前玩家无人机队列还存在无人机

                LaunchProAct.ReadyToExeAction();
                if (LaunchProAct.SpawnedPro)
                {
                    LaunchProAct.SpawnedPro.transform.position = SelectedAmList[i].transform.position;
                }
                BreakTime = UnityEngine.Random.Range(0.0f, BreakRandomTimeMax);
                // A pause follows every launch, including the last one.
                yield return new WaitForSeconds(BreakTime);

            }
            i++;
        }
    }

}
