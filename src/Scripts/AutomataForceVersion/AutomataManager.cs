/*
 * Central controller for summoned automata that follows the player and drives them. InitAmManager
 * must run first: it caches the player, both spawn pools and the summon limit, and sets
 * CanWorkFlag so LateUpdate pins this object to the player each frame. Actions registered through
 * AddUpdatingAct are ticked from Update with the frame's delta time until they are removed or
 * cleared on player death. SpawnTheAutomata builds automata from a pool, while follow anchors and
 * orbit slots are handed to follower and satellite actions, which keep the returned transform or
 * list for their own movement.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class AutomataManager : MonoBehaviour
{
    /// <summary>
    /// Set by InitAmManager; LateUpdate reads it, so the manager has to be initialised before it
    /// runs.
    /// </summary>
    [HideInInspector]
    public Player PlayerSc;

    /// <summary>
    /// Source of automaton instances in SpawnTheAutomata; set from the game manager in
    /// InitAmManager.
    /// </summary>
    protected PathologicalGames.SpawnPool m_AMPool;         //AM的生成池
    /// <summary>
    /// Supplies the follow anchor objects and takes them back in DespawnFollowAnchor.
    /// </summary>
    protected PathologicalGames.SpawnPool m_GPCompPool;     //自行写的物体生成池

    //此次出现的自动机对象
    [HideInInspector]
    public Automata SpawnedAMThisTime;

    //是否能执行操作，
    //用于限制技能CD刚好转好时转至玩家时执行的逻辑
    [HideInInspector]
    public bool CanWorkFlag;    

    //当前的召唤数量限制
    [HideInInspector]
    public int CurAMNumLim;

    /// <summary>
    /// Base summon limit; every assignment to CurAMNumLim is derived from this value, never from
    /// the current limit.
    /// </summary>
    [HideInInspector]
    public int OriAMNumLim = 30;

    [Tooltip("跟随型AM总组别")]
    public Transform AttendentAmGroupTrans;

    [Tooltip("跟随锚点空物体")]
    public Transform FollowAnchorPre;
    [Tooltip("玩家上方跟随基点")]
    public Transform TopFollowBaseTrans;
    /// <summary>
    /// Half-width and half-height of the random box around the top base point; the front and back
    /// pairs below play the same role for their base points.
    /// </summary>
    protected float TopFollowAreaOffsetX = 1.2f;
    protected float TopFollowAreaOffsetY = 0.75f;
    [Tooltip("玩家前方跟随基点")]
    public Transform FrontFollowBaseTrans;
    protected float FrontFollowAreaOffsetX = 0.6f;
    protected float FrontFollowAreaOffsetY = 0.93f;
    [Tooltip("玩家后方跟随基点")]
    public Transform BackFollowBaseTrans;
    protected float BackFollowAreaOffsetX = 0.6f;
    protected float BackFollowAreaOffsetY = 0.99f;
    /// <summary>
    /// Scratch values reused by RandomAssignAnchorForAm; they only hold the most recent offset and
    /// anchor.
    /// </summary>
    protected Vector3 m_RandomFollowTransLocPos;
    protected Transform m_FollowAnchor;

 


    [Tooltip("卫星型Am 组")]
    public Transform AmSatelliteGroup;
    /// <summary>
    /// Indexed directly by OrbitalIndex in AssignRandomPosOnOrbital, so with orbits 1 to 3 it needs
    /// at least four entries, and entry 0 is not read for them.
    /// </summary>
    [Tooltip("公转半径list")]
    public List<float> RevolutionRadiusList;

    /// <summary>
    /// Automata placed on orbit 1; AssignRandomPosOnOrbital adds to this list and hands the same
    /// list object to the satellite action, so both see later changes.
    /// </summary>
    [HideInInspector]
    public List<Automata> SatellitesInOrbital01 = new List<Automata>();
    [HideInInspector]
    public List<Automata> SatellitesInOrbital02 = new List<Automata>();
    [HideInInspector]
    public List<Automata> SatellitesInOrbital03 = new List<Automata>();

    /// <summary>
    /// Angular step between satellite slots in degrees; with 10 there are 360 / 10 = 36 slots per
    /// orbit.
    /// </summary>
    protected float m_RandomAnglePerUnit = 10.0f;
    protected int m_AllocationNumLim;

    private float m_curDeltaTime;

    /// <summary>
    /// Actions ticked every frame by Update; AddUpdatingAct keeps the entries unique.
    /// </summary>
    public List<BasicAutomataAction> m_UpdatingActionList = new List<BasicAutomataAction>();

    public void ReInitAMMaxNum()
    {
        CurAMNumLim = OriAMNumLim;
    }

    /// <summary>
    /// Offsets from the base limit rather than the current one, so effects do not stack: with
    /// OriAMNumLim 30, ChangeAMMaxNum(5) gives 35, and calling it again with 5 still gives 35.
    /// </summary>
    public void ChangeAMMaxNum(int effectValue)
    {
        CurAMNumLim = OriAMNumLim + effectValue;
    }

    /// <summary>
    /// 初始化数据的方法
    /// </summary>
    public void InitAmManager()
    {
        PlayerSc = MetalMindGameManager.PlayerSc;

        // Slot count per orbit, truncated after the division: 360 / 10.0 = 36.
        m_AllocationNumLim = (int)(360 / m_RandomAnglePerUnit);

        m_AMPool = MetalMindGameManager.GMInstance.AutomataPool;
        m_GPCompPool = MetalMindGameManager.GMInstance.GPComponentPool;
        CanWorkFlag = true;

        // Places the manager on the player at once; LateUpdate keeps it there afterwards.
        this.transform.position = MetalMindGameManager.GMInstance.PlayerObj.transform.position;

        CurAMNumLim = OriAMNumLim;
    }

    /// <summary>
    /// 在玩家死亡时需要执行的函数
    /// </summary>
    public void OnPlayerDead()
    {
        // Drops every registered action at once; the actions themselves are not notified.
        m_UpdatingActionList.Clear();
    }

    /// <summary>
    /// 将指定的自动机执行的action添加至待需要被更新的AutomataManager中的法
    /// </summary>
    /// <param name="action"></param>
    public void AddUpdatingAct(BasicAutomataAction action)
    {
        // The Contains check keeps an action from being ticked twice per frame if it registers
        // again.
        if(!m_UpdatingActionList.Contains(action))
        {
            m_UpdatingActionList.Add(action);
        }
    }

    /// <summary>
    /// 将指定的自动机执行的action移除至将被更新的AutomataManager中的法
    /// </summary>
    /// <param name="action"></param>
    public void RemoveUpdatingAct(BasicAutomataAction action)
    {
        if (m_UpdatingActionList.Contains(action))
        {
            m_UpdatingActionList.Remove(action);
        }
    }

    /// <summary>
    /// 仅对处于工作状态，
    /// 卫星式的AM和远端跳跃攻击的AM进行管理，
    /// 地面跟随型AM从属于玩家，
    /// 因此不需要Update方法进行管理
    /// </summary>
    private void Update()
    {
        // One delta is read per frame and shared by all actions, so they all advance by the same
        // time.
        m_curDeltaTime = Time.deltaTime;
        for(int i =0;i<m_UpdatingActionList.Count;i++)
        {
            m_UpdatingActionList[i].OnUpdateFunction(m_curDeltaTime);
        }
    }

    /// <summary>
    /// 此方法用于始终保证该总接收器的位置总能追随人物的位置
    /// </summary>
    private void LateUpdate()
    {
        if (CanWorkFlag)
        {
            // LateUpdate runs after every Update of the frame, so this takes the player's position
            // for the current frame.
            this.transform.position = PlayerSc.transform.position;
        }
    }

    /// <summary>
    /// 根据自动机对象预制体生成自动机类对象的方法
    /// </summary>
    /// <param name="amPrefab">预制体</param>
    /// <param name="summoner">生成者</param>
    /// <returns></returns>
    public Automata SpawnTheAutomata<T>(GameObject amPrefab,T summoner)
    {
        // The steps run in a fixed order: spawn from the pool, InitAutomata with the summoner,
        // then SetSpawnPos and AMCalledOut. SpawnedAMThisTime is overwritten on each call and
        // holds only the latest automaton.
        SpawnedAMThisTime = m_AMPool.Spawn(amPrefab).GetComponent<Automata>();
        SpawnedAMThisTime.InitAutomata(summoner);
        SpawnedAMThisTime.SetSpawnPos();
        SpawnedAMThisTime.AMCalledOut();
        return SpawnedAMThisTime;
    }

    /// <summary>
    /// 为召唤物随机分配一个目标位置点的方法
    /// 1表示在上方，
    /// 2表示在后方，
    /// 3表示在前方
    /// </summary>
    /// <param name="aafa"></param>
    public void RandomAssignAnchorForAm(AutomataAttendantFollowAction aafa)
    {
        // Top is the default, so an anchor type outside the three cases uses the top base point
        // and offsets.
        Transform fatherNode = TopFollowBaseTrans;
        float baseXOffset = TopFollowAreaOffsetX;
        float baseYOffset = TopFollowAreaOffsetY;
        switch (aafa.FollowAnchorType)
        {
            case AutomataAttendantFollowAction.TypeOfFollowAnchor.Top:
                fatherNode = TopFollowBaseTrans;
                baseXOffset = TopFollowAreaOffsetX;
                baseYOffset = TopFollowAreaOffsetY;
                break;
            case AutomataAttendantFollowAction.TypeOfFollowAnchor.Front:
                fatherNode = FrontFollowBaseTrans;
                baseXOffset = FrontFollowAreaOffsetX;
                baseYOffset = FrontFollowAreaOffsetY;
                break;
            case AutomataAttendantFollowAction.TypeOfFollowAnchor.Back:
                fatherNode = BackFollowBaseTrans;
                baseXOffset = BackFollowAreaOffsetX;
                baseYOffset = BackFollowAreaOffsetY;
                break;
        }
        // The anchor lands at a random point in a box around the base point; for Top, x falls in
        // -1.2..1.2 and y in -0.75..0.75, with z kept at 0.
        float tempX = Random.Range(-baseXOffset, baseXOffset);
        float tempY = Random.Range(-baseYOffset, baseYOffset);
        m_RandomFollowTransLocPos = new Vector3(tempX,tempY, 0);
        // The anchor is parented to the base point before its local position is set, so the random
        // offset is relative to that base; the action receives it, and DespawnFollowAnchor puts it
        // back into the same pool.
        m_FollowAnchor = m_GPCompPool.Spawn(FollowAnchorPre);
        m_FollowAnchor.parent = fatherNode;
        m_FollowAnchor.localPosition = m_RandomFollowTransLocPos;
        aafa.RecieveMyFollowAnchor(m_FollowAnchor);
    }

    /// <summary>
    /// 召唤物销毁范围店的方法
    /// </summary>
    /// <param name="anchor"></param>
    public void DespawnFollowAnchor(Transform anchor)
    {
        m_GPCompPool.Despawn(anchor);
    }

    /// <summary>
    /// 为随机分配卫星轨道上Am位置的方法
    /// </summary>
    /// <param name="afa"></param>
    public void AssignRandomPosOnOrbital(AutomataSatelliteFollowAction afa)
    {
        //1.先根据卫星对象AM的卫星编轨号得到它所属的公转轨道半径是多少
        //2.用哪个轨道的列表
        List<Automata> curAmList = new List<Automata>();
        // Orbit indices other than 1 to 3 leave curAmList as a fresh list that the manager does
        // not keep.
        switch (afa.OrbitalIndex)
        {
            case 1:
                curAmList = SatellitesInOrbital01;
                break;
            case 2:
                curAmList = SatellitesInOrbital02;
                break;
            case 3:
                curAmList = SatellitesInOrbital03;
                break;
        }
        float radius = RevolutionRadiusList[afa.OrbitalIndex];

        //3.根据轨道上随机分配的槽位数量得到随机的分配范围，
        //再根据随机的数值乘以每个槽位
        //可以得到该AM大致的Postion
        Vector3 targetPos;
        // Random.Range with ints excludes the upper bound, so randomNum is 0..35 and angle is a
        // multiple of 10 from 0 to 350 degrees.
        int randomNum = Random.Range(0, m_AllocationNumLim);
        float angle = randomNum * m_RandomAnglePerUnit;
        // A point at distance radius straight up is rotated about the z axis; for example,
        // randomNum 9 gives 90 degrees, and radius 2 yields localPosition (-2, 0, 0).
        targetPos = Vector3.up * radius;
        targetPos = Quaternion.AngleAxis(angle, Vector3.forward) * targetPos;
        // Parenting to the satellite group makes targetPos relative to that group, which is also
        // given to the action as its rotation centre.
        afa.RelativeAutomata.transform.parent = AmSatelliteGroup;
        afa.RelativeAutomata.transform.localPosition = targetPos;

        //4.将此次的数据记录添加至“处于相应轨道的AM的列表”
        curAmList.Add(afa.RelativeAutomata);

        //5.记录公转的标准原点对象和自己的轨道AM列表
        afa.RotateCenter = AmSatelliteGroup;
        afa.MyOrbitalAMList = curAmList;

    }

    public void TransportWithPlayer(Vector3 pos)
    {

    }
}
