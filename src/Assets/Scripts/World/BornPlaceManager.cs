/*
 * Builds and tears down the starting area. It creates a dedicated pool under the dungeon pool
 * root, spawns the born-place prefab at BornPlaceTrans, records the player spawn point and
 * initializes the prefab. It then places up to three NPCs from the game manager's interactable
 * pool at anchors on that prefab, each NPC gated by its own flag. Activation and teardown reuse
 * the references stored during spawning, so GenerateOriginPlace has to run first.
 */
using UnityEngine;
using PathologicalGames;

public class BornPlaceManager : MonoBehaviour
{
    [HideInInspector]
    public static BornPlaceManager BornPlaceMIns;

    [Tooltip("初始地预制体")]
    public GameObject BornPlacePrefab;
    [HideInInspector]
    public SpawnPool BornPlacePool;
    [Tooltip("初始地坐标")]
    public Transform BornPlaceTrans;

    [HideInInspector]
    public BornPlace TheBornPlace;
    [HideInInspector]
    public Transform BornTrans;

    [Tooltip("解锁天赋NPC pre")]
    public GameObject UnlockTalentNPCPre;
    [HideInInspector]
    public UnlockTalentNPC UnlockTalNPC;
    [Tooltip("")]
    public bool SpawnUnlockTalNPC;

    [Tooltip("解锁装备NPC pre")]
    public GameObject UnlockGearNPCPre;
    [HideInInspector]
    public UnlockGearNPC CurUnlockGearNPC;
    [Tooltip("")]
    public bool SpawnUnlockGearNPC;

    [Tooltip("外围科技NPC pre")]
    public GameObject TechNPC;
    [HideInInspector]
    public TechgradeNPC CurTechNPC;
    [Tooltip("")]
    public bool SpawnTechNPC;

    /// <summary>
    /// Passed to PoolManager when the pool is created; teardown destroys the pool by its own
    /// poolName.
    /// </summary>
    private string BornPlacePoolName = "BornPlacePool";

    #region built-in

    private void Awake()
    {
        BornPlaceManager.BornPlaceMIns = this;
        // Cleared on wake so the first CreatePool call builds the pool.
        this.BornPlacePool = null;
    }

    #endregion


    /// <summary>
    /// 创建Pool
    /// </summary>
    public void CreatePool()
    {
        // Reuses an existing pool and creates one only when none is held.
        if(BornPlacePool == null)
        {
            BornPlacePool = PoolManager.Pools.Create(this.BornPlacePoolName);
            BornPlacePool.transform.parent = MMDungeonGenerator.MMDGIns.DungeonPoolRootTrans;
        }
    }


    /// <summary>
    /// 进入游戏后生成初始地
    /// </summary>
    public void GenerateOriginPlace()
    {
        CreatePool();

        TheBornPlace = BornPlacePool.Spawn(BornPlacePrefab).GetComponent<BornPlace>();
        TheBornPlace.transform.position = BornPlaceTrans.position;
        // The player spawn point comes from the spawned instance, so it is valid only after this
        // spawn.
        BornTrans = TheBornPlace.PlayerBornTrans;

        // Initialized before the NPCs are placed, since they are positioned at anchors on this
        // instance.
        TheBornPlace.InitialOriginPlace();

        SpawnAllNPCs();
    }

    public void SpawnAllNPCs()
    {
        // Each NPC spawns only when its flag is set. TheBornPlace must already exist, because its
        // anchor transforms give the positions.
        if (SpawnUnlockTalNPC)
        {
            UnlockTalNPC = MetalMindGameManager.GMInstance.InteractObjPool.Spawn(UnlockTalentNPCPre).GetComponent<UnlockTalentNPC>();
            UnlockTalNPC.transform.position = TheBornPlace.UnlockTalentNPCTrans.position;
        }

        if (SpawnUnlockGearNPC)
        {
            CurUnlockGearNPC = MetalMindGameManager.GMInstance.InteractObjPool.Spawn(UnlockGearNPCPre).GetComponent<UnlockGearNPC>();
            CurUnlockGearNPC.transform.position = TheBornPlace.UnlockGearNPCTrans.position;
        }

        if(SpawnTechNPC)
        {
            CurTechNPC = MetalMindGameManager.GMInstance.InteractObjPool.Spawn(TechNPC).GetComponent<TechgradeNPC>();
            CurTechNPC.transform.position = TheBornPlace.TechNPCTrans.position;
        }
    }

    public void DespawnAllNPCs()
    {
        // The IsSpawned check means a second call skips NPCs already despawned. Each despawned NPC
        // is then moved to (-50, -50, 0).
        if( SpawnUnlockTalNPC && MetalMindGameManager.GMInstance.InteractObjPool.IsSpawned(UnlockTalNPC.transform))
        {
            MetalMindGameManager.GMInstance.InteractObjPool.Despawn(UnlockTalNPC.transform);
            UnlockTalNPC.transform.position = new Vector3(-50f, -50f, 0f);
        }

        if(SpawnUnlockGearNPC && MetalMindGameManager.GMInstance.InteractObjPool.IsSpawned(CurUnlockGearNPC.transform))
        {
            MetalMindGameManager.GMInstance.InteractObjPool.Despawn(CurUnlockGearNPC.transform);
            CurUnlockGearNPC.transform.position = new Vector3(-50f, -50f, 0f);
        }

        if(SpawnTechNPC && MetalMindGameManager.GMInstance.InteractObjPool.IsSpawned(CurTechNPC.transform))
        {
            MetalMindGameManager.GMInstance.InteractObjPool.Despawn(CurTechNPC.transform);
            CurTechNPC.transform.position = new Vector3(-50f, -50f, 0f);
        }
    }

    /// <summary>
    /// Calls ActiveNPC on each NPC whose flag is set, using the references stored by SpawnAllNPCs.
    /// </summary>
    public void ActiveAllNPCs()
    {
        if(SpawnUnlockTalNPC)
        {
            this.UnlockTalNPC.ActiveNPC();
        }

        if(SpawnUnlockGearNPC)
        {
            CurUnlockGearNPC.ActiveNPC();
        }

        if(SpawnTechNPC)
        {
            CurTechNPC.ActiveNPC();
        }
    }

    /// <summary>
    /// Spawns the prefab without storing the result or setting its position, so the manager's NPC
    /// fields do not point to it.
    /// </summary>
    public void RespawnTheNPC(GameObject NPCPre)
    {
        MetalMindGameManager.GMInstance.InteractObjPool.Spawn(NPCPre);
    }

    public void ActiveOriginPlace()
    {
        ActiveAllNPCs();
    }

    /// <summary>
    /// NPCs are despawned before the born place, and the pool is destroyed by name only after its
    /// instance has been returned to it.
    /// </summary>
    public void DestroyOriginPlace()
    {
        DespawnAllNPCs();

        if (BornPlacePool)
        {
            BornPlacePool.Despawn(TheBornPlace.transform);
            PoolManager.Pools.Destroy(BornPlacePool.poolName);
            TheBornPlace = null;
        }
    }

}
