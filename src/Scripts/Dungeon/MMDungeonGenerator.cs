/*
 * Builds a dungeon level as rooms on an integer grid. A random self-avoiding walk fixes the main
 * path, and each room on it is spawned from the pool beside the previous one, with facing doors
 * opened and a road laid between them. Branch rooms then grow off normal or origin rooms that
 * still have a free side. Once every grid room stands, FinishRoomsLink resolves the opened doors
 * and initialises each room, and under rooms are hung off normal rooms through portals.
 * SelectLevelIndex must run before GenerateTheDungeon, because CurLevelProp is read throughout.
 * CleanFormerLevelData and DestroyAllDungeonObj reset the shared lists and pools between levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Random = UnityEngine.Random;

/// <summary>
/// 地牢生成器：在坐标格上摆放房间（起始房 - 主路径 - Boss房 - 终点房，再向外扩展支路房与商店房），
/// 用门与道路把相邻房间连接起来，并挂上地下房；同时管理本关的已探索房间、传送器与敌人波次等级
/// 坐标方向序号与 DungeonRoom 一致： 0上 1下 2左 3右
/// SortIndex： {0, 序号}主路径  {1, 序号}支路房  {2, 序号}地下房
/// </summary>
public class MMDungeonGenerator : MonoBehaviour
{
	#region 变量
	/// <summary>
	/// Assigned in Awake, so a generator that awakes later overwrites it.
	/// </summary>
	[HideInInspector]
	public static MMDungeonGenerator MMDGIns;

	[Serializable]
	public class RoomPreGroup
	{
		[Tooltip("同一父类型下的房间Prefab（序号即SecTypeIndex）")]
		public List<GameObject> RoomPreList = new List<GameObject>();
	}
	[Serializable]
	public struct EnemyJobInfo
	{
		public Enemy.JobOfEnemy EnemyJob;
		public Enemy.TotalClassOfEnermy EnemyClass;
		[Tooltip("担任该职责的敌人ID")]
		public List<int> EnemyIDList;
	}
	[Serializable]
	public struct TutorialRoomInfo
	{
		public GameObject RoomPrefab;
		public Vector2Int Coordinate;
	}

	[Header("Pool相关")]
	[Tooltip("地牢各Pool的父节点")]
	public Transform DungeonPoolRootTrans;
	/// <summary>
	/// Holds every spawned room, road and under room. CreatePool makes it when it is null, and
	/// DestroyAllDungeonObj despawns and destroys it.
	/// </summary>
	protected SpawnPool DungeonPool;
	[HideInInspector]
	public SpawnPool RoomComponentPool;
	private string DungeonPoolName = "DungeonPool";
	private string RoomComponentPoolName = "RoomComponentPool";

	[Header("关卡相关")]
	[Tooltip("各关卡的房间摆放属性（序号 = 关卡序号 - 1）")]
	public List<PropertyForPlacingRoom> LevelPropList;
	/// <summary>
	/// 1-based: SelectLevelIndex maps level n to LevelPropList[n - 1].
	/// </summary>
	[HideInInspector]
	public int CurLevelIndex;
	/// <summary>
	/// Null until SelectLevelIndex runs; GenerateTutorialLevel does not read it.
	/// </summary>
	protected PropertyForPlacingRoom CurLevelProp;

	[Header("房间Prefab相关")]
	public GameObject OriginRoomPrefab;
	public GameObject MerchantRoomPrefab;
	[Tooltip("普通房Prefab组（组序号即FirstTypeIndex）")]
	public List<RoomPreGroup> NormalRoomPreGroupList;
	[Tooltip("通用型UR Prefab List")]
	public List<GameObject> GeneralURPreList;
	[Tooltip("引导关卡的房间与坐标（坐标相邻的前后两项互相连接）")]
	public List<TutorialRoomInfo> TutorialRoomInfoList;

	[Header("摆放相关")]
	[Tooltip("坐标每格对应的世界间距")]
	public Vector2 RoomGridInterval = new Vector2(64, 48);
	[Tooltip("地下房摆放的起点")]
	public Vector3 UnderRoomOriginPos = new Vector3(0, -1000, 0);
	public GameObject HorRoadGroupPre;
	public GameObject VerRoadGroupPre;
	public GameObject HorRoadUnitPre;
	public GameObject VerRoadUnitPre;
	[Tooltip("单个道路单元的长度")]
	public float RoadUnitLength = 4;

	//***key 为 "x,y"
	[HideInInspector]
	public Dictionary<string, DungeonRoom> PlaceSituationDict = new Dictionary<string, DungeonRoom>();
	/// <summary>
	/// Every grid room in placement order. Under rooms are never added, so FinishRoomsLink and
	/// branch selection do not see them.
	/// </summary>
	protected List<DungeonRoom> AllDungRoomList = new List<DungeonRoom>();
	[HideInInspector]
	public List<DungeonRoom> DiscoveredRoomList = new List<DungeonRoom>();
	[HideInInspector]
	public OriginDungRoom OriginDungRoom;
	[HideInInspector]
	public MerchantRoom TheMerchantRoom;
	[HideInInspector]
	public BasicBossRoom CurBossRoom;

	[Header("敌人相关")]
	public List<GameObject> EnemyPrefabList;
	/// <summary>
	/// Built in Awake keyed by Enemy.EnermyID; when two prefabs share an ID, the later list entry
	/// wins because the indexer overwrites.
	/// </summary>
	public Dictionary<int, GameObject> EnemyPrefabDict = new Dictionary<int, GameObject>();
	public List<EnemyJobInfo> EnemyJobInfoList;
	[Tooltip("波次等级提升所需的已清理房间数（依次为Lv2、Lv3、Lv4）")]
	public List<int> WaveLvUpClearRoomNumList = new List<int>() { 3, 6, 9 };
	[HideInInspector]
	public RoomActions.SpawnSpecificWaveEnemy.LevelOfWave CurEnemyWaveLevel;
	/// <summary>
	/// Counts cleared normal rooms only; reset in CleanFormerLevelData.
	/// </summary>
	protected int ClearedRoomNum;

	[Header("敌人特效相关")]
	public GameObject EnemySpawnEffectPre;
	public GameObject EnemyTransportEffect;
	public GameObject EnemyDeathEffect_Bio;
	public GameObject EnemyDeathEffect_Mac;
	public List<GameObject> EnemyDeadPiecesList_BioSmall;
	public List<GameObject> EnemyDeadPiecesList_BioLarge;
	public List<GameObject> EnemyDeadPiecesList_MacSmall;
	public List<GameObject> EnemyDeadPiecesList_MacLarge;
	#endregion

	private void Awake()
	{
		MMDungeonGenerator.MMDGIns = this;
		// Both pools start null so that the first CreatePool call builds them.
		DungeonPool = null;
		RoomComponentPool = null;

		for (int i = 0; i < EnemyPrefabList.Count; ++i) {
			// Every EnemyPrefabList entry needs an Enemy component, otherwise GetComponent returns
			// null and reading the ID throws.
			EnemyPrefabDict[EnemyPrefabList[i].GetComponent<Enemy>().EnermyID] = EnemyPrefabList[i];
		}
	}

	/// <summary>
	/// Creates only the pools that are missing, so repeated calls reuse the existing pools until
	/// DestroyAllDungeonObj nulls them.
	/// </summary>
	protected void CreatePool()
	{
		if (DungeonPool == null) {
			DungeonPool = PoolManager.Pools.Create(DungeonPoolName);
			DungeonPool.transform.parent = DungeonPoolRootTrans;
		}
		if (RoomComponentPool == null) {
			RoomComponentPool = PoolManager.Pools.Create(RoomComponentPoolName);
			RoomComponentPool.transform.parent = DungeonPoolRootTrans;
		}
	}

	public void SelectLevelIndex(int levelIndex)
	{
		CurLevelIndex = levelIndex;
		// levelIndex 1 reads LevelPropList[0]; 0 or a value above the list count throws
		// ArgumentOutOfRangeException.
		CurLevelProp = LevelPropList[levelIndex - 1];
	}


	#region 生成关卡

	/// <summary>
	/// Expects the previous level to be cleared by CleanFormerLevelData first, because PlaceRoom
	/// adds to PlaceSituationDict and a repeated coordinate key throws.
	/// </summary>
	public void GenerateTheDungeon()
	{
		CreatePool();
		//***重置本关普通房的摆放情况
		CurLevelProp.CheckProp();

		//***主路径： 起始房 - 普通房 - Boss房 - 终点房
		List<int[]> mainPath = DecideMainPathCoords(CurLevelProp.MainPath1Length + 2);
		// mainPath has MainPath1Length + 2 cells: the origin at index 0, the boss at Count - 2 and
		// the end at Count - 1. Only MainPath1Length - 1 normal rooms sit on it; with
		// MainPath1Length 4 the path is origin, 3 normal rooms, boss, end. The origin is at grid
		// (0, 0) because the walk starts there.
		OriginDungRoom = PlaceRoom(OriginRoomPrefab, mainPath[0], new int[] { 0, 0 }).GetComponent<OriginDungRoom>();
		DungeonRoom formerRoom = OriginDungRoom;
		for (int i = 1; i < mainPath.Count; ++i) {
			GameObject tempPre;
			if (i == mainPath.Count - 1)
				tempPre = CurLevelProp.EndRoomPrefab;
			else if (i == mainPath.Count - 2)
				tempPre = CurLevelProp.DecideBossRoomPrefab();
			else
				tempPre = DecideNormalRoomPrefab();

			// Consecutive path cells are adjacent, so the direction here is always 0 to 3, and
			// SortIndex {0, i} follows the walk order.
			formerRoom = PlaceLinkedRoom(tempPre, formerRoom, GetTowardOfCoord(formerRoom.Coordinate, mainPath[i]), new int[] { 0, i });
			// formerRoom now holds the room just placed, so this captures the boss room.
			if (i == mainPath.Count - 2) {
				CurBossRoom = formerRoom.GetComponent<BasicBossRoom>();
			}
		}

		//***支路： 补足普通房个数，再接上商店房
		int branchIndex = 0;
		// n starts at MainPath1Length - 1 to count the normal rooms already on the main path. With
		// MainPath1Length 4 and NormalRoomTargetNum 8 the loop places 5 branch rooms. It stops
		// early once no normal or origin room has a free side.
		for (int n = CurLevelProp.MainPath1Length - 1; n < CurLevelProp.NormalRoomTargetNum; ++n) {
			if (PlaceBranchRoom(DecideNormalRoomPrefab(), new int[] { 1, branchIndex++ }) == null) break;
		}
		if (MerchantRoomPrefab != null) {
			// The merchant room takes the branch index after the last one the loop reserved.
			TheMerchantRoom = PlaceBranchRoom(MerchantRoomPrefab, new int[] { 1, branchIndex }).GetComponent<MerchantRoom>();
		}

		// Links are resolved only after every grid room exists. Under rooms come last and attach
		// to normal rooms that have a URPortal.
		FinishRoomsLink();
		PlaceUnderRooms();
	}

	/// <summary>
	/// Places TutorialRoomInfoList entries in order at their fixed coordinates. An entry adjacent
	/// to the previous one is linked to it with doors and a road; the first entry and any
	/// non-adjacent entry are placed unlinked. No branch or under rooms are added.
	/// </summary>
	public void GenerateTutorialLevel()
	{
		CreatePool();
		DungeonRoom formerRoom = null;
		for (int i = 0; i < TutorialRoomInfoList.Count; ++i) {
			var coord = new int[] { TutorialRoomInfoList[i].Coordinate.x, TutorialRoomInfoList[i].Coordinate.y };
			int toward = (formerRoom != null) ? GetTowardOfCoord(formerRoom.Coordinate, coord) : -1;
			if (toward >= 0)
				formerRoom = PlaceLinkedRoom(TutorialRoomInfoList[i].RoomPrefab, formerRoom, toward, new int[] { 0, i });
			else
				formerRoom = PlaceRoom(TutorialRoomInfoList[i].RoomPrefab, coord, new int[] { 0, i });
		}
		// Links and room initialisation finish here, before the tutorial setup below.
		FinishRoomsLink();
		//***房间各自登记到教程后，生成引导NPC
		TutorialManager.TutorialMngIns.InitTutorial();
	}

	//***随机走出一条不自交的主路径（走入死路时重走），扭曲程度决定转向的概率
	protected List<int[]> DecideMainPathCoords(int roomNum)
	{
		// The outer loop restarts the walk whenever it gets boxed in before reaching roomNum
		// cells, so a returned path is always complete. roomNum 1 gives only (0, 0), and roomNum 0
		// gives an empty list.
		var path = new List<int[]>();
		var usedKeys = new HashSet<string>();
		while (path.Count < roomNum) {
			path.Clear();
			usedKeys.Clear();
			path.Add(new int[] { 0, 0 });
			usedKeys.Add(CoordKey(path[0]));
			// The initial heading is random, so the first step has no fixed bias.
			int lastToward = Random.Range(0, 4);

			while (path.Count < roomNum) {
				var freeTowardList = new List<int>();
				for (int t = 0; t < 4; ++t) {
					// A side counts as free when the walk has not visited that cell; only the
					// walk's own cells are checked.
					if (!usedKeys.Contains(CoordKey(CoordByToward(path[path.Count - 1], t)))) freeTowardList.Add(t);
				}
				if (freeTowardList.Count == 0) break;

				// With Path1TwistValue t, the walk keeps its heading with probability 1 - t when
				// that side is free. Otherwise it picks uniformly among the free sides, which may
				// again be the same heading; for example, t = 0.3 goes straight at least 70% of
				// the time.
				int toward = (freeTowardList.Contains(lastToward) && Random.value >= CurLevelProp.Path1TwistValue)
					? lastToward : freeTowardList[Random.Range(0, freeTowardList.Count)];
				path.Add(CoordByToward(path[path.Count - 1], toward));
				usedKeys.Add(CoordKey(path[path.Count - 1]));
				lastToward = toward;
			}
		}
		return path;
	}

	//***按本关摆放情况选出普通房，全部用过后在所有普通房中随机
	protected GameObject DecideNormalRoomPrefab()
	{
		// A negative index from CurLevelProp means its choices are used up; the fallback then
		// draws uniformly from NormalRoomPreGroupList and does not record the pick. Indices that
		// CurLevelProp returns must be valid in NormalRoomPreGroupList and its RoomPreList.
		int firstIndex = CurLevelProp.RandomRoomPreFirstTypeIndex();
		int secIndex = (firstIndex < 0) ? -1 : CurLevelProp.RandomRoomPreSecTypeIndex(firstIndex);
		if (secIndex < 0) {
			firstIndex = Random.Range(0, NormalRoomPreGroupList.Count);
			secIndex = Random.Range(0, NormalRoomPreGroupList[firstIndex].RoomPreList.Count);
		}
		else {
			CurLevelProp.AfterDecidedNormalRoom(firstIndex, secIndex);
		}
		return NormalRoomPreGroupList[firstIndex].RoomPreList[secIndex];
	}

	protected DungeonRoom PlaceRoom(GameObject roomPre, int[] coord, int[] sortIndex)
	{
		DungeonRoom room = DungeonPool.Spawn(roomPre).GetComponent<DungeonRoom>();
		// World position is the grid coordinate times RoomGridInterval; with the default interval,
		// (1, 2) becomes (64, 96).
		room.transform.position = new Vector3(coord[0] * RoomGridInterval.x, coord[1] * RoomGridInterval.y, 0);
		// Copied, so the room does not share the caller's array.
		room.Coordinate = new int[] { coord[0], coord[1] };
		room.GetAroundCoordinate();
		room.SortIndex = sortIndex;

		// Dictionary.Add throws on an occupied coordinate, so callers may only place rooms on free
		// cells.
		PlaceSituationDict.Add(CoordKey(coord), room);
		AllDungRoomList.Add(room);
		return room;
	}

	//***在 formerRoom 的 toward 方向放置房间，双方开门相连并铺路
	protected DungeonRoom PlaceLinkedRoom(GameObject roomPre, DungeonRoom formerRoom, int toward, int[] sortIndex)
	{
		DungeonRoom room = PlaceRoom(roomPre, CoordByToward(formerRoom.Coordinate, toward), sortIndex);
		// One step further from the origin than its parent, so a branch room counts from the room
		// it grows from.
		room.PathCostToOriginRoom = formerRoom.PathCostToOriginRoom + 1;

		// Opens facing doors: toward on the parent and its opposite on the new room (0 pairs with
		// 1, 2 with 3).
		formerRoom.OpenTheWay(toward);
		room.OpenTheWay(OppositeToward(toward));
		PlaceRoad(formerRoom, room, toward);
		return room;
	}

	//***在随机一间仍有空位的普通房/起始房旁扩展
	protected DungeonRoom PlaceBranchRoom(GameObject roomPre, int[] sortIndex)
	{
		// Only normal and origin rooms with entries left in CurCanLinkIndexList can parent a
		// branch; the method returns null when none remain.
		var parentList = new List<DungeonRoom>();
		for (int i = 0; i < AllDungRoomList.Count; ++i) {
			var tempRoom = AllDungRoomList[i];
			if ((tempRoom.RoomClass == DungeonRoom.ClassOfRoom.Normal || tempRoom.RoomClass == DungeonRoom.ClassOfRoom.Origin)
				&& tempRoom.CurCanLinkIndexList.Count > 0) {
				parentList.Add(tempRoom);
			}
		}
		if (parentList.Count == 0) return null;

		// Picks a parent uniformly and then one of its free sides uniformly, so rooms with more
		// free sides are not favoured.
		var parentRoom = parentList[Random.Range(0, parentList.Count)];
		int toward = parentRoom.CurCanLinkIndexList[Random.Range(0, parentRoom.CurCanLinkIndexList.Count)];
		return PlaceLinkedRoom(roomPre, parentRoom, toward, sortIndex);
	}

	//***沿门的方向由道路单元铺满两门之间的空隙
	protected void PlaceRoad(DungeonRoom fromRoom, DungeonRoom toRoom, int toward)
	{
		// Directions 0 and 1 use the vertical prefabs and 2 and 3 the horizontal ones. A missing
		// group prefab skips the road, but the doors are already open.
		GameObject groupPre = (toward < 2) ? VerRoadGroupPre : HorRoadGroupPre;
		if (groupPre == null) return;

		Vector3 startPos = GetDoorPos(fromRoom, toward);
		// Unit count is the door-to-door distance divided by RoadUnitLength, rounded, with a
		// minimum of 1. Doors 16 apart with length 4 give 4 units, and touching doors still get
		// one unit.
		int expandTimes = Mathf.Max(1, Mathf.RoundToInt(Vector3.Distance(startPos, GetDoorPos(toRoom, OppositeToward(toward))) / RoadUnitLength));
		RoadGroup road = DungeonPool.Spawn(groupPre).GetComponent<RoadGroup>();
		road.transform.position = startPos;

		Vector3 unitPos = startPos;
		for (int i = 0; i < expandTimes; ++i) {
			RoadUnit unit = DungeonPool.Spawn((toward < 2) ? VerRoadUnitPre : HorRoadUnitPre).GetComponent<RoadUnit>();
			unit.transform.SetParent(road.RoadUnitParent);
			unit.transform.position = unitPos;
			road.RoadUnitList.Add(unit);
			// Each unit starts at the previous unit's AnchorPos, so the road reaches the far door
			// only when that anchor spacing equals RoadUnitLength.
			unitPos = unit.AnchorPos.position;
		}
		road.ExpandWallCollider(expandTimes);
		// The road carries the parent's SortIndex. Only the parent records it as an expand road,
		// while both rooms list it as linked.
		road.AssignRelativeData(fromRoom.SortIndex, toward);

		fromRoom.AddExpandRoad(road, toward);
		fromRoom.AddAllLinkedRoad(road, toward);
		toRoom.AddAllLinkedRoad(road, OppositeToward(toward));
	}

	protected Vector3 GetDoorPos(DungeonRoom room, int toward)
	{
		// Door children are read by direction index (0 up, 1 down, 2 left, 3 right), so their
		// child order matters. Without exactly four children, the room's own position is used.
		if (room.DoorTransParent != null && room.DoorTransParent.childCount == 4)
			return room.DoorTransParent.GetChild(toward).position;
		return room.transform.position;
	}

	//***所有房间放好后： 确认各门通往的房间与位置，再初始化房间数据
	protected void FinishRoomsLink()
	{
		// The two passes ensure that every room's door targets are assigned before any room runs
		// InitRoomData.
		for (int i = 0; i < AllDungRoomList.Count; ++i) {
			for (int j = 0; j < AllDungRoomList[i].CurOpenedLinkIndex.Count; ++j) {
				AllDungRoomList[i].AssignLinkedNewArea(AllDungRoomList[i].CurOpenedLinkIndex[j]);
			}
		}
		for (int i = 0; i < AllDungRoomList.Count; ++i) {
			AllDungRoomList[i].InitRoomData();
			AllDungRoomList[i].AssignRenderSortIndex();
			AllDungRoomList[i].SetRoomGizmos();
		}
	}

	//***地下房不在坐标格上，通过传送门与随机的普通房相连
	protected void PlaceUnderRooms()
	{
		// Level-specific picks come first, then general ones. Each list is sampled without
		// repeats, so asking for more prefabs than a list holds yields only what it has.
		List<GameObject> urPreList = PickRandomPrefabs(CurLevelProp.LvSpecURPreList, CurLevelProp.LvSpecURNum);
		urPreList.AddRange(PickRandomPrefabs(GeneralURPreList, CurLevelProp.GeneralURNum));

		// Only normal rooms with a URPortal are candidates. Each candidate hosts at most one under
		// room because it is removed once used, and prefabs beyond the candidate count are not
		// placed.
		var canLinkRoomList = new List<DungeonRoom>();
		for (int i = 0; i < AllDungRoomList.Count; ++i) {
			if (AllDungRoomList[i].RoomClass == DungeonRoom.ClassOfRoom.Normal && AllDungRoomList[i].URPortal != null)
				canLinkRoomList.Add(AllDungRoomList[i]);
		}

		for (int i = 0; i < urPreList.Count && canLinkRoomList.Count > 0; ++i) {
			var linkRoom = canLinkRoomList[Random.Range(0, canLinkRoomList.Count)];
			canLinkRoomList.Remove(linkRoom);

			UnderRoom ur = DungeonPool.Spawn(urPreList[i]).GetComponent<UnderRoom>();
			// Under room i is offset by i * RoomGridInterval.x along x from UnderRoomOriginPos; i
			// = 2 gives an offset of 128 with the default interval.
			ur.transform.position = UnderRoomOriginPos + new Vector3(i * RoomGridInterval.x, 0, 0);
			// Under rooms are kept out of PlaceSituationDict and AllDungRoomList, so
			// FinishRoomsLink skips them and InitRoomData is called here directly.
			ur.SortIndex = new int[] { 2, i };
			ur.InitRoomData();

			linkRoom.AssignMyURPortal(ur);
			ur.URPortal.BuildLinkWithRelativeRoom(linkRoom);
		}
	}

	protected List<GameObject> PickRandomPrefabs(List<GameObject> preList, int num)
	{
		// Samples without replacement from a copy, leaving preList unchanged; a num of 0 or less
		// returns an empty list.
		var restList = new List<GameObject>(preList);
		var result = new List<GameObject>();
		while (result.Count < num && restList.Count > 0) {
			int index = Random.Range(0, restList.Count);
			result.Add(restList[index]);
			restList.RemoveAt(index);
		}
		return result;
	}

	#endregion


	#region 坐标相关

	protected static string CoordKey(int[] coord)
	{
		// Gives, for example, "-1,3" for {-1, 3}; the same format keys PlaceSituationDict and the
		// walk's visited set.
		return coord[0] + "," + coord[1];
	}

	public DungeonRoom GetARoomByCoordinate(int[] coord)
	{
		DungeonRoom room;
		// TryGetValue leaves room null when no room occupies coord.
		PlaceSituationDict.TryGetValue(CoordKey(coord), out room);
		return room;
	}

	public bool IfTheCoordHasARoom(int[] coord)
	{
		return PlaceSituationDict.ContainsKey(CoordKey(coord));
	}

	protected int[] CoordByToward(int[] coord, int toward)
	{
		// Maps 0 to y + 1, 1 to y - 1 and 2 to x - 1; any other value, including -1, falls through
		// to x + 1.
		switch (toward) {
			case 0: return new int[] { coord[0], coord[1] + 1 };
			case 1: return new int[] { coord[0], coord[1] - 1 };
			case 2: return new int[] { coord[0] - 1, coord[1] };
			default: return new int[] { coord[0] + 1, coord[1] };
		}
	}

	//***相邻坐标的方向，不相邻时为 -1
	protected int GetTowardOfCoord(int[] from, int[] to)
	{
		// Compares the keys of the four neighbours; from (0, 0) to (-1, 0) this returns 2.
		for (int t = 0; t < 4; ++t) {
			if (CoordKey(CoordByToward(from, t)) == CoordKey(to)) return t;
		}
		return -1;
	}

	protected int OppositeToward(int toward)
	{
		// An even index maps to the next value and an odd one to the previous, pairing 0 with 1
		// and 2 with 3.
		return (toward % 2 == 0) ? toward + 1 : toward - 1;
	}

	#endregion


	#region 关卡数据清理

	/// <summary>
	/// Despawns everything and removes both pools, so the next CreatePool builds fresh ones. The
	/// room lists are left to CleanFormerLevelData.
	/// </summary>
	public void DestroyAllDungeonObj()
	{
		if (DungeonPool) {
			DungeonPool.DespawnAll();
			PoolManager.Pools.Destroy(DungeonPool.poolName);
			DungeonPool = null;
		}
		if (RoomComponentPool) {
			RoomComponentPool.DespawnAll();
			PoolManager.Pools.Destroy(RoomComponentPool.poolName);
			RoomComponentPool = null;
		}
	}

	public void CleanFormerLevelData()
	{
		//***PlaceSituationDict 被小地图引用，只清空不替换
		PlaceSituationDict.Clear();
		AllDungRoomList.Clear();
		DiscoveredRoomList.Clear();
		OriginDungRoom = null;
		TheMerchantRoom = null;
		CurBossRoom = null;

		// Recomputing the level after the reset gives 0, unless some threshold in
		// WaveLvUpClearRoomNumList is 0 or less.
		ClearedRoomNum = 0;
		UpdateEnemyWaveLvByClearRoomNum();
	}

	#endregion


	#region 已探索房间与传送器

	public void RecordDiscoveredRoom(DungeonRoom room)
	{
		// Keeps rooms in first-discovery order and ignores repeats.
		if (!DiscoveredRoomList.Contains(room)) {
			DiscoveredRoomList.Add(room);
		}
	}

	public void ToggleAllDiscoveredRoomTPM(bool toggle)
	{
		for (int i = 0; i < DiscoveredRoomList.Count; ++i) {
			DiscoveredRoomList[i].ToggleTPM(toggle);
		}
	}

	public void ToggleAllTransferActionPermit(bool toggle)
	{
		for (int i = 0; i < DiscoveredRoomList.Count; ++i) {
			// Discovered rooms without a transfer machine are skipped.
			if (DiscoveredRoomList[i].MyTPM != null) DiscoveredRoomList[i].MyTPM.ToggleActionPermit(toggle);
		}
	}

	//***传送到达的房间的传送器进入到达状态，其余回到待机
	public void AssignTransferAsArrived(int[] sortIndex)
	{
		for (int i = 0; i < DiscoveredRoomList.Count; ++i) {
			var tempTPM = DiscoveredRoomList[i].MyTPM;
			if (tempTPM == null) continue;

			// Matches on both SortIndex entries, so sortIndex must equal the arrived room's
			// SortIndex.
			if (DiscoveredRoomList[i].SortIndex[0] == sortIndex[0] && DiscoveredRoomList[i].SortIndex[1] == sortIndex[1])
				tempTPM.Approaching();
			else
				tempTPM.ReturnIdleState();
		}
	}

	#endregion


	#region 敌人波次与敌人选择

	public void OnPlayerClearARoom(DungeonRoom room)
	{
		// Only normal rooms advance the count, but the wave level is recomputed on every call.
		if (room.RoomClass == DungeonRoom.ClassOfRoom.Normal) {
			ClearedRoomNum += 1;
		}
		UpdateEnemyWaveLvByClearRoomNum();
	}

	public void UpdateEnemyWaveLvByClearRoomNum()
	{
		int waveLv = 0;
		// waveLv becomes index + 1 of the last threshold reached while scanning every entry. With
		// {3, 6, 9}: 2 cleared rooms give 0, 7 give 2, and 12 give 3. The result is then capped at
		// LevelOfWave.Lv4 before the cast.
		for (int i = 0; i < WaveLvUpClearRoomNumList.Count; ++i) {
			if (ClearedRoomNum >= WaveLvUpClearRoomNumList[i]) waveLv = i + 1;
		}
		CurEnemyWaveLevel = (RoomActions.SpawnSpecificWaveEnemy.LevelOfWave)Mathf.Min(waveLv, (int)RoomActions.SpawnSpecificWaveEnemy.LevelOfWave.Lv4);
	}

	//***在担任该职责的同类敌人中随机一个已有Prefab的ID，没有时为 -1
	public int GetEnemyIDByAssginedJob(Enemy.JobOfEnemy job, Enemy.TotalClassOfEnermy enemyClass)
	{
		var idList = new List<int>();
		// Gathers IDs from every entry that matches both job and class, keeping only IDs that have
		// a prefab. An ID listed in two matching entries appears twice and is picked twice as
		// often.
		for (int i = 0; i < EnemyJobInfoList.Count; ++i) {
			if (EnemyJobInfoList[i].EnemyJob != job || EnemyJobInfoList[i].EnemyClass != enemyClass) continue;
			for (int j = 0; j < EnemyJobInfoList[i].EnemyIDList.Count; ++j) {
				if (EnemyPrefabDict.ContainsKey(EnemyJobInfoList[i].EnemyIDList[j])) idList.Add(EnemyJobInfoList[i].EnemyIDList[j]);
			}
		}
		if (idList.Count == 0) {
			Debug.LogError("-----未找到职责为 " + job + " 的 " + enemyClass + " 敌人");
			return -1;
		}
		return idList[Random.Range(0, idList.Count)];
	}

	#endregion
}
