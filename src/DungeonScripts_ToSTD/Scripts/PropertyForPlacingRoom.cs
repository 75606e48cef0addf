/*
 * Tracks, per room prefab type, which sub-variants a level has already placed, so random picks
 * avoid repeats. On Awake, CheckProp clamps the inspector values, then InitPlaceSituation marks
 * every sub-index from 0 to RoomCount-1 as usable for each type. A caller picks a type with
 * RandomRoomPreFirstTypeIndex and a sub-index with RandomRoomPreSecTypeIndex. It then reports the
 * pick through AfterDecidedNormalRoom, which moves that sub-index from usable to placed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PropertyForPlacingRoom:MonoBehaviour
{
    /// <summary>
    /// Placement state for one first type; a reported sub-index moves from CanUseSecIndexList to
    /// PlacedSecIndexList.
    /// </summary>
    public struct SituationOfPlacedRoom
    {
        public int FirstTypeIndex;
        public int SecTypeTotalCount;
        public List<int> PlacedSecIndexList;
        public List<int> CanUseSecIndexList;
    }

    [Serializable]
    public struct DunRoomNumInfo
    {
       public int RoomIndex;//为0表示起始房，>=98表示其他配表类型
       public int RoomCount;
        public bool EffectByAdditionRate;//是否受额外房间率影响
         public Single AdditionRate;//额外房间率
    }
    
    [Header("房间预制体种类个数")]
    [Tooltip("")]
    public List<DunRoomNumInfo> NormalRoomPreNumInfo ;
    

    [Header("Boss房相关")]
    [Tooltip("该关卡可能出现的Boss房List")]
    public List<GameObject> BossRoomPreList;
    [Tooltip("")]
    public GameObject EndRoomPrefab;

    [Header("UnderRoom相关")]
    [Tooltip("特定的UR数量")]
    public int LvSpecURNum;
    [Tooltip("最大特定UR数")]
    public int LimNumOfLvSpecUR = 3;
    [Tooltip("通用型UR数量")]
    public int GeneralURNum;
    [Tooltip("最大通用UR数")]
    public int LimNumOfGeneralUR = 6;
    [Tooltip("本关特定的URPrefab List")]
    public List<GameObject> LvSpecURPreList;

    [Header("主路径1相关")]
    [Tooltip("主路径1长度")]
    public int MainPath1Length = 5;
    [Tooltip("Path1扭曲程度")]
    [Range(0,1)]
    public float Path1TwistValue = 0.5f;

    [Header("房间个数相关")]
    [Tooltip("普通房总个数")]
    public int NormalRoomTargetNum = 13;

    /// <summary>
    /// Built in NormalRoomPreNumInfo order, so FirstTypeIndex equals the list position and is used
    /// directly as an index.
    /// </summary>
    protected List<SituationOfPlacedRoom> PlacedRoomSitu = new List<SituationOfPlacedRoom>();
    /// <summary>
    /// Scratch list that RandomRoomPreFirstTypeIndex refills on each call.
    /// </summary>
    protected List<int> curCanUseFirstTypeIndexList = new List<int>();

    void Awake()
    {
        CheckProp();
    }
    
    public void CheckProp()
    {
        // Clamps the path length to 5..12; for example, 3 becomes 5 and 20 becomes 12.
        if (MainPath1Length > 12)
        {
            MainPath1Length = 12;
        }
        else if (MainPath1Length < 5)
        {
            MainPath1Length = 5;
        }

        // The level-specific limit cannot exceed the prefabs in LvSpecURPreList, and the requested
        // count cannot exceed that limit.
        if (LimNumOfLvSpecUR > LvSpecURPreList.Count)
        {
            LimNumOfLvSpecUR = LvSpecURPreList.Count;
        }
        if (LvSpecURNum > LimNumOfLvSpecUR)
        {
            LvSpecURNum = LimNumOfLvSpecUR;
        }
        if (LimNumOfGeneralUR > 7)
        {
            LimNumOfGeneralUR = 7;
        }
        if (GeneralURNum > LimNumOfGeneralUR)
        {
            GeneralURNum = LimNumOfGeneralUR;
        }
        // With the defaults, 6 + 3 = 9 is below the target of 13, so nothing changes; if the
        // limits reach the target, both drop to 2.
        if (LimNumOfGeneralUR + LimNumOfLvSpecUR >= NormalRoomTargetNum)
        {
            LimNumOfGeneralUR = 2;
            LimNumOfLvSpecUR = 2;
        }

        //检测房间个数设置
        InitPlaceSituation();
       
    }

    protected void InitPlaceSituation()
    {
       
        List<int> delList = new List<int>();
        for (int i = 0;i < NormalRoomPreNumInfo.Count;i++)
        {
            // Each kept entry's RoomIndex is overwritten with its position and RoomCount is capped
            // at 99. Since the entry is a struct, the edited copy must be written back.
            if (i <= 98)
            {
                DunRoomNumInfo tmp = new DunRoomNumInfo();
                tmp = NormalRoomPreNumInfo[i];
                tmp.RoomIndex = i;
                tmp.RoomCount = tmp.RoomCount > 99 ? 99 : tmp.RoomCount;
                NormalRoomPreNumInfo[i] = tmp;
            }
            else
            {
                delList.Add(i);
            }
        }
        for(int i = 0;i < delList.Count; i++)
        {
            NormalRoomPreNumInfo.RemoveAt(delList[i]);
        }

        PlacedRoomSitu.Clear();
        // si is reused, but Add stores a copy, so fresh lists are made each pass and no entries
        // share lists; RoomCount 3 gives usable {0,1,2}.
        SituationOfPlacedRoom si = new SituationOfPlacedRoom() ;      
        for(int i = 0;i < NormalRoomPreNumInfo.Count; i++)
        {
           si.FirstTypeIndex = NormalRoomPreNumInfo[i].RoomIndex;
            si.SecTypeTotalCount = NormalRoomPreNumInfo[i].RoomCount;
            si.PlacedSecIndexList =new List<int>();
            si.CanUseSecIndexList = new List<int>();
            for(int j = 0;j < si.SecTypeTotalCount;j++)
            {
                si.CanUseSecIndexList.Add(j);
            }         
            PlacedRoomSitu.Add(si);          
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 随机决定Prefab的FirstTypeIndex
    /// </summary>
    /// <returns></returns>
    public int RandomRoomPreFirstTypeIndex()
    {
        // Returns a random type that still has unplaced sub-indices, or -1 if none remain. For
        // example, totals {2,0,1} with placed counts {2,0,0} leave only type 2. The integer
        // Random.Range excludes its upper bound.
        curCanUseFirstTypeIndexList.Clear();
        for (int i = 0; i < PlacedRoomSitu.Count; i++)
        {
            if ( PlacedRoomSitu[i].PlacedSecIndexList.Count < PlacedRoomSitu[i].SecTypeTotalCount)
            {
                curCanUseFirstTypeIndexList.Add(PlacedRoomSitu[i].FirstTypeIndex);
            }
        }
        if (curCanUseFirstTypeIndexList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, curCanUseFirstTypeIndexList.Count);
            return curCanUseFirstTypeIndexList[index] ;
        }
        return -1;
    }

    public int RandomRoomPreSecTypeIndex(int firstTypeIndex)
    {
        // Returns a random unused sub-index, or -1 when none remain. Nothing is recorded here; the
        // caller must report the pick through AfterDecidedNormalRoom.
        if (PlacedRoomSitu[firstTypeIndex].CanUseSecIndexList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, PlacedRoomSitu[firstTypeIndex].CanUseSecIndexList.Count);
            return PlacedRoomSitu[firstTypeIndex].CanUseSecIndexList[index];
        }
        return -1;
    }

    /// <summary>
    /// 在DungeonGenerator中决定普通房间之后，同步更新本关卡各个房间的摆放率；
    /// Note: FirstIndex与DungenGenerator中的父类房间类型统一
    /// </summary>
    /// <param name="firstTypeIndex"></param>
    /// <param name="secTypeIndex"></param>
    public void AfterDecidedNormalRoom(int firstTypeIndex,int secTypeIndex)
    {
        // The Contains checks make a repeated report of the same sub-index do nothing further, and
        // the copy is stored back into the list.
        SituationOfPlacedRoom tp = new SituationOfPlacedRoom();
        tp = PlacedRoomSitu[firstTypeIndex];
        if(!tp.PlacedSecIndexList.Contains(secTypeIndex))
        {
            tp.PlacedSecIndexList.Add(secTypeIndex);
        }
        if(tp.CanUseSecIndexList.Contains(secTypeIndex))
        {
            tp.CanUseSecIndexList.Remove(secTypeIndex);
        }
        PlacedRoomSitu[firstTypeIndex] = tp;
    }

    public GameObject DecideBossRoomPrefab()
    {
        // With no boss prefabs configured the result is null; otherwise it is a uniformly random
        // entry.
        if(BossRoomPreList.Count == 0)
        {
            return null;
        }
        int index = UnityEngine.Random.Range(0, BossRoomPreList.Count);
        return BossRoomPreList[index];
    }
}
