/*
 * Finds target objects around a point by briefly enabling a trigger sphere and collecting what
 * enters it, then ranks them. A pulse (SearchTargetForOnce) enables the collider for one frame and
 * one physics step so OnTriggerEnter can fill DiscoveredObjList. SelectTargetObjList then drops
 * stale entries, sorts by distance, applies exclusion rules and an optional extra ordering, and
 * trims to the target limit before FinalTargetObjList and FinalTargetDistanceList go to
 * UpdateTargetEvent. A radar pulses once per StartSearchingTarget, or in continuous mode Update
 * repeats the pulse every SearchBreakTime seconds. Instances come from a pool, and their listeners
 * are cleared on despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RadarDetecter : MonoBehaviour
{
    /// <summary>
    /// Receives the final targets together with their distances from this radar.
    /// </summary>
    public delegate void UpdateTargetListHandle(List<GameObject> targetList,List<float> disList);

    /// <summary>
    /// Raised after a pulse publishes its results and when a continuous search is stopped.
    /// </summary>
    public delegate void OnSearchEndExtraHandle(RadarDetecter radar);

    /// <summary>
    /// 状态势的枚举
    /// </summary>
    public enum StateOfWork
    {
        Inactived,          //无法工作
        Actived             //启动工作状态
    }

    /// <summary>
    /// 搜索类型的枚举
    /// </summary>
    public enum TypeOfSearch
    {
        /// <summary>
        /// Once runs a single pulse per StartSearchingTarget; ContinueSearch lets Update repeat
        /// pulses.
        /// </summary>
        Once,               //单次搜索
        ContinueSearch      //持续搜索
    }

    /// <summary>
    /// 一次搜索找到并被存入列表中的对象的相关数据的结构体
    /// </summary>
    public struct DiscoveredObjStruct
    {
        public GameObject DiscoveredObj;    //该对象的游戏物体对象
        public float Distance;              //距离
    }

    /// <summary>
    /// 与搜索相关额外规则
    /// </summary>
    public enum ExtraRuleOfSearch
    {
        NoRule,                             //无规则
        GetEnemyWithLowerHPRate,            //获取血量比例低的敌人的对象
        GetEnemyWithDotLayers,              //获取持有持续伤害buff层数高的敌人的对象
        GetEnemyWithShieldValue             //获取护甲值不为0的敌人的对象
    }

    /// <summary>
    /// 对搜索范围内的对象的剔除规则
    /// </summary>
    [System.Serializable]
    public enum RuleOfExclude
    {
        None,                               //无规则
        InvisibleAva,                       //不可见的角色
        InvincibleAva                       //无敌状态的角色
    }

    /// <summary>
    /// Pool this radar came from; set in OnSpawned and used both to spawn copies and to despawn
    /// itself.
    /// </summary>
    protected PathologicalGames.SpawnPool GpCompPool;   //PoolGameObject的池对象

    /// <summary>
    /// Most recent copy made by SpawnInstanceAtPos, overwritten on each call.
    /// </summary>
    protected RadarDetecter SpawnedRadar;               //此次生成的雷达探测对象

    /// <summary>
    /// 目标对象的层级列表
    /// </summary>
    public List<int> TargetLayerList = new List<int>();
    [HideInInspector]
    public bool IfBelongToOwnerFixedRadar;

    /// <summary>
    /// Bit mask of layers; OnTriggerEnter ignores any object whose layer bit is not set here.
    /// </summary>
    [Tooltip("要搜索对象的层级")]
    public LayerMask TargetObjLayerMask;

    [HideInInspector]
    public BasicAvatar RelativeOwner;

    /// <summary>
    /// Copied into the search sphere's radius by OriginInit, so a change only takes effect after
    /// that runs.
    /// </summary>
    [Tooltip("搜敌半径")]
    public float SearchRadius;
    [Tooltip("搜敌碰撞体")]
    public Collider SearchCollider;

    /// <summary>
    /// When true, OriginInit clamps MaxNumOfTargetObj into 1..10, and SelectTargetObjList keeps at
    /// most that many of the ranked targets.
    /// </summary>
    [Tooltip("是否数量限制")]
    public bool IfLimitTargetNum = true;
    [Tooltip("获取目标上限")]
    public int MaxNumOfTargetObj = 1;

    /// <summary>
    /// Applied after exclusion in SelectByExtraRule; any rule other than NoRule rebuilds the final
    /// lists from targets that carry an Enemy component.
    /// </summary>
    public ExtraRuleOfSearch ExtraSearchRule;

    public StateOfWork WorkState;

    [Tooltip("对搜索到的目标的排除规则")]
    public List<RuleOfExclude> ExcludeElementsRules = new List<RuleOfExclude>();

    /// <summary>
    /// Scratch lists for ExcludeElementByTheRule, cleared at the start of each rule.
    /// </summary>
    private List<GameObject> toBeExcludedObj = new List<GameObject>();
    private List<float> toBeExcludedDis = new List<float>();

    /// <summary>
    /// 临时列表，存储了在该单次搜索中碰撞体内的满足列表内层级的所有对象
    /// </summary>
    public List<GameObject> DiscoveredObjList = new List<GameObject>();

    [Tooltip("搜索目标方式")]
    public TypeOfSearch SearchType;

    /// <summary>
    /// Seconds between pulses in continuous mode; OriginInit raises anything below 0.2 to 0.2.
    /// </summary>
    [Tooltip("搜索间隔时间")]
    public float SearchBreakTime = 0.33f;
    /// <summary>
    /// Gates the continuous timer in Update; StartSearchingTarget sets it and StopSearchingTarget
    /// clears it.
    /// </summary>
    public bool m_ContinueSearchFlag;
    /// <summary>
    /// Time since the last continuous pulse; StartSearchingTarget sets it to the full interval so
    /// the first pulse fires on the next Update.
    /// </summary>
    protected float m_searchPassedTime;


    /// <summary>
    /// Object and distance pairs built in SelectTargetObjList so they can be sorted together;
    /// rebuilt for each selection.
    /// </summary>
    protected List<DiscoveredObjStruct> DiscObjDataList = new List<DiscoveredObjStruct>();

    /// <summary>
    /// 最后确定的要索敌对象的GameObject列表
    /// </summary>
    public List<GameObject> FinalTargetObjList = new List<GameObject>();

    /// <summary>
    /// 与最后确定的List中指定位置上的对象的索引对应
    /// 该List中存储了最后确定的List中
    /// 指定位置上的对象距离索敌雷达对象的距离值
    /// </summary>
    [HideInInspector]
    public List<float> FinalTargetDistanceList = new List<float>();

    /// <summary>
    /// Listeners are removed by ClearMyEvent, which OnDespawned calls, so a pooled radar starts its
    /// next use with none.
    /// </summary>
    public event UpdateTargetListHandle UpdateTargetEvent;

    public event OnSearchEndExtraHandle OnSearchEndExtraEvent;

    /// <summary>
    /// The collider stays off until a pulse enables it, and the inspector values are clamped before
    /// any search can run.
    /// </summary>
    protected virtual void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        SearchCollider.enabled = false;
        OriginInit();
        GpCompPool = pool;
    }

    /// <summary>
    /// Clears listeners so a reused instance does not call handlers added during its previous use.
    /// </summary>
    protected virtual void OnDespawned()
    {
        ClearMyEvent();
    }

    /// <summary>
    /// 生成雷达并将其放置在对应坐标位置的方法
    /// </summary>
    /// <param name="spawnPos"></param>
    public RadarDetecter SpawnInstanceAtPos(Vector3 spawnPos)
    {
        // An instance that never went through OnSpawned has no stored pool, so it falls back to
        // the game manager's shared component pool.
        if(GpCompPool == null)
        {
            GpCompPool = MetalMindGameManager.GMInstance.GPComponentPool;
        }
        // The copy is returned for the caller to configure, typically with AssignSearchData, and
        // then start with StartSearchingTarget.
        SpawnedRadar = GpCompPool.Spawn(this.gameObject).GetComponent<RadarDetecter>();
        SpawnedRadar.transform.position = spawnPos;
        return SpawnedRadar;
    }

    public void ClearMyEvent()
    {
        UpdateTargetEvent = null;
        OnSearchEndExtraEvent = null;
    }

    /// <summary>
    /// 初始化数据的方法
    /// </summary>
    protected virtual void OriginInit()
    {
        // Needs a SphereCollider on the same object as SearchCollider; the radius is written onto
        // that component.
        SearchCollider.GetComponent<SphereCollider>().radius = SearchRadius;

        // Example: MaxNumOfTargetObj 0 becomes 1 and 15 becomes 10; when IfLimitTargetNum is
        // false, the value is left alone and selection ignores it.
        if (IfLimitTargetNum)
        {
            //如果锁定目标数量上限有设置上，
            //则上限最小值设置为1，
            //最大值设置为10
            if (MaxNumOfTargetObj < 1)
            {
                MaxNumOfTargetObj = 1;
            }
            else if (MaxNumOfTargetObj > 10)
            {
                MaxNumOfTargetObj = 10;
            }
        }

        if (SearchBreakTime < 0.2f)
        {
            SearchBreakTime = 0.2f;
        }
    }

    /// <summary>
    /// 设定进行搜索任务数据的方法
    /// </summary>
    /// <param name="lm">要索敌对象的层级</param>
    /// <param name="radius">搜索半径</param>  
    public void AssignSearchData(LayerMask lm, float radius)
    {
        TargetObjLayerMask = lm;
        SearchRadius = radius;

        // This overload and the float one search without a limit; the int overloads set a limit
        // that OriginInit then clamps.
        IfLimitTargetNum = false;

        // Sets one-shot mode only; the search itself still starts through StartSearchingTarget.
        SearchType = TypeOfSearch.Once;

        OriginInit();
    }

    /// <summary>
    /// 设定进行搜索任务数据的方法
    /// </summary>
    /// <param name="lm"></param>
    /// <param name="radius"></param>
    /// <param name="maxTargetNum"></param>
    public void AssignSearchData(LayerMask lm, float radius,int maxTargetNum)
    {
        TargetObjLayerMask = lm;
        SearchRadius = radius;

        IfLimitTargetNum = true;
        MaxNumOfTargetObj = maxTargetNum;

        SearchType = TypeOfSearch.Once;

        OriginInit();
    }

    /// <summary>
    /// 设定进行搜索任务数据的方法
    /// </summary>
    /// <param name="lm"></param>
    /// <param name="radius"></param>
    /// <param name="breakTime"></param>
    public void AssignSearchData(LayerMask lm, float radius, float breakTime)
    {
        TargetObjLayerMask = lm;
        SearchRadius = radius;

        IfLimitTargetNum = false;

        // Continuous mode with the given interval, which OriginInit raises to at least 0.2
        // seconds.
        SearchType = TypeOfSearch.ContinueSearch;
        SearchBreakTime = breakTime;

        OriginInit();
    }

    /// <summary>
    /// 设定进行搜索任务数据的方法
    /// </summary>
    /// <param name="lm"></param>
    /// <param name="radius"></param>
    /// <param name="maxTargetNum"></param>
    /// <param name="breakTime"></param>
    public void AssignSearchData(LayerMask lm, float radius,int maxTargetNum,float breakTime)
    {
        TargetObjLayerMask = lm;
        SearchRadius = radius;

        IfLimitTargetNum = true;
        MaxNumOfTargetObj = maxTargetNum;

        SearchType = TypeOfSearch.ContinueSearch;
        SearchBreakTime = breakTime;

        OriginInit();
    }

    /// <summary>
    /// 用于检测该雷达的遮罩层级是否全部包含了指定层级
    /// </summary>
    /// <param name="theLayer"></param>
    /// <returns></returns>
    public bool CheckIfContainTheLayer(int theLayer)
    {
        // Shift binds tighter than &, so this tests a single bit: a mask holding layers 10 and 12
        // is 1024 + 4096 = 5120, and theLayer 12 gives 5120 & 4096 = 4096, so the result is true.
        int temp = TargetObjLayerMask & 1 << theLayer;

        //非0就是包含的情况
        if (temp != 0)
        {
            return true;
        }

        return false;
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// 根据雷达的搜索类型开始搜索的方法
    /// </summary>
    public void StartSearchingTarget()
    {
        // Once starts a pulse immediately; continuous mode only arms the timer and leaves the
        // pulses to Update.
        switch (SearchType)
        {
            case TypeOfSearch.Once:
                StartCoroutine(SearchTargetForOnce());
                break;
            case TypeOfSearch.ContinueSearch:

                m_ContinueSearchFlag = true;

                m_searchPassedTime = SearchBreakTime;

                break;
        }
    }

    /// <summary>
    /// 停止进行搜索
    /// </summary>

    public void StopSearchingTarget()
    {
        // Only continuous mode responds here; a one-shot pulse already under way runs to its end.
        switch(SearchType)
        {
            case TypeOfSearch.ContinueSearch:

                m_ContinueSearchFlag = false;

                // Stopping coroutines can cancel a pulse while it waits, before the pulse turns
                // its own collider off, which is why the collider is disabled right after.
                StopAllCoroutines();

                SearchCollider.enabled = false;

                if(OnSearchEndExtraEvent != null)
                {
                    // Listeners are told about the stop even though no new results are published.
                    OnSearchEndExtraEvent(this);
                }

                break;
        }
    }

    /// <summary>
    /// 单次搜素状态的协程
    /// </summary>
    /// <returns></returns>
    public IEnumerator SearchTargetForOnce()
    {
        // Clearing first means only objects reported by the trigger during this pulse are counted.
        DiscoveredObjList.Clear();
        SearchCollider.enabled = true;

        // Waiting one frame and then one physics step gives the physics system a chance to report
        // overlaps with the just-enabled trigger before it is switched off.
        yield return null;
        yield return new WaitForFixedUpdate();
        SearchCollider.enabled = false;

        // Outside the Ongoing state nothing is published, and the previous final lists stay as
        // they were.
        if(MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            if (DiscoveredObjList.Count > 0)
            {
                SelectTargetObjList();
            }
            else
            {
                // A pulse that finds nothing publishes empty lists, so listeners can tell that no
                // target was found.
                FinalTargetObjList.Clear();
                FinalTargetDistanceList.Clear();
            }

            if (UpdateTargetEvent != null)
            {
                UpdateTargetEvent(FinalTargetObjList, FinalTargetDistanceList);
            }

            if(OnSearchEndExtraEvent != null)
            {
                OnSearchEndExtraEvent(this);
            }
        }
    }

    /// <summary>
    /// Works on whatever DiscoveredObjList holds now, without pulsing the collider and without
    /// raising OnSearchEndExtraEvent.
    /// </summary>
    public void SearchForOnce()
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            if (DiscoveredObjList.Count > 0)
            {
                SelectTargetObjList();
            }
            else
            {
                FinalTargetObjList.Clear();
                FinalTargetDistanceList.Clear();
            }

            if (UpdateTargetEvent != null)
            {
                UpdateTargetEvent(FinalTargetObjList, FinalTargetDistanceList);
            }
        }
    }

    /// <summary>
    /// Removes entries whose state changed after they were added: objects on layer 12 whose Enemy
    /// is Dead and objects on layer 15 whose Automata is neither Idle nor Working. Removal happens
    /// after the scan so the list is not changed while it is being indexed.
    /// </summary>
    protected void CheckDiscoveredObjList()
    {

        List<GameObject> tempObjList = new List<GameObject>();

        for(int i =0;i<DiscoveredObjList.Count;i++)
        {

            if(DiscoveredObjList[i].layer == 12)
            {
                if (DiscoveredObjList[i].GetComponent<Enemy>().AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
                {
                    tempObjList.Add(DiscoveredObjList[i]);
                }
            }
            else if(DiscoveredObjList[i].layer == 15) 
            {
                Automata am = DiscoveredObjList[i].GetComponent<Automata>();
                if(am.AMTotalState != Automata.TotalStateOfAM.Idle &&
                    am.AMTotalState != Automata.TotalStateOfAM.Working)
                {
                    tempObjList.Add(DiscoveredObjList[i]);
                }
            }


        }

        for (int i = 0; i < tempObjList.Count; i++)
        {
            DiscoveredObjList.Remove(tempObjList[i]);
        }

    }

    /// <summary>
    /// 对一次搜素得到的列表中的物体进行处理并归类的方法
    /// </summary>
    public void SelectTargetObjList()
    {

        // Runs first so stale entries are neither measured nor ranked.
        CheckDiscoveredObjList();

        DiscObjDataList.Clear();
        // Cleared before refilling so results never mix with the previous selection.
        FinalTargetObjList.Clear();
        FinalTargetDistanceList.Clear();

        //遍历搜索到的对象的列表，得到它到自身的距离，将获取到的数据以结构体变量形式存入DiscObjDataList列表中
        for(int i =0;i<DiscoveredObjList.Count;i++)
        {
            float dis = Vector3.Distance(DiscoveredObjList[i].transform.position,this.transform.position);
            DiscoveredObjStruct discoStru = new DiscoveredObjStruct();
            discoStru.DiscoveredObj = DiscoveredObjList[i];
            discoStru.Distance = dis;
            DiscObjDataList.Add(discoStru);
        }

        //进行基础排序，
        //按照对象距离排序，由近及远进行归类
        DiscObjDataList = DiscObjDataList.OrderBy(d => d.Distance).ToList();

        //得到排序之后的对象并存入目标列表，
        //并将相应的距离存入诶距离的列表，
        //下标一一对应
        for (int i = 0; i < DiscObjDataList.Count; i++)
        {
            // Both final lists are rebuilt here in nearest-first order with matching indices.
            FinalTargetObjList.Add(DiscObjDataList[i].DiscoveredObj);
            FinalTargetDistanceList.Add(DiscObjDataList[i].Distance);
        }

        //若要被剥离的元素规则列表的数量大于0，
        //则有要进行剥离的规则需要执行
        //剥离方法也是逐步进行的，
        //依次执行各条规则的剥离
        if(ExcludeElementsRules.Count>0)
        {
            // Rules run in list order, each one filtering the lists the previous rule left.
            for(int i =0;i<ExcludeElementsRules.Count;i++)
            {
                ExcludeElementByTheRule(ExcludeElementsRules[i]);
            }
        }

        //在距离由近及远的排序基础上，
        //执行主动排序
        SelectByExtraRule();

        // Trimming comes last, so the limit applies after exclusion and extra ordering: with a
        // limit of 3 and five survivors, the first three are kept; with two survivors, both are
        // kept.
        if(FinalTargetObjList.Count>0)
        {
            List<GameObject> tempObjList = new List<GameObject>();
            List<float> tempDisList = new List<float>();

            //如果目标锁定对象的数量有限制，
            //则将索敌列表的数量初步改变至索敌的上限
            if (IfLimitTargetNum)
            {
                // Always overwritten below by the smaller of the limit and the count.
                int num = 1;
                if (MaxNumOfTargetObj <= FinalTargetObjList.Count)
                {
                    num = MaxNumOfTargetObj;
                }
                else
                {
                    num = FinalTargetObjList.Count;
                }

                for(int i =0;i<num;i++)
                {
                    tempObjList.Add(FinalTargetObjList[i]);
                    tempDisList.Add(FinalTargetDistanceList[i]);
                }
            }
            else
            {
                for (int i = 0; i < FinalTargetObjList.Count; i++)
                {
                    tempObjList.Add(FinalTargetObjList[i]);
                    tempDisList.Add(FinalTargetDistanceList[i]);
                }
            }
            // The final lists are replaced by new list objects here, so a reference kept from an
            // earlier search does not see these results.
            FinalTargetObjList = tempObjList;
            FinalTargetDistanceList = tempDisList;
        }
    }

    /// <summary>
    /// 剔除对象的方法
    /// </summary>
    /// <param name="rule"></param>
    protected virtual void ExcludeElementByTheRule(RuleOfExclude rule)
    {
        toBeExcludedObj.Clear();
        toBeExcludedDis.Clear();
        switch (rule)
        {
            case RuleOfExclude.None:
                break;
            case RuleOfExclude.InvisibleAva:
                for(int i =0;i<FinalTargetObjList.Count;i++)
                {
                    // Only living BasicAvatar targets are tested; objects without that component,
                    // or not Alive, are kept.
                    BasicAvatar stu = FinalTargetObjList[i].GetComponent<BasicAvatar>();
                    if(stu && stu.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
                    {
                        if (stu.IsInvisible)
                        {
                            toBeExcludedObj.Add(FinalTargetObjList[i]);
                            toBeExcludedDis.Add(FinalTargetDistanceList[i]);
                        }
                    }
                }
                break;
            case RuleOfExclude.InvincibleAva:
                for (int i = 0; i < FinalTargetObjList.Count; i++)
                {
                    BasicAvatar stu = FinalTargetObjList[i].GetComponent<BasicAvatar>();
                    if (stu && stu.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
                    {
                        if (stu.Invincible)
                        {
                            toBeExcludedObj.Add(FinalTargetObjList[i]);
                            toBeExcludedDis.Add(FinalTargetDistanceList[i]);
                        }
                    }
                }
                break;
        }

        //在列表中移除完可见度和无敌状态规则排除的对象数据
        for (int i = 0; i < toBeExcludedObj.Count; i++)
        {
            // Objects and their distances are removed by value from the two lists.
            FinalTargetObjList.Remove(toBeExcludedObj[i]);
        }
        for (int i = 0; i < toBeExcludedDis.Count; i++)
        {
            FinalTargetDistanceList.Remove(toBeExcludedDis[i]);
        }
    }

    /// <summary>
    /// 按照额外的规则进行搜索的方法
    /// </summary>
    protected void SelectByExtraRule()
    {
        switch(ExtraSearchRule)
        {
            case ExtraRuleOfSearch.NoRule:
                break;
            case ExtraRuleOfSearch.GetEnemyWithLowerHPRate:
                //按敌方剩余血量比例排序
                OrderTargetListByEnemyHpRate();
                break;
            case ExtraRuleOfSearch.GetEnemyWithDotLayers:
                //按敌方持有的Dot层数排序
                OrderTargetListByDotBuffLayers();
                break;
            case ExtraRuleOfSearch.GetEnemyWithShieldValue:
                //按敌方的护甲值排序，会剔除护甲值为0的角色
                OrderTargetListByShieldV();
                break;
        }
    }

    /// <summary>
    /// 按对象中的敌方剩余血量比例重新排序的方法
    /// </summary>
    protected void OrderTargetListByEnemyHpRate()
    {
        //对列表内的成员执行按规则筛选的操作
        List<Enemy> EnemyList = new List<Enemy>();
        if (FinalTargetObjList.Count > 0)
        {
            for (int i = 0; i < FinalTargetObjList.Count; i++)
            {
                // Targets without an Enemy component are dropped from the final lists by this
                // ordering.
                Enemy enem = FinalTargetObjList[i].GetComponent<Enemy>();
                if (enem)
                {
                    EnemyList.Add(enem);
                }
            }
            // Lowest EntireHPRate first; OrderBy is stable, so equal rates keep their
            // nearest-first order.
            EnemyList = EnemyList.OrderBy(e => e.EntireHPRate).ToList();
            //遍历EnemyList列表，匹配其与对应的对象的列表
            FinalTargetObjList.Clear();
            for (int i = 0; i < EnemyList.Count; i++)
            {
                FinalTargetObjList.Add(EnemyList[i].gameObject);
            }

            //遍历列表，得到该列表中各个对象与索敌对象的距离，
            //存入“对应的距离列表”
            FinalTargetDistanceList.Clear();
            // Distances are measured again because the old distance list no longer lines up with
            // the new order.
            for (int i = 0; i < EnemyList.Count; i++)
            {
                float disDis = Vector3.Distance(FinalTargetObjList[i].transform.position, this.transform.position);
                FinalTargetDistanceList.Add(disDis);
            }
        }
    }

    /// <summary>
    /// 按对象中的敌方持有的Dot层数重新排序的方法
    /// </summary>
    protected void OrderTargetListByDotBuffLayers()
    {
        //对列表内的成员执行按规则筛选的操作
        List<Enemy> EnemyList = new List<Enemy>();
        if (FinalTargetObjList.Count > 0)
        {
            for (int i = 0; i < FinalTargetObjList.Count; i++)
            {
                Enemy enem = FinalTargetObjList[i].GetComponent<Enemy>();
                if (enem)
                {
                    EnemyList.Add(enem);
                }
            }

            //将持有火焰Buff为空的剔除出列表
            List<Enemy> tobeExc = new List<Enemy>();
            for(int i =0;i<EnemyList.Count;i++)
            {
                // Enemies with no FlameDotBuff are dropped, so this rule can leave fewer targets
                // than the distance pass produced.
                if(EnemyList[i].FlameDotBuff == null)
                {
                    tobeExc.Add(EnemyList[i]);
                }
            }
            for(int i =0;i<tobeExc.Count;i++)
            {
                EnemyList.Remove(tobeExc[i]);
            }

            // Most FlameDotLayers first; ties keep their previous nearest-first order.
            EnemyList = EnemyList.OrderByDescending(e => e.FlameDotLayers).ToList();
            //遍历EnemyList列表，匹配其与对应的对象的列表
            FinalTargetObjList.Clear();
            for (int i = 0; i < EnemyList.Count; i++)
            {
                FinalTargetObjList.Add(EnemyList[i].gameObject);
            }

            //遍历列表，得到该列表中各个对象与索敌对象的距离，
            //存入“对应的距离列表”
            FinalTargetDistanceList.Clear();
            for (int i = 0; i < EnemyList.Count; i++)
            {
                float disDis = Vector3.Distance(FinalTargetObjList[i].transform.position, this.transform.position);
                FinalTargetDistanceList.Add(disDis);
            }
        }
    }

    /// <summary>
    /// 按对象中的敌方护甲值进行重新排序的方法
    /// 会剔除护甲值为0的角色
    /// </summary>
    protected void OrderTargetListByShieldV()
    {
        //对列表内的成员执行按规则筛选的操作
        List<Enemy> EnemyList = new List<Enemy>();
        if (FinalTargetObjList.Count > 0)
        {
            for (int i = 0; i < FinalTargetObjList.Count; i++)
            {
                Enemy enem = FinalTargetObjList[i].GetComponent<Enemy>();
                if (enem)
                {
                    EnemyList.Add(enem);
                }
            }

            //将护甲值为0的剔除出列表
            List<Enemy> tobeExc = new List<Enemy>();
            for (int i = 0; i < EnemyList.Count; i++)
            {
                // Enemies whose ShieldValue is exactly 0 are removed; the rest are ordered highest
                // first.
                if (EnemyList[i].ShieldValue == 0)
                {
                    tobeExc.Add(EnemyList[i]);
                }
            }
            for (int i = 0; i < tobeExc.Count; i++)
            {
                EnemyList.Remove(tobeExc[i]);
            }

            EnemyList = EnemyList.OrderByDescending(e => e.ShieldValue).ToList();
            //遍历EnemyList列表，匹配其与对应的对象的列表
            FinalTargetObjList.Clear();
            for (int i = 0; i < EnemyList.Count; i++)
            {
                FinalTargetObjList.Add(EnemyList[i].gameObject);
            }

            //遍历列表，得到该列表中各个对象与索敌对象的距离，
            //存入“对应的距离列表”
            FinalTargetDistanceList.Clear();
            for (int i = 0; i < EnemyList.Count; i++)
            {
                float disDis = Vector3.Distance(FinalTargetObjList[i].transform.position, this.transform.position);
                FinalTargetDistanceList.Add(disDis);
            }
        }
    }   

    protected void OnTriggerEnter(Collider other)
    {
        // Contacts are ignored while the game is not Ongoing.
        if(MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }
        //因为设置LayerOverride设置了对象接触的32位遮罩层上下限，
        //需要在此处进行操作以排除一些不需要的层级对象
        //由于一些操作需要雷达对象触碰到的对象是角色本身，
        //但该碰撞体的所属对象直接就是它的AvaSelfCollDetecter组件上，
        //所以读取雷达脚本对象所属的BasicAvatar时，
        //需要读取trigger对象的GameObject下AvaSelfCollDetecter对象读取出来的对象
        if(CheckIfContainTheLayer(other.gameObject.layer))
        {

            if(other.gameObject.layer == 10)
            {
                // Layer 10 contacts add the linked avatar's object, and only when that avatar is
                // Alive.
                BasicAvatar ava = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                if(ava.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
                {
                    DiscoveredObjList.Add(ava.gameObject);
                }
            }
            else if(other.gameObject.layer == 12)
            {
                Enemy enem = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva as Enemy;

                // A linked avatar that is not an Enemy is ignored.
                if(enem == null)
                {
                    return;
                }

                // An enemy is added only if it is Alive, in any behaviour state other than
                // Inactive, and not already listed.
                if (enem .BehavAvaWorkState != BehavAvatar.WorkStateOfBehavAva.Inactive &&
                    enem.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive &&
                    !DiscoveredObjList.Contains(enem.gameObject))
                {
                    DiscoveredObjList.Add(enem.gameObject);
                }
            }
            else if(other.gameObject.layer == 15)
            {
                Automata tempAM = other.gameObject.GetComponent<Automata>();

                // Layer 15 objects count only while their Automata is Idle or Working, the same
                // test that CheckDiscoveredObjList applies later.
                if(tempAM.AMTotalState == Automata.TotalStateOfAM.Idle || 
                    tempAM.AMTotalState == Automata.TotalStateOfAM.Working)
                {
                    DiscoveredObjList.Add(tempAM.gameObject);
                }

                
            }
            else
            {
                // Any other layer in the mask is added as the collider's own object.
                DiscoveredObjList.Add(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }

        // Objects that leave while the trigger is on are taken out of the discovered list.
        if (DiscoveredObjList.Contains(other.gameObject))
        {
            DiscoveredObjList.Remove(other.gameObject);
        }
    }

    protected virtual void Update()
    {
        switch(SearchType)
        {
            case TypeOfSearch.ContinueSearch:

                if (m_ContinueSearchFlag)
                {
                    // Example with SearchBreakTime 0.33: time accumulates until it reaches 0.33,
                    // then resets to 0 and a pulse starts, so pulses come about every 0.33 seconds
                    // plus up to one frame.
                    if (m_searchPassedTime < SearchBreakTime)
                    {
                        m_searchPassedTime += Time.deltaTime;
                    }
                    else
                    {
                        m_searchPassedTime = 0.0f;
                        StartCoroutine(SearchTargetForOnce());
                    }
                }

                break;
        }
    }

    /// <summary>
    /// 销毁自身的方法
    /// </summary>
    public void DespawnSelf()
    {
        // Despawns only if the pool reports this transform as spawned, so a second call does
        // nothing; the local position is then reset to zero.
        if (GpCompPool.IsSpawned(this.transform))
        {
            GpCompPool.Despawn(this.transform);
            this.transform.localPosition = Vector3.zero;
        }
    }
}
