/*
 * Runs one dungeon room that is spawned from a pool, gathers its child areas, doors, sortable
 * objects, animated gizmos and traps, and is wired to neighbouring rooms on an integer grid.
 * Direction indices 0, 1, 2 and 3 mean up, down, left and right in every list, array and switch.
 * During generation, GetAroundCoordinate must run first, then OpenTheWay for each linked side (on
 * both rooms), before AssignLinkedNewArea and InitRoomData read the new areas it activated. At
 * play time OnPlayerEnterRoom and OnExitRoom swap masks, sorting, animators and traps, and
 * OnMyEnemyDie drives wave spawning until ClearThisRoom opens doors, drops loot and notifies the
 * dungeon generator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using Pixeye.Unity;

public class DungeonRoom : MonoBehaviour
{
    /// <summary>
    /// Render sorting orders per layer, rising from the first ground tile (-15) to the upper door
    /// (-7). The top wall uses 501 so it draws above everything else. In Unity a lower sorting
    /// order draws behind a higher one.
    /// </summary>
    protected int m_GroundTile01RdSort = -15;
    protected int m_GroundTile02RdSort = -14;
    protected int m_GroundTile03RdSort = -13;
    protected int m_GroundTile04RdSort = -12;
    protected int m_GorundThingRdSort = -11;
    protected int m_UpWallRdSort = -10;
    protected int m_UpWallThingRdSort = -9;
    protected int m_ShadowRdSort = -8;
    protected int m_UpDoorRdSort = -7;
    protected int m_TopWallRdSort = 501;


    /// <summary>
    /// Cached from the game manager in InitWhenSpawned.
    /// </summary>
    protected Player ThePlayer;

    [TooltipAttribute("房间类别")]
    [HeaderAttribute("总设定相关")]
    public DungeonRoom.ClassOfRoom RoomClass;

    /// <summary>
    /// The pools and camera below are looked up again from the global managers on every spawn.
    /// RoomComponentPool is the one PlaceTheDoor spawns doors from.
    /// </summary>
    [HideInInspector]
    public SpawnPool RoomComponentPool;
    [HideInInspector]
    public SpawnPool EnemyPool;
    [HideInInspector]
    public SpawnPool EnemyProjectilePool;
    [HideInInspector]
    public SpawnPool EffectPool;
    protected CameraController MainCamera;

    [TooltipAttribute("房间尺寸")]
    public DungeonRoom.SizeTypeOfRoom RoomSizeType;

    /// <summary>
    /// Grid position as [x, y]. The Coord_* neighbours stay {0, 0} until GetAroundCoordinate
    /// derives them from this value.
    /// </summary>
    [HideInInspector]
    public int[] Coordinate = new int[2];
    [HideInInspector]
    public int[] Coord_Up = new int[2];
    [HideInInspector]
    public int[] Coord_Down = new int[2];
    [HideInInspector]
    public int[] Coord_Left = new int[2];
    [HideInInspector]
    public int[] Coord_Right = new int[2];
    /// <summary>
    /// Reset to 0 whenever the room is spawned.
    /// </summary>
    [HideInInspector]
    public int PathCostToOriginRoom;
    [HideInInspector]
    public int[] SortIndex = new int[2];

    [TooltipAttribute("门口原区域父节点")]
    public Transform DoorOriAreaParent;
    [TooltipAttribute("门口新区域父节点")]
    public Transform DoorNewAreaParent;
    /// <summary>
    /// Both lists are indexed by direction, so the children of DoorOriAreaParent and
    /// DoorNewAreaParent must be ordered up, down, left, right.
    /// </summary>
    [HideInInspector]
    public List<GameObject> DoorOriginAreaGoList;
    [HideInInspector]
    public List<GameObject> DoorNewAreaGoList;

    [TooltipAttribute("所有门父节点")]
    public Transform DoorTransParent;
    /// <summary>
    /// Anchor transforms that placed doors are parented to. They are taken from the four children
    /// of DoorTransParent in up, down, left, right order.
    /// </summary>
    protected Transform UpDoorTrans;
    protected Transform DownDoorTrans;
    protected Transform LeftDoorTrans;
    protected Transform RightDoorTrans;
    /// <summary>
    /// Rebuilt by GetMyDoorPath before each door load, so it only holds the path of the last door
    /// placed.
    /// </summary>
    protected string DoorPrefabPath = "Dungeon/RoomComponents/";

    [HideInInspector]
    public Door UpDoor;
    [HideInInspector]
    public Door DownDoor;
    [HideInInspector]
    public Door LeftDoor;
    [HideInInspector]
    public Door RightDoor;

    /// <summary>
    /// Directions already opened by OpenTheWay.
    /// </summary>
    [HideInInspector]
    public List<int> CurOpenedLinkIndex = new List<int>();
    /// <summary>
    /// Directions that are still free to link. The list starts as all four and shrinks when a side
    /// is opened or when CheckCanLinkDirection finds a room already on that side.
    /// </summary>
    [HideInInspector]
    public List<int> CurCanLinkIndexList = new List<int>() { 0, 1, 2, 3 };

    [HideInInspector]
    public DungeonRoom LinkedUpRoom;
    [HideInInspector]
    public DungeonRoom LinkedDownRoom;
    [HideInInspector]
    public DungeonRoom LinkedLeftRoom;
    [HideInInspector]
    public DungeonRoom LinkedRightRoom;
    /// <summary>
    /// Per-direction slots, recreated with four entries on every spawn.
    /// </summary>
    [HideInInspector]
    public DungeonRoom[] LinkedDungRoomArray;
    [HideInInspector]
    public RoadGroup[] ExpandedRoadArray;
    [HideInInspector]
    public RoadGroup[] AllLinkedRoadArray;

    [TooltipAttribute("原始需排序物体的父节点List")]
    public List<Transform> OriSortObjParentGroup;
    [TooltipAttribute("原始场景带动画的Gizmos父节点List")]
    public List<Transform> OriAnimedGizParentGroup;
    [TooltipAttribute("所有陷阱父节点List")]
    public List<Transform> TrapParentGroup;

    [TooltipAttribute("房间地面判定Collider组")]
    public List<Collider> RoomGroundCollList;

    /// <summary>
    /// New areas made active by OpenTheWay. InitRoomData combines them with the unopened original
    /// areas to build ActivedRoomAreaList.
    /// </summary>
    [HideInInspector]
    public List<RoomNewArea> ActivedNewAreaList = new List<RoomNewArea>();
    [HideInInspector]
    public List<ChangableRoomArea> ActivedRoomAreaList = new List<ChangableRoomArea>();
    /// <summary>
    /// The active new area on each side, or null if that side was never opened. AssignLinkedNewArea
    /// reads the opposite one on the neighbouring room.
    /// </summary>
    [HideInInspector]
    public RoomNewArea ActivedUpNewArea;
    [HideInInspector]
    public RoomNewArea ActivedDownNewArea;
    [HideInInspector]
    public RoomNewArea ActivedLeftNewArea;
    [HideInInspector]
    public RoomNewArea ActivedRightNewArea;

    [Foldout("房间清理属性相关", true)]
    [TooltipAttribute("房间一开始是否就处于Clear状态")]
    public bool IfClearedAtBegin;
    /// <summary>
    /// Set on the first OnPlayerEnterRoom and by ClearThisRoom.
    /// </summary>
    public bool HasBeenExplored;
    /// <summary>
    /// Reset from IfClearedAtBegin in InitRoomData. While it is false, the room locks its doors on
    /// entry and counts kills.
    /// </summary>
    public bool IsCleared;
    public bool CurIfPlayerInRoom;
    [Foldout("房间清理属性相关", false)]
    [TooltipAttribute("房间清理完毕时是否自动开门")]
    public bool IfAutoOpenDoorOnCleared = true;

    /// <summary>
    /// Living enemies of this room. Its count drives the next-wave trigger, the clear check and the
    /// battle check.
    /// </summary>
    public List<Enemy> CurRoomAliveEnemyList = new List<Enemy>();
    /// <summary>
    /// Turned off by ClearThisRoom, ClearRoomFunctionally and SuspendSpawningEnemy, which stops
    /// CheckIfNextWaveOrCleared from starting another wave.
    /// </summary>
    [HideInInspector]
    public bool SpawnNewEnemyPermission = true;
    public List<BasicObj> NeedSortRenderObjList = new List<BasicObj>();
    /// <summary>
    /// Holds only the up and down doors placed by PlaceTheDoor. Their sorting is toggled apart from
    /// the rest of the room.
    /// </summary>
    [HideInInspector]
    public List<BasicObj> VDoorList = new List<BasicObj>();
    [HideInInspector]
    public List<BasicGizmos> RoomAnimedGizmosList = new List<BasicGizmos>();
    [HideInInspector]
    public List<BasicTrap> RoomTrapList = new List<BasicTrap>();

    /// <summary>
    /// Output of DecideRoomGroundPos. The method stores its result here instead of returning it.
    /// </summary>
    protected Vector3 RandomRoomGroundPos;
    protected LayerMask ObstacleLayer;
    /// <summary>
    /// Upper limit on the random tries DecideRoomGroundPos makes before it falls back to the target
    /// position.
    /// </summary>
    protected int m_maxDecideTimes = 100;
    protected int m_curDecideTimes;
    protected float m_CenterExpandRadius = 15;
    protected float m_GroundPosCollRadius;
    /// <summary>
    /// Length of the ground probe ray. It starts this far along -z from the candidate point and is
    /// cast back along +z.
    /// </summary>
    protected float m_GroundDetectHeight = 20;

    [TooltipAttribute("传送器")]
    public TransportMachine MyTPM;

    /// <summary>
    /// Prefab and value of the out-of-battle speed buff, read from BuffPrefabBase on spawn and
    /// given to the player by ClearThisRoom.
    /// </summary>
    protected GameObject OutBattleSpdBuffPre;
    protected float OutBattleSpdBuffV;

    [TooltipAttribute("地下房的传送器")]
    public UnderRoomPortal URPortal;


    [Foldout("敌人生成相关", true)]
    [HeaderAttribute("生成敌人Action")]
    [TooltipAttribute("生成各波次指定敌人的Action")]
    public List<RoomActions.SpawnSpecificWaveEnemy> SpawnSpecWaveEActList;
    /// <summary>
    /// Waves actually used this run: the wave actions whose level requirement is met, kept in their
    /// configured order.
    /// </summary>
    public List<RoomActions.SpawnSpecificWaveEnemy> DecidedSpawnWaveEActList = new List<RoomActions.SpawnSpecificWaveEnemy>();
    /// <summary>
    /// -1 means no wave has started. SpawnFirstWaveEnemy sets it to 0 and SuspendSpawningEnemy
    /// resets it to -1.
    /// </summary>
    [HideInInspector]
    public int CurEnemyWaveIndex = -1;

    /// <summary>
    /// Kill tallies, raised in AddKilledEnemyCount only while the room is not cleared.
    /// </summary>
    [HideInInspector]
    public int TotalKilledEnemyNum;
    [HideInInspector]
    public int TotalKilledEliEnemyNum;
    [Foldout("敌人生成相关", false)]
    [HideInInspector]
    public int TotalKilledNorEnemyNum;



    [Foldout("Loot相关", true)]
    [TooltipAttribute("房间所有可用的战利品生成action")]
    public List<RActSpawnLoot> RoomLootActList;
    /// <summary>
    /// RoomLootActList split by loot class in InitRoomActions. DecideAllLoot takes entries from the
    /// front of these lists.
    /// </summary>
    [HideInInspector]
    public List<RActSpawnLoot> OriEqLootActList;
    [HideInInspector]
    public List<RActSpawnLoot> OriCurrLootActList;
    [HideInInspector]
    public List<RActSpawnLoot> OriPAbLootActList;

    [TooltipAttribute("掉落数量决定方式")]
    public TypeOfLootDropNum LootDropNumType;
    /// <summary>
    /// Per-class picks made by DecideAllLoot. DecidedLootActList collects all of them in equipment,
    /// currency, PAb order.
    /// </summary>
    protected List<RActSpawnLoot> DecidedEqLootActList = new List<RActSpawnLoot>();
    protected List<RActSpawnLoot> DecidedCurrLootActList = new List<RActSpawnLoot>();
    protected List<RActSpawnLoot> DecidedPAbLootActList = new List<RActSpawnLoot>();
    [Foldout("Loot相关", false)]
    public List<RActSpawnLoot> DecidedLootActList = new List<RActSpawnLoot>();



    [TooltipAttribute("不在当前房间时的遮罩相关")]
    [HeaderAttribute("")]
    public GameObject RoomMask;
    [HideInInspector]
    public int LootBoxNum;


    #region 房间基础信息及状态初始化相关

    /// <summary>
    /// PathologicalGames pools call this when they hand the room out. The obstacle mask is cached
    /// here because DecideRoomGroundPos needs it, and the room mask is shown so the room stays
    /// hidden until the player enters it.
    /// </summary>
    protected virtual void OnSpawned()
    {
        ObstacleLayer = LayerMask.GetMask("Obstacle");

        ToggleRoomMask(true);

        InitWhenSpawned();
    }
    /// <summary>
    /// Hides the under-room portal position tip when the pool takes the room back.
    /// </summary>
    protected virtual void OnDespawned()
    {
        if (URPortal != null) {
            URPortal.ClosePosTip();
        }
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void AssignRenderSortIndex()
    {
    }



    /// <summary>
    /// Pooled rooms are reused, so every list and door reference is cleared before it is refilled
    /// from the scene children. That way a respawn does not inherit the areas, doors or sorted
    /// objects of a previous use.
    /// </summary>
    protected virtual void InitWhenSpawned()
    {
        ThePlayer = MetalMindGameManager.PlayerSc;
        RoomComponentPool = MMDungeonGenerator.MMDGIns.RoomComponentPool;
        EnemyPool = MetalMindGameManager.GMInstance.EnemyPool;
        EnemyProjectilePool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
        EffectPool = MetalMindGameManager.GMInstance.EffectPool;
        MainCamera = MetalMindGameManager.GMInstance.MainCamControl;

        DoorOriginAreaGoList.Clear();
        DoorNewAreaGoList.Clear();
        ActivedNewAreaList.Clear();
        ActivedRoomAreaList.Clear();

        ActivedUpNewArea = null;
        ActivedDownNewArea = null;
        ActivedLeftNewArea = null;
        ActivedRightNewArea = null;

        DoorPrefabPath = "Dungeon/RoomComponents/";
        UpDoor = null;
        DownDoor = null;
        LeftDoor = null;
        RightDoor = null;
        VDoorList.Clear();
        NeedSortRenderObjList.Clear();

        RoomAnimedGizmosList.Clear();

        //***开始时可在场景编辑时，直接放置 Room.transform 下的组件， 则这些变为原始 Sorting组件， 而可变 Sorting组件 会在开门时和当前房间link房间Spawn出来

        if (DoorOriAreaParent != null) {
            // Each child of both area parents must carry a ChangableRoomArea, because its
            // MyDungRoom is set without a null check.
            for (int a = 0; a < DoorOriAreaParent.childCount; ++a) {
                DoorOriginAreaGoList.Add(DoorOriAreaParent.GetChild(a).gameObject);
                DoorOriAreaParent.GetChild(a).GetComponent<ChangableRoomArea>().MyDungRoom = this;
            }
        }
        if (DoorNewAreaParent != null) {
            for (int a = 0; a < DoorNewAreaParent.childCount; ++a) {
                DoorNewAreaGoList.Add(DoorNewAreaParent.GetChild(a).gameObject);
                DoorNewAreaParent.GetChild(a).GetComponent<ChangableRoomArea>().MyDungRoom = this;
            }
        }

        // The anchors are taken only when there are exactly four children. Otherwise the fields
        // keep whatever they held before.
        if (DoorTransParent != null && DoorTransParent.childCount == 4) {
            UpDoorTrans = DoorTransParent.GetChild(0);
            DownDoorTrans = DoorTransParent.GetChild(1);
            LeftDoorTrans = DoorTransParent.GetChild(2);
            RightDoorTrans = DoorTransParent.GetChild(3);
        }

        // Every child of these parents must carry a BasicObj. The child is added to the sort list
        // and bound to this room without a null check.
        if (OriSortObjParentGroup.Count > 0) {
            for (int i1 = 0; i1 < OriSortObjParentGroup.Count; ++i1) {
                for (int i2 = 0; i2 < OriSortObjParentGroup[i1].childCount; ++i2) {
                    var sortObj = OriSortObjParentGroup[i1].GetChild(i2).GetComponent<BasicObj>();
                    NeedSortRenderObjList.Add(sortObj);
                    sortObj.AssignRelativeRoom(this);
                }
            }
        }
        // Unlike the sort parents, children here without a BasicGizmos are skipped.
        if (OriAnimedGizParentGroup.Count > 0) {
            for (int i1 = 0; i1 < OriAnimedGizParentGroup.Count; ++i1) {
                for (int i2 = 0; i2 < OriAnimedGizParentGroup[i1].childCount; ++i2) {
                    var sortObj = OriAnimedGizParentGroup[i1].GetChild(i2).GetComponent<BasicGizmos>();
                    if (sortObj != null) RoomAnimedGizmosList.Add(sortObj);
                }
            }
        }

        // RoomTrapList is not cleared on respawn, so the Contains check keeps a reused room from
        // listing the same trap twice.
        if (TrapParentGroup.Count > 0) {
            for (int i1 = 0; i1 < TrapParentGroup.Count; ++i1) {
                for (int i2 = 0; i2 < TrapParentGroup[i1].childCount; ++i2) {
                    var tempTrap = TrapParentGroup[i1].GetChild(i2).GetComponent<BasicTrap>();
                    if (tempTrap != null && !RoomTrapList.Contains(tempTrap)) {
                        RoomTrapList.Add(tempTrap);
                        tempTrap.AssignRelativeRoom(this);
                    }
                }
            }
        }



        // Fresh four-slot arrays, indexed by direction and filled by AssignLinkedNewArea and the
        // Add* methods.
        LinkedDungRoomArray = new DungeonRoom[4];
        ExpandedRoadArray = new RoadGroup[4];
        AllLinkedRoadArray = new RoadGroup[4];

        CurOpenedLinkIndex.Clear();
        CurCanLinkIndexList = new List<int>() { 0, 1, 2, 3 };
        PathCostToOriginRoom = 0;

        // Every side starts closed. Original areas are shown and new areas are hidden until
        // OpenTheWay swaps them for a direction.
        for (int i = 0; i < DoorOriginAreaGoList.Count; ++i) {
            DoorOriginAreaGoList[i].SetActive(true);
        }
        for (int i = 0; i < DoorNewAreaGoList.Count; ++i) {
            DoorNewAreaGoList[i].SetActive(false);
        }


        if (MyTPM != null) {
            MyTPM.AssignRelativeRoom(this);
        }
        if (URPortal != null) {
            URPortal.AssignRelativeRoom(this);
        }

        OutBattleSpdBuffPre = BuffPrefabBase.Instance.OutBattleSpdBuffPre;
        OutBattleSpdBuffV = BuffPrefabBase.Instance.OutBattleSpdBuffValue;


        //***指定房间内的Action父节点， 并初始化
        InitRoomActions();

    }


    /// <summary>
    /// Must run after all OpenTheWay calls, since it reads ActivedNewAreaList and VDoorList. It
    /// gathers the areas in use and pulls their sortable objects and animated gizmos into the room
    /// lists. Example: with opened sides {0, 3}, sides {1, 2} stay unopened. Original areas 1 and 2
    /// are added first, followed by the new areas for 0 and 3.
    /// </summary>
    public virtual void InitRoomData()
    {
        for(int i0 = 0; i0 < ActivedNewAreaList.Count; ++i0) {
            ActivedNewAreaList[i0].InitNewArea(this);
        }

        for(int i0 = 0; i0 < VDoorList.Count; ++i0) {
            NeedSortRenderObjList.Add(VDoorList[i0]);
        }


        // Starts from all four directions and drops each opened one, leaving the sides whose
        // original area is still in use.
        List<int> tempEmtpyDirList = new List<int>() { 0, 1, 2, 3 };
        for (int i1 = 0; i1 < CurOpenedLinkIndex.Count; ++i1) {
            if (tempEmtpyDirList.Contains(CurOpenedLinkIndex[i1])) {
                tempEmtpyDirList.Remove(CurOpenedLinkIndex[i1]);
            }
        }

        // The original-area list is indexed by direction, so when it is not empty it needs an
        // entry for every unopened side.
        if (DoorOriginAreaGoList.Count != 0) {
            for (int i1 = 0; i1 < tempEmtpyDirList.Count; ++i1) {
                ActivedRoomAreaList.Add(DoorOriginAreaGoList[tempEmtpyDirList[i1]].GetComponent<ChangableRoomArea>());
            }
        }
        for (int i2 = 0; i2 < ActivedNewAreaList.Count; ++i2) {
            ActivedRoomAreaList.Add(ActivedNewAreaList[i2]);
        }


        for ( int i3 = 0; i3 < ActivedRoomAreaList.Count; ++i3) {
            if (ActivedRoomAreaList[i3] != null) {
                ActivedRoomAreaList[i3].AssignRenderSortObj();

                for (int i4 = 0; i4 < ActivedRoomAreaList[i3].NeedRenderSortObjList.Count; ++i4) {
                    NeedSortRenderObjList.Add(ActivedRoomAreaList[i3].NeedRenderSortObjList[i4]);
                }

                for (int i5 = 0; i5 < ActivedRoomAreaList[i3].AreaAnimedGizmosList.Count; ++i5) {
                    RoomAnimedGizmosList.Add(ActivedRoomAreaList[i3].AreaAnimedGizmosList[i5]);
                }
            }
        }

        // The cleared state is reset from the inspector setting and the room is marked unexplored.
        IsCleared = IfClearedAtBegin;
        HasBeenExplored = false;
    }


    //***指定 Action 父节点 并 进行初始化 （如果有）
    protected virtual void InitRoomActions()
    {
        // Each wave action and loot action gets a reference to this room. Loot actions are then
        // sorted into per-class lists.
        for(int i = 0; i < SpawnSpecWaveEActList.Count; ++i) {
            SpawnSpecWaveEActList[i].InitRoomAction(this);
        }

        OriEqLootActList.Clear();
        OriCurrLootActList.Clear();
        OriPAbLootActList.Clear();
        for(int i = 0; i < RoomLootActList.Count; ++i) {
            RoomLootActList[i].InitRoomAction(this);

            // A loot class other than these three goes into no list, so DecideAllLoot never picks
            // it. DecideAndDropLootByIndex can still reach it by index.
            switch(RoomLootActList[i].OriginLootClass)
            {
                case LootManager.ClassOfLoot.Equipment: OriEqLootActList.Add(RoomLootActList[i]); break;
                case LootManager.ClassOfLoot.Currency: OriCurrLootActList.Add(RoomLootActList[i]); break;
                case LootManager.ClassOfLoot.PAb: OriPAbLootActList.Add(RoomLootActList[i]); break;
            }
        }

    }

    

    /// <summary>
    /// Copies every wave action, then drops those whose NeedOfCurWaveLv is above the generator's
    /// current wave level. Example: waves needing 0, 1 and 3 at level 1 leave the first two. The
    /// removals are gathered in a second list first, so the index loop is not run over a list that
    /// is shrinking.
    /// </summary>
    public virtual void DecideTotalEnemyWaveByCurWaveLv()
    {
        DecidedSpawnWaveEActList.Clear();
        for (int i = 0; i < SpawnSpecWaveEActList.Count; ++i) {
            DecidedSpawnWaveEActList.Add(SpawnSpecWaveEActList[i]);
        }

        //***根据 当前波次 确定允许刷出的波次
        List<RoomActions.SpawnSpecificWaveEnemy> tempDelWaveList = new List<RoomActions.SpawnSpecificWaveEnemy>();
        for (int i = 0; i < DecidedSpawnWaveEActList.Count; ++i) {
            if (DecidedSpawnWaveEActList[i].NeedOfCurWaveLv > MMDungeonGenerator.MMDGIns.CurEnemyWaveLevel) {
                tempDelWaveList.Add(DecidedSpawnWaveEActList[i]);
            }
        }
        for (int i = 0; i < tempDelWaveList.Count; ++i) {
            DecidedSpawnWaveEActList.Remove(tempDelWaveList[i]);
        }

    }

    /// <summary>
    /// Binds the object to this room and adds it to the sort list (true) or removes it (false),
    /// never adding it twice. It then switches the object's own render sorting to match.
    /// </summary>
    public virtual void UpdateNeedRenderSortObjList(BasicObj obj, bool toggle)
    {
        obj.RelativeDungRoom = this;

        if (toggle) {
            if (NeedSortRenderObjList.Contains(obj) == false) {
                NeedSortRenderObjList.Add(obj);
            }
        }
        else {
            if (NeedSortRenderObjList.Contains(obj) == true) {
                NeedSortRenderObjList.Remove(obj);
            }
        }

        obj.ToggleRenderSort(toggle);

    }


    public void ToggleRoomMask(bool toggle)
    {
        if (RoomMask != null) {
            RoomMask.SetActive(toggle);
        }
    }

    #endregion



    #region Update

    /// <summary>
    /// Enemy position tips are only checked while the player is inside this room.
    /// </summary>
    protected virtual void Update()
    {
        if (CurIfPlayerInRoom == true && CurRoomAliveEnemyList.Count > 0) {
            for (int i = 0; i < CurRoomAliveEnemyList.Count; ++i) {
                CurRoomAliveEnemyList[i].CheckIfShowPosTip();
            }
        }
    }

    #endregion



    #region Room链接方向相关

    /// <summary>
    /// Derives the four neighbour cells from Coordinate, with up meaning y + 1. Example: (2, 5)
    /// gives up (2, 6), down (2, 4), left (1, 5) and right (3, 5). Each neighbour gets a new array.
    /// </summary>
    public void GetAroundCoordinate()
    {
        Coord_Up = new int[] { Coordinate[0], Coordinate[1] + 1 };
        Coord_Down = new int[] { Coordinate[0], Coordinate[1] - 1 };
        Coord_Left = new int[] { Coordinate[0] - 1, Coordinate[1] };
        Coord_Right = new int[] { Coordinate[0] + 1, Coordinate[1] };
    }

    /// <summary>
    /// Opens one side. The original area is hidden, the new area is shown and recorded, the
    /// direction moves from candidate to opened, and neighbours are pruned. Finally a door is
    /// placed. Both area lists need an entry at toward, and the new area needs a RoomNewArea
    /// component.
    /// </summary>
    public virtual void OpenTheWay(int toward)
    {
        DoorOriginAreaGoList[toward].SetActive(false);
        DoorNewAreaGoList[toward].SetActive(true);
        RoomNewArea tempNewArea = DoorNewAreaGoList[toward].GetComponent<RoomNewArea>();
        ActivedNewAreaList.Add(tempNewArea);


        // Any value outside 0 to 3 sets no per-side field.
        switch (toward)
        {
            case 0: ActivedUpNewArea = tempNewArea; break;
            case 1: ActivedDownNewArea = tempNewArea; break;
            case 2: ActivedLeftNewArea = tempNewArea; break;
            case 3: ActivedRightNewArea = tempNewArea; break;
            default: break;
        }

        CurOpenedLinkIndex.Add(toward);
        if (CurCanLinkIndexList.Contains(toward)) {
            CurCanLinkIndexList.Remove(toward);
        }

        // Pruning runs before the door is placed, so both this room and its neighbours stop
        // offering sides that already touch a room.
        CheckCanLinkDirection();


        PlaceTheDoor(toward);
    }

    //***根据一条可能通路， 重新确认方向
    public void AssignLinkedNewArea(int selfNewAreaDir)
    {
        // The grid cell and own new area for the given side. Any value outside 0 to 3 leaves
        // selfNewArea null.
        RoomNewArea selfNewArea = null;
        int[] coord = new int[2];
        switch (selfNewAreaDir)
        {
            case 0: { selfNewArea = ActivedUpNewArea; coord = Coord_Up; break; }
            case 1: { selfNewArea = ActivedDownNewArea; coord = Coord_Down; break; }
            case 2: { selfNewArea = ActivedLeftNewArea; coord = Coord_Left; break; }
            case 3: { selfNewArea = ActivedRightNewArea; coord = Coord_Right; break; }
        }

        // The neighbour must already exist, and it must have opened its facing side. Otherwise
        // linkedNewArea below is null.
        selfNewArea.LinkedRoom = MMDungeonGenerator.MMDGIns.GetARoomByCoordinate(coord);
        RoomNewArea linkedNewArea = null;

        // The facing area on the neighbour is the opposite side: up pairs with its down, and left
        // with its right. Example: side 2 looks up the room at Coord_Left and reads that room's
        // ActivedRightNewArea.
        switch(selfNewAreaDir)
        {
            case 0:
                {
                    linkedNewArea = selfNewArea.LinkedRoom.ActivedDownNewArea;
                    LinkedUpRoom = selfNewArea.LinkedRoom;
                    LinkedDungRoomArray[0] = selfNewArea.LinkedRoom;
                    break;
                };
            case 1:
                {
                    linkedNewArea = selfNewArea.LinkedRoom.ActivedUpNewArea;
                    LinkedDownRoom = selfNewArea.LinkedRoom;
                    LinkedDungRoomArray[1] = selfNewArea.LinkedRoom;
                    break;
                };
            case 2:
                {
                    linkedNewArea = selfNewArea.LinkedRoom.ActivedRightNewArea;
                    LinkedLeftRoom = selfNewArea.LinkedRoom;
                    LinkedDungRoomArray[2] = selfNewArea.LinkedRoom;
                    break;
                };
            case 3:
                {
                    linkedNewArea = selfNewArea.LinkedRoom.ActivedLeftNewArea;
                    LinkedRightRoom = selfNewArea.LinkedRoom;
                    LinkedDungRoomArray[3] = selfNewArea.LinkedRoom;
                    break;
                };
        }

        // The neighbour's entry point becomes where this area sends the player.
        selfNewArea.LinkedPos = linkedNewArea.PosForEnterRoom;

    }

    /// <summary>
    /// For each remaining candidate side whose cell already holds a room, the side is removed here
    /// and the facing side is removed from that room. Example: at (2, 5) with candidates {1, 2} and
    /// a room at (1, 5), this room loses 2 and that room loses 3. Removals are collected first so
    /// the candidate list is not changed while it is being looped over.
    /// </summary>
    public void CheckCanLinkDirection()
    {
        int[] targetCoord = new int[2];
        List<int> needRemoveList = new List<int>();
        //***房间时下一 Room 的朝向
        int tarRoomLinkInd = 0;

        for (int i = 0; i < CurCanLinkIndexList.Count; ++i)
        {
            switch (CurCanLinkIndexList[i])
            {
                case 0: targetCoord = Coord_Up;  tarRoomLinkInd = 1;  break;
                case 1: targetCoord = Coord_Down; tarRoomLinkInd = 0; break;
                case 2: targetCoord = Coord_Left; tarRoomLinkInd = 3; break;
                case 3: targetCoord = Coord_Right; tarRoomLinkInd = 2; break;
            }

            if (MMDungeonGenerator.MMDGIns.IfTheCoordHasARoom(targetCoord)) {
                needRemoveList.Add(CurCanLinkIndexList[i]);
                var tempRoom = MMDungeonGenerator.MMDGIns.GetARoomByCoordinate(targetCoord);
                if (tempRoom.CurCanLinkIndexList.Contains(tarRoomLinkInd)) {
                    tempRoom.CurCanLinkIndexList.Remove(tarRoomLinkInd);
                }
            }
        }

        for (int i = 0; i < needRemoveList.Count; ++i)
        {
            if (CurCanLinkIndexList.Contains(needRemoveList[i]))
            {
                CurCanLinkIndexList.Remove(needRemoveList[i]);
            }
        }
    }

    /// <summary>
    /// Returns the sides that are neither still linkable nor opened, such as those pruned because a
    /// room sits there. Example: candidates {1} and opened {0} give {2, 3}.
    /// </summary>
    public List<int> FindAroundUnLinkedDir()
    {
        List<int> emptyIndexList = new List<int>() { 0, 1, 2, 3 };
        for (int i = 0; i < CurCanLinkIndexList.Count; ++i) {
            emptyIndexList.Remove(CurCanLinkIndexList[i]);
        }
        for (int i = 0; i < CurOpenedLinkIndex.Count; ++i) {
            emptyIndexList.Remove(CurOpenedLinkIndex[i]);
        }

        return emptyIndexList;
    }


    #endregion




    #region 门实例化与门类型确定相关方法

    /// <summary>
    /// Chooses a door type from the neighbouring room's class, loads that prefab from Resources,
    /// spawns it from the room pool and seats it at the anchor for that side.
    /// </summary>
    protected void PlaceTheDoor(int towardIndex)
    {
        int[] targetCoord = new int[2];
        Transform theDoorTrans = null;

        switch (towardIndex)
        {
            case 0: { targetCoord = Coord_Up; theDoorTrans = UpDoorTrans; break; }
            case 1: { targetCoord = Coord_Down; theDoorTrans = DownDoorTrans; break; }
            case 2: { targetCoord = Coord_Left; theDoorTrans = LeftDoorTrans; break; }
            case 3: { targetCoord = Coord_Right; theDoorTrans = RightDoorTrans; break; }
        }

        // The neighbour is dereferenced at once, so a room must exist on that side.
        var tempRoom = MMDungeonGenerator.MMDGIns.GetARoomByCoordinate(targetCoord);
        var tempDoorType = Door.TypeOfDoor.NormalDoor;

        //***该方向的房间类型
        //***目前只根据 类型 建立 Boss门

        DungeonRoom.ClassOfRoom tempTargetRoomClass = tempRoom.RoomClass;
        // Only a boss room on the far side changes the door. Every other class gets a normal door.
        switch (tempTargetRoomClass)
        {
            case DungeonRoom.ClassOfRoom.BossRoom: tempDoorType = Door.TypeOfDoor.BossDoor; break;
        }

        GetMyDoorPath(towardIndex, tempDoorType);
        // If the prefab is missing, an error is logged and the door field for this side is left as
        // it was.
        var tempPrefab = Resources.Load<GameObject>(DoorPrefabPath);
        if (tempPrefab == null) {
            Debug.LogError("-----未找到门Prefab: " + DoorPrefabPath);
            return;
        }
        var tempSpawnDoor = RoomComponentPool.Spawn(tempPrefab).GetComponent<Door>();

        tempSpawnDoor.transform.SetParent(theDoorTrans);
        tempSpawnDoor.transform.localPosition = Vector3.zero;
        // Only the up and down doors go into VDoorList. The left and right doors are sorted with
        // the rest of the room.
        switch (towardIndex)
        {
            case 0:
                UpDoor = tempSpawnDoor;
                UpDoor.DoorDirectionType = Door.DirOfDoor.Up;
                VDoorList.Add(tempSpawnDoor);
                break;
            case 1:
                DownDoor = tempSpawnDoor;
                DownDoor.DoorDirectionType = Door.DirOfDoor.Down;
                VDoorList.Add(tempSpawnDoor);
                break;
            case 2:
                LeftDoor = tempSpawnDoor;
                LeftDoor.DoorDirectionType = Door.DirOfDoor.Left;
                break;
            case 3:
                RightDoor = tempSpawnDoor;
                RightDoor.DoorDirectionType = Door.DirOfDoor.Right;
                break;
        }
    }

    /// <summary>
    /// Builds the Resources path in DoorPrefabPath from the folder, the type prefix and the side.
    /// Example: a boss door facing up gives Dungeon/RoomComponents/Doors/BossDoors/BossDoor_Up.
    /// </summary>
    protected void GetMyDoorPath(int towardIndex, Door.TypeOfDoor doortype)
    {
        DoorPrefabPath = "Dungeon/RoomComponents/Doors/";
        string tempPath = string.Empty;

        // Door types other than these two add no subfolder or prefix.
        switch (doortype)
        {
            case Door.TypeOfDoor.NormalDoor: DoorPrefabPath += ("NormalDoors/"); tempPath = "NormalDoor_"; break;
            case Door.TypeOfDoor.BossDoor: DoorPrefabPath += ("BossDoors/"); tempPath = "BossDoor_"; break;
        }

        switch (towardIndex)
        {
            case 0:
                {
                    tempPath += ("Up");
                    break;
                }
            case 1:
                {
                    tempPath += ("Down");
                    break;
                }
            case 2:
                {
                    tempPath += ("Left");
                    break;
                }
            case 3:
                {
                    tempPath += ("Right");
                    break;
                }
        }

        DoorPrefabPath += tempPath;
    }

    #endregion


    /// <summary>
    /// A value outside 0 to 3 looks up cell {0, 0}.
    /// </summary>
    public DungeonRoom GetRoomByLinkToward(int towardIndex)
    {
        int[] targetCoor = new int[2];
        switch (towardIndex) {
            case 0: { targetCoor = Coord_Up; break; }
            case 1: { targetCoor = Coord_Down; break; }
            case 2: { targetCoor = Coord_Left; break; }
            case 3: { targetCoor = Coord_Right; break; }
        }
        var tempRoom = MMDungeonGenerator.MMDGIns.GetARoomByCoordinate(targetCoor);

        return tempRoom;
    }

    /// <summary>
    /// The three Add* setters overwrite the slot for that direction, which must be within 0 to 3.
    /// </summary>
    public virtual void AddLinkedRoom(DungeonRoom targetLinkRoom, int linkTypeIndex)
    {
        LinkedDungRoomArray[linkTypeIndex] = targetLinkRoom;
    }

    public virtual void AddAllLinkedRoad(RoadGroup road, int linkTypeIndex)
    {
        AllLinkedRoadArray[linkTypeIndex] = road;
    }

    public virtual void AddExpandRoad(RoadGroup road, int linkTypeIndex)
    {
        ExpandedRoadArray[linkTypeIndex] = road;
    }


    /// <summary>
    /// Applied to VDoorList only, which holds just the up and down doors.
    /// </summary>
    public void ToggleVDoorRenderSort(bool toggle)
    {
        for (int i = 0; i < VDoorList.Count; ++i) {
            VDoorList[i].ToggleRenderSort(toggle);
        }
    }


    public virtual void SetRoomGizmos()
    {
    }



    #region 房间开启时相关逻辑


    /// <summary>
    /// Does nothing when the player already belongs to this room, so repeated triggers do no harm.
    /// The previous room's OnExitRoom runs before the player is reassigned. An uncleared room locks
    /// the player in, while a cleared room reopens its doors, teleporter and portal. Background
    /// music then follows the room class and the cleared state.
    /// </summary>
    public virtual void OnPlayerEnterRoom()
    {
        var tempPlayer = MetalMindGameManager.PlayerSc;
        if (tempPlayer.RelativeDungRoom == this) return;

        ToggleRoomMask(false);


        if(tempPlayer.RelativeDungRoom != null) {
            tempPlayer.RelativeDungRoom.OnExitRoom();
        }

        tempPlayer.RelativeDungRoom = this;
        CurIfPlayerInRoom = true;

        // The player's own entry actions run before the room sorting and traps come on.
        tempPlayer.AmActionOnOwnerEnterNewRoom();
        //***现在统一控制Sorting显示
        ToggleRoomObjRenderSort(true);
        ToggleRoomGizmosAnimator(true);

        AllTrapEnterWork();

        //***如果第一次进入
        if (HasBeenExplored == false) {
            // Only the first entry records the room as discovered and fires the player's
            // unexplored-room ability.
            HasBeenExplored = true;

            MMDungeonGenerator.MMDGIns.RecordDiscoveredRoom(this);
            tempPlayer.TriggerOnEnterUnexpRoomPAb();
        }


        //***根据房间是否已清除 来确认接下来的发展方向
        if (IsCleared == false) 
        {
            //***地下房没有这些内容
            if (RoomClass != ClassOfRoom.UnderRoom) {
                // Teleporters of every discovered room are switched off and this room's doors are
                // closed. Any active out-of-battle speed buff is ended, and the minimap is hidden
                // until the room is cleared.
                MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM(false);
                CloseRoomAllDoors();

                if (BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff  != null) {
                    tempPlayer.RemoveBuffByIns(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff, Buff.TypeOfEnding.NaturalEnding);
                    BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = null;
                }

                UIManager.UIMInstance.LMapManager.ToggleMiniMap(false);
            }
            
        }
        else
        {
            //***将每个房间的传送器点亮， 并开启相应关联的通道
            ToggleTPM(true);

            if (IfAutoOpenDoorOnCleared == true) {
                OpenRoomAllDoors();
            }

            // The portal opens only when it belongs to a normal room and is marked in use. It also
            // gets an under-room icon on the map.
            if (URPortal != null && URPortal.PortalOwnerType == UnderRoomPortal.OwnerOfPortal.NormalRoom && URPortal.IfSetInUse == true)
            {
                URPortal.OpenThePortal();
                LittleMapManager.ChangeMapIcon(this, LittleMapManager.RoomIconType.UnderRoom, LittleMapManager.ActionType.Add);
            }

            UIManager.UIMInstance.LMapManager.ToggleMiniMap(true);
        }


        UIManager.UIMInstance.LMapManager.ResetLittleMapPos();
        UIManager.UIMInstance.LMapManager.UpdateMiniMap();



        //***根据房间类型和是否有敌人战斗 来确认背景音乐的改变
        switch(RoomClass)
        {
            // Uncleared normal and boss rooms get the original track back. Once cleared, a normal
            // room uses the after-battle filter and a boss room the full-peace one. Under and
            // origin rooms always use full peace, and other classes leave the music unchanged.
            case ClassOfRoom.Normal:
                {
                    if (IsCleared == false) {
                        AudioManager.AudioMngIns.RecoverCurBGMToOrigin();
                    }
                    else {
                        AudioManager.AudioMngIns.SetCurBGMLFPass_AfterBattle();
                    }
                    break;
                }
            case ClassOfRoom.BossRoom:
                {
                    if (IsCleared == false) {
                        AudioManager.AudioMngIns.RecoverCurBGMToOrigin();
                    }
                    else {
                        AudioManager.AudioMngIns.SetCurBGMLFPass_TotalPeace();
                    }
                    break;
                }
            case ClassOfRoom.UnderRoom:
                {
                    AudioManager.AudioMngIns.SetCurBGMLFPass_TotalPeace();
                    break;
                }
            case ClassOfRoom.Origin:
                {
                    AudioManager.AudioMngIns.SetCurBGMLFPass_TotalPeace();
                    break;
                }
        }
    }



    //***房间是否已清除
    protected virtual bool CheckRoomIfCleared()
    {
        // True when no enemy is alive. Waves that have not spawned yet are not considered.
        bool result = true;

        if (CurRoomAliveEnemyList.Count > 0) result = false;

        return result;
    }

    //***玩家进入时 房间是否有战斗
    public virtual bool CheckRoomIfHasBattle()
    {
        // A boss room always reports a battle, whatever the enemy count. A normal room reports one
        // only with living enemies, and any other class never does.
        if (RoomClass == ClassOfRoom.Normal) {
            if (CurRoomAliveEnemyList.Count > 0)
                return true;
            else
                return false;
        }
        else if(RoomClass == ClassOfRoom.BossRoom) {
            return true;
        }
        else {
            return false;
        }
    }

    public virtual void GetCurEnemyReady()
    {
        for(int i=0;i<CurRoomAliveEnemyList.Count;++i) {
            CurRoomAliveEnemyList[i].ActiveAndGetReady();
        }
    }


    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void OnExitBattle()
    {
        
    }



    //***关闭房间内所有门
    public virtual void CloseRoomAllDoors()
    {
        // Doors are put back into sorting before they close. Only new areas that actually have a
        // door are affected.
        ToggleVDoorRenderSort(true);
        for(int i=0;i<ActivedNewAreaList.Count;++i) {
            if (ActivedNewAreaList[i].RelativeDoor != null) {
                ActivedNewAreaList[i].RelativeDoor.CloseTheDoor();
            }
        }
    }

    public virtual void OpenRoomAllDoors()
    {
        for (int i = 0; i < ActivedNewAreaList.Count; ++i) {
            if (ActivedNewAreaList[i].RelativeDoor != null) {
                ActivedNewAreaList[i].RelativeDoor.OpenTheDoor();
            }
        }
    }
    /// <summary>
    /// Only the first door found facing dir is closed.
    /// </summary>
    public virtual void CloseRoomDirectionDoor(Door.DirOfDoor dir)
    {
        ToggleVDoorRenderSort(true);
        for (int i = 0; i < ActivedNewAreaList.Count; ++i) {
            if (ActivedNewAreaList[i].RelativeDoor != null && ActivedNewAreaList[i].RelativeDoor.DoorDirectionType == dir) {
                ActivedNewAreaList[i].RelativeDoor.CloseTheDoor();
                break;
            }
        }
    }

    public virtual void OpenRoomDirectionDoor(Door.DirOfDoor dir)
    {
        for (int i = 0; i < ActivedNewAreaList.Count; ++i)
        {
            if (ActivedNewAreaList[i].RelativeDoor != null && ActivedNewAreaList[i].RelativeDoor.DoorDirectionType == dir)
            {
                ActivedNewAreaList[i].RelativeDoor.OpenTheDoor();
                break;
            }
        }
    }

    /// <summary>
    /// Unlike CloseRoomAllDoors, there is no null check on RelativeDoor and no sorting toggle, so
    /// every active new area must have a door.
    /// </summary>
    public void SetRoomAllDoorsClosed()
    {
        for (int i = 0; i < ActivedNewAreaList.Count; ++i)
        {
            ActivedNewAreaList[i].RelativeDoor.SetDoorClosed();
        }
    }
    public void SetRoomAllDoorsOpened()
    {
        for (int i = 0; i < ActivedNewAreaList.Count; ++i)
        {
            ActivedNewAreaList[i].RelativeDoor.SetDoorOpened();
        }
    }


    /// <summary>
    /// Reverses OnPlayerEnterRoom: sorting, animators and traps go off, and the mask comes back.
    /// Enemy position tips are cleared for all rooms, not just this one.
    /// </summary>
    public virtual void OnExitRoom()
    {
        CurIfPlayerInRoom = false;
        //***现在统一控制Sorting显示
        ToggleRoomObjRenderSort(false);
        //***门的排序不跟随房间排序 遮挡
        ToggleVDoorRenderSort(false);

        ToggleRoomGizmosAnimator(false);

        AllTrapQuitWork();

        if (RoomMask != null)
        {
            RoomMask.SetActive(true);
        }

        if (URPortal != null) {
            URPortal.ClosePosTip();
        }

        //***目前敌人的弹出框只在 战斗时开启并只在 当前房间显示
        BattleInfoShowMng.BIMInstance.DespawnAllEnemyPosTip();
    }

    /// <summary>
    /// Sorting is switched for the living enemies as well as the listed room objects.
    /// </summary>
    public virtual void ToggleRoomObjRenderSort(bool toggle)
    {

        for(int i=0;i<CurRoomAliveEnemyList.Count;++i) {
            CurRoomAliveEnemyList[i].ToggleRenderSort(toggle);
        }

        for(int i=0;i<NeedSortRenderObjList.Count;++i) {
            NeedSortRenderObjList[i].ToggleRenderSort(toggle);
        }
    }

    public virtual void ToggleRoomGizmosAnimator(bool toggle)
    {
        for(int i=0;i< RoomAnimedGizmosList.Count;++i)
        {
            RoomAnimedGizmosList[i].ToggleMyAnimator(toggle);
        }
    }


    /// <summary>
    /// Only traps flagged IfEnterWorkOnRoomActive start on entry, but AllTrapQuitWork stops every
    /// trap on exit.
    /// </summary>
    public void AllTrapEnterWork()
    {
        for (int i = 0; i < RoomTrapList.Count; ++i) {
            if(RoomTrapList[i].IfEnterWorkOnRoomActive == true)
                RoomTrapList[i].EnterWork();
        }
    }
    public void AllTrapQuitWork()
    {
        for (int i = 0; i < RoomTrapList.Count; ++i) {
            RoomTrapList[i].QuitWork();
        }
    }




    //***在战斗中失败时， 在 Player.PlayFailed中被调用
    public virtual void OnPlayFailedInTheRoom()
    {
        // Stops enemy behaviour without despawning anything.
        StopAllEnemyBehav();
    }



    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void CheckPassedClearCondition()
    {
    }


    //***用于播放过场视频时， 设置当前房间所有敌人死亡状态
    public void KillAllAliveEnemy()
    {
        // A snapshot is iterated so the loop stays valid even if Death leads to OnMyEnemyDie
        // shrinking the live list.
        var tempEnemyList = new List<Enemy>();
        for (int i = 0; i < CurRoomAliveEnemyList.Count; ++i) {
            tempEnemyList.Add(CurRoomAliveEnemyList[i]);
        }

        for (int i = 0; i < tempEnemyList.Count; ++i) {
            tempEnemyList[i].Death();
        }
    }

    //***功能方法： 用于一开始场景放置敌人， 进入房间时 传送进入敌人
    public virtual void SpawnFirstWaveEnemy()
    {
        // Only uncleared normal rooms spawn. At least one wave must pass
        // DecideTotalEnemyWaveByCurWaveLv, since index 0 is read directly. The explored flag is
        // reset, so the next OnPlayerEnterRoom counts as a first visit.
        if (IsCleared == true) return;

        if (RoomClass == ClassOfRoom.Normal) {
            IsCleared = false;
            HasBeenExplored = false;

            DecideTotalEnemyWaveByCurWaveLv();
            DecidedSpawnWaveEActList[0].SpawnTheWaveEnemyByEffect();
            CurEnemyWaveIndex = 0;
        }
    }


    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void OnMyEnemySpawn(Enemy theEnemy)
    {
    }


    //***由敌人 Despawn 时调用， 将 theEnemy 移除 CurRoomAliveEnemyList
    public virtual void OnMyEnemyDie(Enemy theEnemy)
    {
        // Removes the enemy, counts the kill, and then decides whether the next wave starts or the
        // room clears.
        if (CurRoomAliveEnemyList.Contains(theEnemy)) {
            CurRoomAliveEnemyList.Remove(theEnemy);
        }

        AddKilledEnemyCount(theEnemy);

        CheckIfNextWaveOrCleared();
    }

    protected virtual void AddKilledEnemyCount(Enemy theEnemy)
    {
        // IsCleared is set before ClearThisRoom kills the remaining enemies, so those deaths are
        // not added to the tallies.
        if (IsCleared == false) {
            TotalKilledEnemyNum += 1;

            switch (theEnemy.EnemyClass) {
                case Enemy.TotalClassOfEnermy.Normal: TotalKilledNorEnemyNum += 1; break;
                case Enemy.TotalClassOfEnermy.Elite: TotalKilledEliEnemyNum += 1; break;
            }
        }
    }

    /// <summary>
    /// Waits while any wave is still spawning. Otherwise it starts the next wave once the living
    /// count drops to the current wave's TriggerNextWaveEnemyNum. Example: three waves, index 0,
    /// trigger 2: when two enemies are left, wave 1 spawns. This method itself does not change
    /// CurEnemyWaveIndex.
    /// </summary>
    protected virtual void CheckIfNextWaveOrCleared()
    {
        //***判断是否还有已经传送进入的未生成的敌人
        int tempSpawningWaveCount = 0;
        for(int i=0;i<DecidedSpawnWaveEActList.Count;++i) {
            if (DecidedSpawnWaveEActList[i].IsSpawning == true) tempSpawningWaveCount += 1;
        }


        if (tempSpawningWaveCount > 0) return;

        if (SpawnNewEnemyPermission && DecidedSpawnWaveEActList.Count > 0
            && CurEnemyWaveIndex > -1 && CurEnemyWaveIndex < DecidedSpawnWaveEActList.Count - 1
            && CurRoomAliveEnemyList.Count <= DecidedSpawnWaveEActList[CurEnemyWaveIndex].TriggerNextWaveEnemyNum)
        {
            //***next wave
            DecidedSpawnWaveEActList[CurEnemyWaveIndex + 1].SpawnTheWaveEnemyByEffect();
        }

        // The room clears only when nobody is alive, no wave is spawning and the index points at
        // the last wave. Example: with three waves the index must be 2.
        if (CurRoomAliveEnemyList.Count == 0) {
            //***已经没有在等待生成的敌人了
            tempSpawningWaveCount = 0;

            // Recounted because the next-wave call above may have just set a wave spawning.
            for (int i = 0; i < DecidedSpawnWaveEActList.Count; ++i) {
                if (DecidedSpawnWaveEActList[i].IsSpawning == true) tempSpawningWaveCount += 1;
            }

            //***此时若为最后一波
            if (tempSpawningWaveCount == 0 && CurEnemyWaveIndex == DecidedSpawnWaveEActList.Count - 1)
            {
                OnTheLastEnemyKilled();
            }
        }
    }

    /// <summary>
    /// Only normal rooms clear themselves here.
    /// </summary>
    protected virtual void OnTheLastEnemyKilled()
    {
        if (RoomClass == ClassOfRoom.Normal) {

            ClearThisRoom();
        }
    }




    /// <summary>
    /// The early return makes repeated calls harmless. Spawning is disabled and IsCleared is set
    /// before the survivors are killed, so their deaths neither start a wave nor raise kill
    /// tallies. It then handles doors, teleporters, loot (normal rooms only), the speed buff, the
    /// portal, the generator callback, sound and UI.
    /// </summary>
    public virtual void ClearThisRoom()
    {
        if (IsCleared == true) return;

        SpawnNewEnemyPermission = false;
        IsCleared = true;

        KillAllAliveEnemy();
        if (IfAutoOpenDoorOnCleared == true) {
            OpenRoomAllDoors();
        }

        MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM(true);

        switch (RoomClass)
        {
            case ClassOfRoom.Normal: { DecideAndDropAllLoot(); break; }
        }

        var tempPlayer = MetalMindGameManager.PlayerSc;
        //***buff部分
        if (MetalMindGameManager.PlayerSc.SpdUpAfterClear == true && !BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff) {
            BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = tempPlayer.SpawnAndAssignBuff<Player>(OutBattleSpdBuffPre,tempPlayer, OutBattleSpdBuffV);
            tempPlayer.CheckBuffAndAdd(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff);
        }

        if (URPortal != null && URPortal.PortalOwnerType == UnderRoomPortal.OwnerOfPortal.NormalRoom && URPortal.IfSetInUse == true) {
            URPortal.OpenThePortal();
            LittleMapManager.ChangeMapIcon(this, LittleMapManager.RoomIconType.UnderRoom, LittleMapManager.ActionType.Add);

            // Plays the portal sound one second after the portal opens.
            StartCoroutine(DelySEEventPortalShow());
        }

        MMDungeonGenerator.MMDGIns.OnPlayerClearARoom(this);


        AudioManager.AudioMngIns.PlayClearRoomSE(tempPlayer.transform.position);
        AudioManager.AudioMngIns.SetCurBGMLFPass_AfterBattle();

        UIManager.ShowRoomCompTip();
        UIManager.UIMInstance.LMapManager.ToggleMiniMap(true);


        HasBeenExplored = true;
    }

    protected IEnumerator DelySEEventPortalShow()
    {
        yield return new WaitForSeconds(1f);
        AudioManager.AudioMngIns.PlayEventPortalShowSE(URPortal.transform.position);
    }



    /// <summary>
    /// Same core as ClearThisRoom, but with no repeat guard and no loot, buff, portal, generator
    /// callback, sound or UI.
    /// </summary>
    public virtual void ClearRoomFunctionally()
    {
        SpawnNewEnemyPermission = false;
        IsCleared = true;

        KillAllAliveEnemy();
        if (IfAutoOpenDoorOnCleared == true) {
            OpenRoomAllDoors();
        }

        MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM(true);
    }


    /// <summary>
    /// Stops every wave and empties the wave list. Afterwards Count - 1 equals -1, the same as the
    /// reset index. So if the last living enemy then dies with nothing spawning,
    /// CheckIfNextWaveOrCleared will call OnTheLastEnemyKilled.
    /// </summary>
    public virtual void SuspendSpawningEnemy()
    {
        for (int i = 0; i < DecidedSpawnWaveEActList.Count; ++i) {
            DecidedSpawnWaveEActList[i].StopSpawnEnemy();
        }

        SpawnNewEnemyPermission = false;
        DecidedSpawnWaveEActList.Clear();
        CurEnemyWaveIndex = -1;
    }


    //***直接停止当前房间敌人的所有行动逻辑， 用在播演出过场动画
    public virtual void StopAllEnemyWorking()
    {
        for(int i=0;i<CurRoomAliveEnemyList.Count;++i) {
            CurRoomAliveEnemyList[i].StopWorking();
        }
    }

    //***用于当玩家死时， BT仍然会继续控制Enemy逻辑， 停止 BT主部分不会影响现有状态， 不会刷新或生成新内容
    public virtual void StopAllEnemyBehav()
    {
        // This room's game object is passed along with the request to stop the main behaviour-tree
        // part.
        for (int i = 0; i < CurRoomAliveEnemyList.Count; ++i) {
            CurRoomAliveEnemyList[i].ToggleExeBTMainPartPermission(false, gameObject);
        }
    }


    #endregion




    #region Loot相关

    //***适用于需要在房间 * 清理时 * 直接掉落Loot 的房间组件
    public void DecideAndDropAllLoot()
    {
        // Deciding must come first, because DropAllLoot spawns whatever DecidedLootActList holds.
        DecideAllLoot();
        DropAllLoot();
    }

    /// <summary>
    /// Takes the first N actions of each class list in configured order, with N from
    /// DecideLootActListNum. PAb loot is only picked in under rooms. Every chosen action then rolls
    /// its own loot.
    /// </summary>
    public virtual void DecideAllLoot()
    {
        //***战利品数量根据 游戏当前等级进度来确定

        DecidedLootActList.Clear();

        //***Equipment部分
        int tempDecideNum = DecideLootActListNum(LootManager.ClassOfLoot.Equipment);
        DecidedEqLootActList.Clear();
        for (int i = 0; i < tempDecideNum; ++i) {
            DecidedEqLootActList.Add(OriEqLootActList[i]);
            DecidedLootActList.Add(OriEqLootActList[i]);
        }
        
        //***Currency部分
        tempDecideNum = DecideLootActListNum(LootManager.ClassOfLoot.Currency);
        DecidedCurrLootActList.Clear();
        for (int i = 0; i < tempDecideNum; ++i) {
            DecidedCurrLootActList.Add(OriCurrLootActList[i]);
            DecidedLootActList.Add(OriCurrLootActList[i]);
        }

        //***PAb部分
        if (RoomClass == ClassOfRoom.UnderRoom) {
            tempDecideNum = DecideLootActListNum(LootManager.ClassOfLoot.PAb);
            DecidedPAbLootActList.Clear();
            for (int i = 0; i < tempDecideNum; ++i) {
                DecidedPAbLootActList.Add(OriPAbLootActList[i]);
                DecidedLootActList.Add(OriPAbLootActList[i]);
            }
        }

        for(int i = 0; i < DecidedLootActList.Count; ++i)
        {
            DecidedLootActList[i].DecideTheLoot();
        }
    }

    /// <summary>
    /// With DropAll every action of the class is used. With ByWaveLv, two or fewer actions give 1
    /// below level 2, otherwise all of them. Three or more actions give levels 0, 1, 2 and 3 a
    /// result of 1, 2, 3 or all with exactly three actions, and 2, 3, 4 or all with four or more.
    /// Example: five actions at level 1 give 3. Levels outside 0 to 3 give 0 when there are three
    /// or more actions. The result never exceeds the list size.
    /// </summary>
    protected int DecideLootActListNum(LootManager.ClassOfLoot type)
    {
        int result = 0;
        int lootActListNum = 0;
        switch (type)
        {
            case LootManager.ClassOfLoot.Equipment: {lootActListNum = OriEqLootActList.Count; break;}
            case LootManager.ClassOfLoot.Currency: {lootActListNum = OriCurrLootActList.Count; break;}
            case LootManager.ClassOfLoot.PAb: {lootActListNum = OriPAbLootActList.Count; break;}
        }

        if (lootActListNum > 0) {
            switch (LootDropNumType) {
                case TypeOfLootDropNum.ByWaveLv: {
                        int waveLv = (int)MMDungeonGenerator.MMDGIns.CurEnemyWaveLevel;

                        if (lootActListNum <= 2) {
                            if (waveLv < 2)
                                result = 1;
                            else
                                result = lootActListNum;
                        }
                        else {
                            switch (waveLv) {
                                case 0: result = (lootActListNum >= 4) ? 2 : 1; break;
                                case 1: result = (lootActListNum >= 4) ? 3 : 2; break;
                                case 2: result = (lootActListNum >= 4) ? 4 : 3; break;
                                case 3: result = lootActListNum; break;
                            }
                        }

                        break;
                }

                case TypeOfLootDropNum.DropAll: {
                        result = lootActListNum;
                        break;
                }
            }
        }
        else {
            result = 0;
        }
        

        return result;
    }

    public virtual void DropAllLoot()
    {
        for(int i = 0; i < DecidedLootActList.Count; ++i) {
            DecidedLootActList[i].SpawnDecidedLoot();
        }
    }

    #endregion





    /// <summary>
    /// Example: with three actions, index 3 fails 3 &lt; 4 and returns. Negative indices are not
    /// screened.
    /// </summary>
    public void DecideAndDropLootByIndex(int lootActIndex)
    {
        if (RoomLootActList.Count < lootActIndex+1)
        {
            return;
        }

        RoomLootActList[lootActIndex].DecideTheLoot();
        RoomLootActList[lootActIndex].SpawnDecidedLoot();
    }


    public void ToggleTPM(bool toggle)
    {
        // A room without a teleporter ignores the toggle.
        if (MyTPM == null) {
            return;
        }

        if (toggle == true) {
            MyTPM.ActiveTPMachine();
        }
        else {
            MyTPM.CloseTPMachine();
        }
    }

    /// <summary>
    /// Only normal rooms with a portal take part in the link to an under room. A missing portal is
    /// logged with the room name.
    /// </summary>
    public virtual void AssignMyURPortal(UnderRoom theUR)
    {
        if (RoomClass != ClassOfRoom.Normal) {
            return;
        }

        if (URPortal == null) {
            Debug.Log("URPortal is null" + name);
            return;
        }
        URPortal.BuildLinkWithRelativeRoom(theUR);
    }
    /// <summary>
    /// Normal rooms must have URPortal set, since it is used without a check.
    /// </summary>
    public virtual void OpenMyURPortal()
    {
        if (RoomClass != ClassOfRoom.Normal) {
            return;
        }

        URPortal.OpenThePortal();
    }

    /// <summary>
    /// Makes up to 100 random tries for a free ground point near targetPos and leaves the result in
    /// RandomRoomGroundPos. The offset's x and y come from two separate unit-circle samples, so
    /// each lies within ±expandRadius on the XY plane. A try passes when no obstacle lies within
    /// 1.1 × collRadius and a probe ray hits one of RoomGroundCollList. When the tries run out,
    /// targetPos itself is used.
    /// </summary>
    public void DecideRoomGroundPos(Vector3 targetPos, float expandRadius, float collRadius)
    {
        bool continueIterate = true;
        RandomRoomGroundPos = targetPos;
        m_curDecideTimes = 0;
        while (continueIterate == true && m_curDecideTimes < m_maxDecideTimes) {
            m_curDecideTimes += 1;

            var tempOffsetPos = new Vector3((Random.insideUnitCircle * expandRadius).x, (Random.insideUnitCircle * expandRadius).y, 0);
            RandomRoomGroundPos = targetPos + tempOffsetPos;

            // Example: collRadius 2 tests a sphere of radius 2.2.
            if (Physics.CheckSphere(RandomRoomGroundPos, collRadius*1.1f, ObstacleLayer)) {
                continueIterate = true;
                if(m_curDecideTimes >= m_maxDecideTimes) {
                    continueIterate = false;
                    RandomRoomGroundPos = targetPos;
                }
            }
            else {
                Vector3 tempDetectPos = RandomRoomGroundPos + new Vector3(0, 0, -m_GroundDetectHeight);
                RaycastHit tempHit;
                // The ray runs 20 units from -z back to the point on the obstacle layer, so the
                // ground colliders must be on that layer for a try to pass.
                if (Physics.Raycast(tempDetectPos, Vector3.forward, out tempHit, m_GroundDetectHeight, ObstacleLayer)) {
                    if (RoomGroundCollList.Contains(tempHit.collider) == true) {
                        continueIterate = false;
                    }
                    else {
                        continueIterate = true;
                        if (m_curDecideTimes >= m_maxDecideTimes) {
                            continueIterate = false;
                            RandomRoomGroundPos = targetPos;
                        }
                    }
                }
                else {
                    continueIterate = true;

                    if (m_curDecideTimes >= m_maxDecideTimes) {
                        continueIterate = false;
                        RandomRoomGroundPos = targetPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void SpawnEnemyAtEndOfEffect(GameObject enermyPre, Transform trans)
    {

    }



    /// <summary>
    /// RoomClass picks door type, music, locking, loot and clearing behaviour in the methods above.
    /// </summary>
    public enum ClassOfRoom
    {
        Null,
        Normal,
        Origin,
        UnderRoom,
        BossRoom,
        EndRoom,
        MerchantRoom,
        TutorialRoom,
    }

    public enum SizeTypeOfRoom
    {
        Null,
        Small,
        Middle,
        Large
    }

    /// <summary>
    /// ByWaveLv scales loot counts with the wave level, and DropAll uses every action of a class.
    /// </summary>
    public enum TypeOfLootDropNum
    {
        ByWaveLv,
        DropAll,
    }



}
