/*
 * Flag that leads the MiniAC ability's flying vehicles. InitData places it at the ability's
 * TargetPos and sets it Actived. StartSearchWork makes its radar lock the first reported object,
 * pass it to the ability and stop. While Actived, the flag follows a living target and starts one
 * new search when the target dies. Once all vehicles are released, it also counts lifetime and
 * checks distance; either limit triggers ReturnToBase, which parks the flag, sends the vehicles
 * home and enters Waiting. There, a backup timer force-recycles the vehicles after 5 s unless
 * CancleReturnTimer ends it first.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class FlightFlagOfAC : MonoBehaviour
{
    /// <summary>
    /// 唯一的绑定来源的组件
    /// </summary>
    public BodyEqAAb.AAb_MiniAC MiniACAb;
    [HideInInspector]
    public GameObject CurrentTargetObj;
    [HideInInspector]
    public BasicAvatar TargetObjSc;
    public FlightFlagState WorkState;
    /// <summary>
    /// 找敌半径
    /// </summary>
    [Tooltip("搜敌半径")]
    public float SearchRadius;
    /// <summary>
    /// 雷达组件
    /// </summary>
    [Tooltip("雷达组件")]
    public RadarDetecter MyRadar;
    public GameObject MySprite;

    public Animator MyAnimator;

    protected float m_tempClosestDis;
    protected GameObject m_tempClosestGo;
    /// <summary>
    /// Accumulates only while the ability reports all vehicles released, and is reset on expiry and
    /// on return.
    /// </summary>
    protected float m_TotalPassedTime = 0;
    protected bool m_IfOverTime = false;
    /// <summary>
    /// Set when a search starts after the target died, so Update does not restart the search every
    /// frame; StopSearchWork clears it.
    /// </summary>
    protected bool ReSearchFlag;
    /// <summary>
    /// The default of 15 is replaced in InitData by the ability's FlightFlagLastTime.
    /// </summary>
    protected float CurLastTime = 15;
    /// <summary>
    /// 找敌的设定时间
    /// </summary>
    [Tooltip("原地继续搜寻时间")]
    public float ContinueSearchTime;
    protected float m_passedSearchTime = 0;
    /// <summary>
    /// The distance to the ability is sampled at most once per 0.25 seconds rather than every
    /// frame.
    /// </summary>
    protected float m_CheckBreakTime = 0.25f;

    /// <summary>
    /// 最大允许返航距离
    /// </summary>
    [Tooltip("最大返航距离")]
    public float MaxReturnDistance;
    protected float m_CurrentDis;
    protected float m_CurrentCheckTime = 0;
    /// <summary>
    /// Starts true, so Waiting does nothing until ReturnToBase arms the backup timer by setting
    /// this to false.
    /// </summary>
    protected bool m_ReturnTimeOver = true;
    protected float m_MaxReturnTime = 5;
    protected float m_CurrentReturnTime;

    /// <summary>
    /// 工作状态
    /// </summary>
    public enum FlightFlagState
    {
        Null,Waiting,Actived
    }

    /// <summary>
    /// 发现过的对象列表，主要是为了防止飞行器们攻击同一个目标，记录后就可以为别的飞行器攻击。
    /// </summary>
    public List<Enemy> DiscoveredObjList = new List<Enemy>();
    /// <summary>
    /// 判断是否跟随目标
    /// </summary>
    [HideInInspector]
    public bool FollowTarget = true;    

    private void Start()
    {
    }

    public void InitData()
    {
        transform.position = MiniACAb.TargetPos;
        MySprite.SetActive(true);
        m_TotalPassedTime = 0;
        m_IfOverTime = false;
        MyRadar.SearchRadius = SearchRadius;
        // InitData does not start the radar; StartSearchWork must be called separately.
        WorkState = FlightFlagState.Actived;
        CurLastTime = MiniACAb.FlightFlagLastTime;
        ReSearchFlag = false;
    }

    /// <summary>
    /// 开始搜寻目标
    /// </summary>
    public void StartSearchWork()
    {
        MyRadar.ClearMyEvent();
        MyRadar.UpdateTargetEvent += OnFindTargetByRadar;
        MyRadar.StartSearchingTarget();
    }

    public void StopSearchWork()
    {
        MyRadar.StopSearchingTarget();
        // Clearing the flag lets a later target death trigger a fresh search.
        ReSearchFlag = false;
    }

    

    private void Update()
    {
        switch (WorkState)
        {
            case FlightFlagState.Waiting:
                {
                    // The flag stays pinned to its parent's origin while the backup timer runs.
                    if(m_ReturnTimeOver == false)
                    {
                        ReturnTimer();
                        transform.localPosition = Vector3.zero;
                    }
                    break;
                }
            case FlightFlagState.Actived:
                {
                    // The lifetime counter sets this flag in one frame, and the return happens in
                    // the next Update.
                    if (m_IfOverTime)
                    {
                        ReturnToBase();
                    }
                    else
                    {
                        //只有当所有飞行器攻击结束后这个才进行计时
                        if (MiniACAb.AllFvHasReleased)
                        {
                            TotalPassedTimeCounter();
                        }
                        //激活状态下寻找运动
                        if (!m_IfOverTime)
                        {
                            if (MiniACAb.AllFvHasReleased)
                            {
                                CheckDistance();
                            }
                            
                            //有跟随对象时
                            if (CurrentTargetObj != null)
                            {                                
                                //目标活着
                                if (TargetObjSc.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
                                {
                                    transform.position = CurrentTargetObj.transform.position;
                                }
                                else
                                {
                                    //重新搜索会覆盖掉目标
                                    if (ReSearchFlag == false)
                                    {
                                        ReSearchFlag = true;
                                        StartSearchWork();
                                    }
                                    
                                }
                            }
                        }
                        
                    }
                    break;
                }
        }
       
    }

    /// <summary>
    /// 计总时器
    /// </summary>
     public void TotalPassedTimeCounter()
     {
         m_TotalPassedTime += Time.deltaTime;
         // With CurLastTime 15, the return is flagged after 15 s of released time and the counter
         // restarts from 0.
         if (m_TotalPassedTime >= CurLastTime)
         {
             m_TotalPassedTime = 0;
             m_IfOverTime = true;
         }
         else
         {
             m_IfOverTime = false;
         } 
     }

    /// <summary>
    /// 雷达搜寻到的最近目标，直接定上目标,并且会终止搜寻过程
    /// </summary>
    /// <param name="objList"></param>
    /// <param name="disList"></param>
    protected void OnFindTargetByRadar(List<GameObject> objList, List<float> disList)
    {
        if (objList.Count > 0)
        {
            // The first entry of the radar's list is taken; no distance comparison is made here.
            CurrentTargetObj = objList[0];
            TargetObjSc = CurrentTargetObj.GetComponent<BasicAvatar>();
            //一旦锁定目标，则给引力器身上的瞄靶器都发送目标
            //调用引力器，让所有的瞄靶器锁定同一个目标
            MiniACAb.ReceiveTargetFromFlag(CurrentTargetObj);
            // Searching stops after the first lock, which also clears ReSearchFlag.
            StopSearchWork();
        }
    }

     public void ReturnToBase()
     {
         WorkState = FlightFlagState.Waiting;
         StopSearchWork();
         transform.position = MiniACAb.transform.position;
         // With worldPositionStays false and localPosition zeroed, the flag ends at the body
         // owner's origin and moves with it.
         transform.SetParent(MiniACAb.MyBodyEqOwner.transform,false);
         transform.localPosition = Vector3.zero;
         MySprite.SetActive(false);
        // Every active vehicle loses both target references before being switched to ReturnToBase.
        for (int i = 0; i < MiniACAb.MyActivedFVList.Count; i++)
        {
            MiniACAb.MyActivedFVList[i].MyTargetObj = null;
            MiniACAb.MyActivedFVList[i].CurTargetEnermy = null;
            MiniACAb.MyActivedFVList[i].ChangeJetState(MiniACFlyingVehicle.FlyVehicleState.ReturnToBase);
        }
         m_TotalPassedTime = 0;
         m_IfOverTime = false;
         //清除数据
         m_CurrentCheckTime = 0;
         m_CurrentReturnTime = 0;
         // Arms the backup ReturnTimer that runs in the Waiting state.
         m_ReturnTimeOver = false;
         m_CurrentDis = 0;
         m_passedSearchTime = 0;
         CurrentTargetObj = null;
     }

     /// <summary>
     /// 检测距离，达到最大返航距离就返回基地
     /// </summary>
     public void CheckDistance()
     {
         // Example: at 60 fps the check fires about every 16 frames, on the first frame after 0.25
         // s has built up.
         if (m_CurrentCheckTime < m_CheckBreakTime)
         {
             m_CurrentCheckTime += Time.deltaTime;
         }
         else
         {
             m_CurrentCheckTime = 0;
             m_CurrentDis = Vector3.Distance(transform.position, MiniACAb.transform.position);
             if (m_CurrentDis >= MaxReturnDistance)
             {
                 // Firing is stopped before the vehicles are sent home.
                 MiniACAb.StopAllFvFire();
                 ReturnToBase();

             }
         }
     }

     /// <summary>
     /// 返航超时的计时器，超时后强制回收小飞机（保底机制）
     /// </summary>
     public void ReturnTimer()
     {
         // After 5 s in Waiting, ForceRecycleAllFv runs once; setting m_ReturnTimeOver stops
         // repeats.
         if (m_CurrentReturnTime < m_MaxReturnTime)
         {
             m_CurrentReturnTime += Time.deltaTime;
         }
         else
         {
             m_ReturnTimeOver = true;
             m_CurrentReturnTime = 0;
             MiniACAb.ForceRecycleAllFv();
         }
     }

     /// <summary>
     /// 如果在讲所有飞行器拉回去之前，引力器放出Fv，代表上次逻辑失败。
     /// </summary>
     public void CancleReturnTimer()
     {
         // Disarms the backup without recycling, so vehicles released again are not force-recycled
         // by an earlier return.
         m_ReturnTimeOver = true;
         m_CurrentReturnTime = 0;
     }
}
