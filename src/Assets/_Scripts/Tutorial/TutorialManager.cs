/*
 * Runs the tutorial level as a phase machine: TutorialPhase moves through BaseIntro, LootWeapons,
 * MLab_W, Combat01, MLab_AC, Combat02, MLab_E and Combat03 to End, and each public handler
 * branches on it. Rooms must be assigned through the Assign methods before InitTutorial, which
 * spawns the shared NPC and hands it to every room. PreparationBeforePlayerStage then picks up the
 * player and pools, so it must follow InitTutorial and Start. Dialogue callbacks, book closes, lab
 * exits, room arrivals and failures all enter through the public methods here, and the progress
 * flags and CurTaskExeState decide what each call does. Hint transforms are spawned from the UI
 * pool, kept in the m_Spawned fields and returned to the pool when the player leaves the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    #region Member

    /// <summary>
    /// Singleton reference assigned in Awake. If several instances exist, the last one to wake
    /// wins.
    /// </summary>
    public static TutorialManager TutorialMngIns = null;

    /// <summary>
    /// Assigned in PreparationBeforePlayerStage and null before that. Every handler that touches
    /// the player depends on it.
    /// </summary>
    [HideInInspector] public Player MyPlayer;
    /// <summary>
    /// Taken from UIManager in PreparationBeforePlayerStage. All tip spawns and despawns go through
    /// this pool, so they fail before that call.
    /// </summary>
    private SpawnPool UIPool;
    /// <summary>
    /// Taken from the game manager in PreparationBeforePlayerStage, which SpawnUnlockMechEffect
    /// needs first.
    /// </summary>
    private SpawnPool EffectPool;

    /// <summary>
    /// Fetched in Start, so UIManager.UIMInstance must already exist by then.
    /// </summary>
    [HideInInspector] public TutorialBookMng TutorBookMng;

    [Tooltip("")]
    public GameObject TutorialNPCPrefab;

    /// <summary>
    /// Phases in the order the handlers advance them. MLab_W is set both when all weapons are
    /// looted and again when the lab is first entered.
    /// </summary>
    public enum PhaseOfTutorial
    {
        NotReady, //尚未准备状态
        BaseIntro, //简介状态，也就是开场白状态
        LootWeapons, //捡枪，捡两把枪
        MLab_W, //战斗1前装配枪械
        Combat01, //战斗1，击杀木桩
        MLab_AC, //战斗1-2期间装配盔甲和机核
        Combat02, //战斗2，偷盔甲和机核
        MLab_E, //战斗2之后装配引擎
        Combat03, //战斗3，靶场索敌训练 --催化剂配方按键说明
        End, //教程结束状态，按分支划分，暂时留着
    }

    /// <summary>
    /// Read by almost every handler to choose a branch. ResetProcessData puts it back to NotReady,
    /// and so does leaving the tutorial.
    /// </summary>
    public PhaseOfTutorial TutorialPhase = PhaseOfTutorial.NotReady;

    /// <summary>
    /// Spawned from InteractObjPool in InitTutorial and shared with all five rooms.
    /// FuncOnLeaveTutorial despawns it.
    /// </summary>
    [HideInInspector] public TutorialNPC TutorialRob; //教程机器狗NPC（汉克）

    /// <summary>
    /// Copied from the prepare room's PlayerEnterTrans when that room is assigned.
    /// </summary>
    [HideInInspector] public Transform PlayerEnterTutoTrans;

    [HideInInspector] public TutorialPreRoom MyPreRoom;

    [HideInInspector] public TutorialLabRoom MyLabRoom;

    [HideInInspector] public TutorialWareHouse MyWareHouse;

    [HideInInspector] public TutorialRangeRoom MyRangeRoom;

    [HideInInspector] public TutorialTrapRoom MyTrapRoom;

    //为了完成某个任务设立标志，用于主角失败后重置环境和完成任务
    public enum ExeStateOfCurTask
    {
        /// <summary>
        /// Idle state. TransportToTrapRoom sets it so the first arrival in the trap room counts as
        /// a fresh start.
        /// </summary>
        Null,
        /// <summary>
        /// Set when combat enemies spawn or the trap starts. PlayerFailInThisPhase reacts only in
        /// this state.
        /// </summary>
        Running,
        /// <summary>
        /// Set by PlayerFailInThisPhase. Arrival handling reads it to choose the retry dialogue and
        /// setup.
        /// </summary>
        Fail,
        /// <summary>
        /// Set on clearing the target enemies or reaching the trap room's end. Failure and finish
        /// handlers ignore further calls in this state.
        /// </summary>
        Success,
    }

    /// <summary>
    /// Shared between the combat and trap handlers and the failure handlers. ResetProcessData does
    /// not reset it.
    /// </summary>
    public ExeStateOfCurTask CurTaskExeState = ExeStateOfCurTask.Null;

    #region 过程标志

    //仓库中已经捡了所有的武器
    [HideInInspector] public bool HasLootAllWeapons;

    /// <summary>
    /// Set when PhaseStartTalk_MLab runs.
    /// </summary>
    [HideInInspector] public bool HasEnterLabFirstTime;

    /// <summary>
    /// Set on entering the range room during Combat01. Enemies spawn on the next book close only
    /// when this is true and HasSpawnCombat01Enemy is false.
    /// </summary>
    [HideInInspector] public bool HasEnterRangeRoomInCombat01P;

    /// <summary>
    /// Guards against spawning Combat01 enemies twice. It is cleared on failure so closing the book
    /// can spawn them again.
    /// </summary>
    [HideInInspector] public bool HasSpawnCombat01Enemy;

    /// <summary>
    /// DealOnPressExitInMLab reads this in MLab_AC. While it is false the lab can be left without
    /// the equipment check.
    /// </summary>
    [HideInInspector] public bool HasLootAandC;

    /// <summary>
    /// Only cleared by ResetProcessData.
    /// </summary>
    [HideInInspector] public bool HasTransportToLab;

    /// <summary>
    /// Set on entering the range room during Combat02. It gates the Combat02 spawn in
    /// DealOnExitTutorialBook.
    /// </summary>
    [HideInInspector] public bool HasEnterRangeRoomInCombat02P;

    /// <summary>
    /// Guards the Combat02 spawn and is cleared when the player fails that fight.
    /// </summary>
    [HideInInspector] public bool HasSpawnCombat02Enemy;

    /// <summary>
    /// DealOnPressExitInMLab reads this in MLab_E to decide whether leaving the lab requires the
    /// engine check.
    /// </summary>
    [HideInInspector] public bool HasLootE;

    /// <summary>
    /// Set once the player has arrived in the trap room. Closing the book before the trap starts
    /// then triggers node 32.
    /// </summary>
    [HideInInspector] public bool HasEnterTrapRoom;

    /// <summary>
    /// Set by StartTrapRoomTask and cleared on failure. Reaching the end does nothing while it is
    /// false.
    /// </summary>
    [HideInInspector] public bool HasStartedTrap;

    #endregion

    /// <summary>
    /// Prefab spawned from EffectPool by SpawnUnlockMechEffect.
    /// </summary>
    [Tooltip("解锁机制的特效Pre")]
    public GameObject UnlockMechEffectPre;

    /// <summary>
    /// Static, so it belongs to the class rather than to an instance and persists between runs
    /// within the session. It is set on finishing the trap room, and OnPlayerEnterTutorial reads it
    /// to pick the opening dialogue.
    /// </summary>
    [HideInInspector] public static bool HasCompletedTutorial = false;

    #endregion
    
    #region ClientMain

    /// <summary>
    /// Only registers the singleton. Dependencies are fetched later in Start and
    /// PreparationBeforePlayerStage.
    /// </summary>
    private void Awake()
    {
        TutorialMngIns = this;
    }

    private void Start()
    {
        TutorBookMng = UIManager.UIMInstance.TutorBookMng;
    }

    private void Update()
    {

    }

    #endregion

    /// <summary>
    /// 生成教程房间前该做的准备
    /// </summary>
    public void BeforeGenerateTutorialLv()
    {
    }

    #region 生成教程过程

    /// <summary>
    /// Depends on all five rooms being assigned first, because it reads MyPreRoom and sets the NPC
    /// on every room. The NPC stands at the prepare room's first position with actions disabled
    /// until OnPlayerEnterPreRoom turns them on.
    /// </summary>
    public void InitTutorial()
    {
        // Clears the flags left by an earlier run before the new NPC is set up.
        ResetProcessData(); //重设过程数据

        //创建教程机器狗
        TutorialRob = MetalMindGameManager.GMInstance.InteractObjPool.Spawn(TutorialNPCPrefab)
            .GetComponent<TutorialNPC>();
        // Needs at least one stand position in the prepare room.
        TutorialRob.transform.position = MyPreRoom.TutoNPCStandPosList[0].position;
        TutorialRob.ToggleActionPermit(false);
        MyPreRoom.TutorialRob = TutorialRob;
        MyWareHouse.TutorialRob = TutorialRob;
        MyLabRoom.TutorialRob = TutorialRob;
        MyRangeRoom.TutorialRob = TutorialRob;
        MyTrapRoom.TutorialRob = TutorialRob;
    }

    /// <summary>
    /// Returns the phase to NotReady and clears all eleven progress flags. CurTaskExeState, the tip
    /// transforms and the static completion flag are left unchanged.
    /// </summary>
    protected void ResetProcessData()
    {
        TutorialPhase = PhaseOfTutorial.NotReady;

        HasLootAllWeapons = false;
        HasEnterLabFirstTime = false;
        HasEnterRangeRoomInCombat01P = false;
        HasSpawnCombat01Enemy = false;
        HasLootAandC = false;
        HasTransportToLab = false;
        HasEnterRangeRoomInCombat02P = false;
        HasSpawnCombat02Enemy = false;
        HasLootE = false;
        HasEnterTrapRoom = false;
        HasStartedTrap = false;
    }

    /// <summary>
    /// 将序章房间赋给本剧情
    /// </summary>
    /// <param name="room"></param>
    public void AssignMyPrepareRoom(TutorialPreRoom room)
    {
        MyPreRoom = room;
        // Copies the entry transform now, so the prepare room must be assigned before anything
        // reads PlayerEnterTutoTrans.
        PlayerEnterTutoTrans = MyPreRoom.PlayerEnterTrans;
    }

    public void AssignMyLabRoom(TutorialLabRoom room)
    {
        MyLabRoom = room;
    }

    public void AssignMyWareHouse(TutorialWareHouse room)
    {
        MyWareHouse = room;
    }

    public void AssignMyRangeRoom(TutorialRangeRoom room)
    {
        MyRangeRoom = room;
    }

    public void AssignMyTrapRoom(TutorialTrapRoom room)
    {
        MyTrapRoom = room;
    }

    /// <summary>
    /// Must run after InitTutorial, because it activates TutorialRob, and after Start, because it
    /// uses TutorBookMng. Locking every book tag here means pages appear only when
    /// ShowTutorBookByIndex unlocks them during a phase.
    /// </summary>
    public void PreparationBeforePlayerStage()
    {
        this.MyPlayer = MetalMindGameManager.PlayerSc;
        UIPool = UIManager.UIMInstance.UIPool;
        EffectPool = MetalMindGameManager.GMInstance.EffectPool;

        //开启剧情NPC的活跃状态
        TutorialRob.ActiveNPC();

        TutorBookMng.LockAllTag();
        TutorBookMng.ToggleTutorialBookPanel(false);
    }

    public void EnterToTutorialLevel()
    {
        // The coroutine runs on this component, so it stops if this GameObject is deactivated.
        StartCoroutine(MetalMindGameManager.GMInstance.EnterTutorialLevel());
    }

    #endregion

    #region 教程过程

    public void OnPlayerEnterPreRoom()
    {
        // The room handles its own entry first. Then the NPC stops turning to face the player and
        // may act.
        MyPreRoom.OnPlayerEnterRoom();
        TutorialRob.AlwaysFaceToPlayer = false;
        TutorialRob.ToggleActionPermit(true);
    }

    /// <summary>
    /// Parents the pooled effect first, so the offset is applied in the parent's local space. A
    /// scaleV of 2 gives a local scale of (2,2,2).
    /// </summary>
    private void SpawnUnlockMechEffect(Transform parent, Vector3 offset, float scaleV)
    {
        Transform newEffect = EffectPool.Spawn(UnlockMechEffectPre);
        newEffect.SetParent(parent);
        newEffect.transform.localScale = Vector3.one * scaleV;
        newEffect.localPosition = offset;
    }

    /// <summary>
    /// indexList must not be empty because its first entry picks the tag. The selected tag is that
    /// entry plus one: {4,5} selects tag 5. Player actions are banned with this GameObject as the
    /// source, and LetPlayerGoOn or a later TogglePlayerActionPermit(true, this) lifts the ban.
    /// </summary>
    private void ShowTutorBookByIndex(List<int> indexList)
    {
        TutorBookMng.HideUnlockedTagNewIcon();
        TutorBookMng.UnlockAListOfTagContent(indexList);
        TutorBookMng.ToggleTutorialBookPanel(true);
        
        TutorBookMng.ChooseTagByIndex(indexList[0]+1);
        MyPlayer.TogglePlayerActionPermit(false,this.gameObject);
    }

    /// <summary>
    /// A missing brick is skipped silently. Otherwise the brick's Animator gets its "Active" bool.
    /// </summary>
    private void ToggleGuideBrickActive(EffectAnimObj theBrick, bool toggle)
    {
        if (theBrick == null)
        {
            return;
        }
        
        theBrick.MyAnimator.SetBool("Active",toggle);
    }

    /// <summary>
    /// Picks dialogue node 0 on a first run and node 1 when the static completion flag is already
    /// set.
    /// </summary>
    public void OnPlayerEnterTutorial()
    {
        int talkidI = 0;

        if (HasCompletedTutorial)
        {
            talkidI = 1;
        }

        TutorialRob.AssignStartNodeToTalk(talkidI);
    }

    public void PhaseStartTalk_BaseIntro()
    {
        // Stops the running dialogue before setting the phase and starting node 3, so the two
        // conversations don't overlap.
        TutorialRob.StopMyDialogue();
        TutorialPhase = PhaseOfTutorial.BaseIntro;
        TutorialRob.AssignStartNodeToTalk(3);
    }

    public void ShowTutorBook_BaseIntro()
    {
        // Clears the chosen tag before the first page opens.
        TutorBookMng.CurChosenTagIndex = -1;
        List<int> indexList = new List<int>()
        {
            0,
        };

        ShowTutorBookByIndex(indexList);
    }

    /// <summary>
    /// Called from DealOnExitTutorialBook, so closing the intro book continues the conversation at
    /// node 5.
    /// </summary>
    public void PhaseEndTalk_BaseIntro()
    {
        TutorialRob.AssignStartNodeToTalk(5);
    }

    public void LetPlayerGoOn()
    {
        // Lifts every action ban, including the one ShowTutorBookByIndex set. The camera is also
        // restored and the prepare room's first guide brick activated.
        MyPlayer.ClearAllActBan(); //玩家可以开始操作
        MetalMindGameManager.GMInstance.RecoverCamAllPermission();
        TutorialRob.ConvertToIdleTalkNode();
        //激活箱子位置的引导砖
        ToggleGuideBrickActive(MyPreRoom.TutorialGuideBrickList[0],true);
        MyPreRoom.OpenRoomAllDoors();
    }

    public IEnumerator OnEnterWarehouseFirstly()
    {
        MyWareHouse.CloseRoomAllDoors();
        TutorialRob.CanInteract = false;//交互禁止
        
        TutorialRob.transform.position = MyWareHouse.TutoNPCStandPosList[0].position;
        TutorialPhase = PhaseOfTutorial.LootWeapons;
        //延迟播放弃武器声效
        yield return new WaitForSeconds(1);
        MyWareHouse.SpawnAllGearLoot();
        
        //在多个武器音效播放后再播放汉克台词//延时
        yield return new WaitForSeconds(1);
        TutorialRob.AssignStartNodeToTalk(7);
        TutorialRob.ConvertToIdleTalkNode();
        TutorialRob.CanInteract = true;//交互解除
    }

    public void OnLootAllWeapons()
    {
        HasLootAllWeapons = true;
        StartCoroutine(DelayFuncOnLootAllWeapons());
        TutorialPhase = PhaseOfTutorial.MLab_W;
    }

    IEnumerator DelayFuncOnLootAllWeapons()
    {
        yield return new WaitForSeconds(1.25f);
        TutorialRob.AssignStartNodeToTalk(9);
    }

    public void ShowTutorBook_Weapon()
    {
        List<int> indexList = new List<int>()
        {
            3,
        };
        ShowTutorBookByIndex(indexList);
    }

    /// <summary>
    /// Moves the NPC into the lab, closes the lab doors and spawns a hint under each weapon slot
    /// anchor. The local position and rotation are zeroed so each hint sits exactly on its anchor.
    /// </summary>
    public void PhaseStartTalk_MLab()
    {
        TutorialRob.transform.position = MyLabRoom.TutoNPCStandPosList[0].position;

        TutorialPhase = PhaseOfTutorial.MLab_W;
        MyLabRoom.CloseRoomAllDoors();
        HasEnterLabFirstTime = true;
        TutorialRob.AssignStartNodeToTalk(12);
        TutorialRob.ConvertToIdleTalkNode();

        m_SpawnedW01 = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.W01TipPos);
        m_SpawnedW01.localPosition = Vector3.zero;
        m_SpawnedW01.localRotation = Quaternion.Euler(0f, 0f, 0f);

        m_SpawnedW02 = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.W02TipPos);
        m_SpawnedW02.localPosition = Vector3.zero;
        m_SpawnedW02.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    /// <summary>
    /// In MLab_W the machine lab UI is blocked with this GameObject as the source.
    /// DealOnExitTempTutorBook unblocks it.
    /// </summary>
    public void OnEnterMLabMachine()
    {
        if (TutorialPhase == PhaseOfTutorial.MLab_W)
            MachineLabUI.Instance.ToggleActPermission(false,this.gameObject);
    }

    /// <summary>
    /// Returns true only when tmpPaseFinish and both part flags are true; any phase outside the
    /// three lab phases returns false. In MLab_W both weapons must be present and each must be
    /// 10100 or 10101 in either slot, so 10101 and 10100 pass. In MLab_AC the armor must be 20100
    /// and the core 40100. MLab_E also requires engine 30100. As a side effect each slot's hint is
    /// despawned when the slot is filled and respawned when it is empty.
    /// </summary>
    private bool CheckIfEquippedPhaseGears()
    {
        bool tmpPaseFinish = false;
        bool w1PartEquipped = false;
        bool w2PartEquipped = false;

        switch (TutorialPhase)
        {
            case PhaseOfTutorial.MLab_W:
                if (MyPlayer.Weapon01 && MyPlayer.Weapon02)
                {
                    if ((MyPlayer.Weapon01.EquipmentID == 10100 || MyPlayer.Weapon01.EquipmentID == 10101))
                    {
                        //这是标准版新手引导的实现--要求两把枪一定放到指定的两个枪孔上
                        if ((MyPlayer.Weapon02.EquipmentID == 10101 || MyPlayer.Weapon02.EquipmentID == 10100))
                        {
                            tmpPaseFinish = true;
                        }
                    }
                }

                // In MLab_W the result depends only on tmpPaseFinish, so both part flags are
                // forced true.
                w1PartEquipped = true;
                w2PartEquipped = true;

                // A weapon box with equipment loses its hint, and an empty box regains one if it
                // has none.
                if (MachineLabUI.Instance.EquippedWpBox01.RelativeE != null)
                {
                    if (m_SpawnedW01 != null)
                    {
                        UIPool.Despawn(m_SpawnedW01);
                        m_SpawnedW01 = null;
                    }
                }
                else if (m_SpawnedW01 == null)
                {
                    m_SpawnedW01 = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.W01TipPos);
                    m_SpawnedW01.localPosition = Vector3.zero;
                    m_SpawnedW01.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                
                if (MachineLabUI.Instance.EquippedWpBox02.RelativeE != null)
                {
                    if (m_SpawnedW02 != null)
                    {
                        UIPool.Despawn(m_SpawnedW02);
                        m_SpawnedW02 = null;
                    }
                }
                else if (m_SpawnedW02 == null)
                {
                    m_SpawnedW02 = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.W02TipPos);
                    m_SpawnedW02.localPosition = Vector3.zero;
                    m_SpawnedW02.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                break;
            // In this phase tmpPaseFinish and the second flag are always true, so the result rests
            // on the armor and core IDs.
            case PhaseOfTutorial.MLab_AC:
                if (MyPlayer.ArmorMode.EquipmentID == 20100 && (MyPlayer.CoreMode != null) &&
                    MyPlayer.CoreMode.EquipmentID == 40100)
                {
                    w1PartEquipped = true;
                }

                w2PartEquipped = true;

                //当前目标达成判定
                tmpPaseFinish = true;

                // The armor hint is kept only while the armor box holds something other than
                // 20100.
                if (MachineLabUI.Instance.EquippedArBox.RelativeE.EquipmentID == 20100)
                {
                    if (m_SpawnedArmorTip != null)
                    {
                        UIPool.Despawn(m_SpawnedArmorTip);
                        m_SpawnedArmorTip = null;
                    }
                }
                else if (m_SpawnedArmorTip == null)
                {
                    m_SpawnedArmorTip = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.ArmorTipPos);
                    m_SpawnedArmorTip.localPosition = Vector3.zero;
                    m_SpawnedArmorTip.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                
                if (MachineLabUI.Instance.EquippedCoreBox.RelativeE != null)
                {
                    if (m_SpawnedCore != null)
                    {
                        UIPool.Despawn(m_SpawnedCore);
                        m_SpawnedCore = null;
                    }
                }
                else if (m_SpawnedCore == null)
                {
                    m_SpawnedCore= UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.CoreTipPos);
                    m_SpawnedCore.localPosition = Vector3.zero;
                    m_SpawnedCore.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                break;
            // The first flag checks armor and core again, and the second checks the engine.
            case PhaseOfTutorial.MLab_E:
                if (MyPlayer.ArmorMode.EquipmentID == 20100 && (MyPlayer.CoreMode != null) &&
                    MyPlayer.CoreMode.EquipmentID == 40100)
                {
                    w1PartEquipped = true;
                }

                if (MyPlayer.EngineMode.EquipmentID == 30100)
                {
                    w2PartEquipped = true;
                }

                tmpPaseFinish = true;

                // The engine hint is removed once the engine box holds 30100, and spawned again
                // otherwise.
                if (MachineLabUI.Instance.EquippedEngBox.RelativeE.EquipmentID == 30100)
                {
                    if (m_SpawnedEngineTips != null)
                    {
                        UIPool.Despawn(m_SpawnedEngineTips);
                        m_SpawnedEngineTips = null;
                    }
                }
                else if (m_SpawnedEngineTips == null)
                {
                    m_SpawnedEngineTips = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.EngineTipPos);
                    m_SpawnedEngineTips.localPosition = Vector3.zero;
                    m_SpawnedEngineTips.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
                break;
            default:
                break;
        }

        if (tmpPaseFinish  && w1PartEquipped  && w2PartEquipped)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// When the phase's gear is incomplete the player stays in the lab and node 13 plays, unless a
    /// dialogue is already running. When it is complete the lab closes.
    /// </summary>
    public void CheckIfEquippedWeaponsOnExitMLab()
    {
        if (!CheckIfEquippedPhaseGears())
        {
            if (!DialogueUIManager.DialogueMng.IsInDialogue)
            {
                TutorialRob.AssignStartNodeToTalk(13);
            }
        }
        else
        {
            MachineLabUI.Instance.LeaveMachineLab();
        }
    }

    /// <summary>
    /// Called on each install. It acts only once the phase's gear is complete: it stops the current
    /// dialogue, then starts the next combat phase. MLab_E opens no door because the trap room is
    /// reached by TransportToTrapRoom.
    /// </summary>
    public void CheckIfEquippedAllGearsWhenInstall()
    {
        if (CheckIfEquippedPhaseGears())
        {
            TutorialRob.StopMyDialogue();
            switch (TutorialPhase)
            {
                case PhaseOfTutorial.MLab_W:
                    //开启门,播放内容
                    MyLabRoom.OpenRoomDirectionDoor(Door.DirOfDoor.Right);
                    PhaseStartTalk_Combat01();
                    break;
                case PhaseOfTutorial.MLab_AC:
                    //开启门
                    MyLabRoom.OpenRoomDirectionDoor(Door.DirOfDoor.Right);
                    PhaseStartTalk_Combat02();

                    // The map hint is parented under the map, so it is moved back under the pool
                    // before despawning.
                    if (m_SpawnedMapTip != null)
                    {
                        m_SpawnedMapTip.SetParent(UIPool.transform);
                        UIPool.Despawn(m_SpawnedMapTip);
                        m_SpawnedMapTip = null;
                    }
                    break;
                case PhaseOfTutorial.MLab_E:
                    PhaseStartTalk_Combat03();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the phase to Combat01 and plays node 14. Enemies wait until the player enters the
    /// range room and then closes the book.
    /// </summary>
    private void PhaseStartTalk_Combat01()
    {
        TutorialPhase = PhaseOfTutorial.Combat01;
        TutorialRob.AssignStartNodeToTalk(14);
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// Closes the range room, then after 1 second plays node 15 and switches the game to FightMode.
    /// The spawn happens later in DealOnExitTutorialBook.
    /// </summary>
    public IEnumerator OnEnterRangeRoomInCombat01P()
    {
        HasEnterRangeRoomInCombat01P = true;
        MyRangeRoom.CloseRoomAllDoors();
        //延时
        yield return new WaitForSeconds(1f);

        TutorialRob.AssignStartNodeToTalk(15);

        MetalMindGameManager.GMInstance.GameActionMode = MetalMindGameManager.ActionModeOfGame.FightMode;
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// Marks the task Running so that a death now counts as a failure, and restores the player to
    /// full state before spawning.
    /// </summary>
    private void SpawnCombat01Enemy()
    {
        CurTaskExeState = ExeStateOfCurTask.Running;
        MyPlayer.RecoverToBestState(false);
        HasSpawnCombat01Enemy = true;
        MyRangeRoom.SpawnEnemyForCombat();
    }

    /// <summary>
    /// Marks success, then advances the phase. Combat01 leads to MLab_AC with armor and core hints,
    /// and Combat02 leads to MLab_E with an engine hint. Combat03 changes nothing. The NPC returns
    /// to its idle node in every case.
    /// </summary>
    public void OnClearAllTargetEnemy()
    {
        CurTaskExeState = ExeStateOfCurTask.Success;
        //通关战斗后

        switch (TutorialPhase)
        {
            case PhaseOfTutorial.Combat01:
                TutorialPhase = PhaseOfTutorial.MLab_AC;
                
                TutorialRob.AssignStartNodeToTalk(16);

                m_SpawnedArmorTip = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.ArmorTipPos);
                m_SpawnedArmorTip.localPosition = Vector3.zero;
                m_SpawnedArmorTip.localRotation = Quaternion.Euler(0f, 0f, 0f);
                m_SpawnedCore = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.CoreTipPos);
                m_SpawnedCore.localPosition = Vector3.zero;
                m_SpawnedCore.localRotation = Quaternion.Euler(0f, 0f, 0f);
                break;
            case PhaseOfTutorial.Combat02:
                TutorialPhase = PhaseOfTutorial.MLab_E;
                TutorialRob.AssignStartNodeToTalk(26);
                
                m_SpawnedEngineTips = UIPool.Spawn(MachineLabUI.Instance.GenTipPre, MachineLabUI.Instance.EngineTipPos);
                m_SpawnedEngineTips.localPosition = Vector3.zero;
                m_SpawnedEngineTips.localRotation = Quaternion.Euler(0f, 0f, 0f);
                break;
            case PhaseOfTutorial.Combat03:
                //不需要做任何动作
                break;
            default:
                break;
        }

        TutorialRob.ConvertToIdleTalkNode();
    }

    public void DropArmorAndCoreLootBox()
    {
        MyRangeRoom.DropArmorAndCoreLootBox();
    }

    /// <summary>
    /// Shows page 1, then spawns the map hint without a parent and moves it under the map's origin
    /// room marker. Its position is zeroed and its scale set to one so it fits the map.
    /// </summary>
    public void ShowTutorBook_Transport()
    {
        List<int> indexList = new List<int>()
        {
            1,
        };
        ShowTutorBookByIndex(indexList);

        TutorialRob.ConvertToIdleTalkNode();

        
        //显示传送器图标
        m_SpawnedMapTip = UIPool.Spawn(MachineLabUI.Instance.MapTipPre);
        m_SpawnedMapTip.SetParent(UIManager.UIMInstance.LMapManager.OriginRoomPos);
        m_SpawnedMapTip.localPosition = Vector3.zero;
        m_SpawnedMapTip.localScale = Vector3.one;
    }

    /// <summary>
    /// Retry setup after a Combat01 or Combat02 failure. talkNode is 19 or 39, passed by
    /// DealAfterTransportToTheRoom. The player is restored, the range room resets and the range
    /// room's left door and the lab's right door open. Player actions and the retry dialogue follow
    /// 1 second later.
    /// </summary>
    private IEnumerator DealAfterCombat0102Failed(int talkNode)
    {
        MyPlayer.RecoverToBestState(false);
        MyRangeRoom.OnPlayerFailedInCombat();
        //打开门，退出时关闭门
        MyRangeRoom.OpenRoomDirectionDoor(Door.DirOfDoor.Left);
        MyLabRoom.OpenRoomDirectionDoor(Door.DirOfDoor.Right);
        //重置标志，这样汉克可以再次生成敌人战斗
        HasSpawnCombat01Enemy = false;
        //延迟
        yield return new WaitForSeconds(1);

        //开启玩家行动
        MyPlayer.TogglePlayerActionPermit(true,this.gameObject);

        //进入教程战斗1前
        TutorialRob.AssignStartNodeToTalk(talkNode);
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// Moves the phase to Combat02 and plays node 25.
    /// </summary>
    private void PhaseStartTalk_Combat02()
    {
        TutorialPhase = PhaseOfTutorial.Combat02;

        TutorialRob.AssignStartNodeToTalk(25);
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// Closes the range room and shows the armor and core pages after 1 second. Closing that book
    /// spawns the enemies through DealOnExitTutorialBook.
    /// </summary>
    public IEnumerator OnEnterRangeRoomInCombat02P()
    {
        HasEnterRangeRoomInCombat02P = true;
        MyRangeRoom.CloseRoomAllDoors();

        //延时
        yield return new WaitForSeconds(1f);

        ShowTutorBook_ArmorAndCore();
    }

    private void ShowTutorBook_ArmorAndCore()
    {
        // Unlocks pages 4 and 5, and ShowTutorBookByIndex selects tag 5.
        List<int> indexList = new List<int>()
        {
            4, 5,
        };
        ShowTutorBookByIndex(indexList);
    }

    /// <summary>
    /// Same as SpawnCombat01Enemy, but guarded by the Combat02 flag.
    /// </summary>
    private void SpawnCombat02Enemy()
    {
        CurTaskExeState = ExeStateOfCurTask.Running;

        MyPlayer.RecoverToBestState(false);
        HasSpawnCombat02Enemy = true;
        MyRangeRoom.SpawnEnemyForCombat();
    }

    public void DropEngineLootBox()
    {
        MyRangeRoom.DropEngineLootBox();
    }

    #region 靶场陷阱战斗

    /// <summary>
    /// Moves the phase to Combat03 and plays node 29. The move to the trap room happens in
    /// TransportToTrapRoom.
    /// </summary>
    public void PhaseStartTalk_Combat03() //战斗3（靶场索敌训练）
    {
        TutorialPhase = PhaseOfTutorial.Combat03;

        TutorialRob.AssignStartNodeToTalk(29);
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// The lab closes before the transport. The state is reset to Null so the arrival counts as a
    /// first entry and plays node 31.
    /// </summary>
    public void TransportToTrapRoom()
    {
        //先关闭机械实验室界面，然后进行移动
        MachineLabUI.Instance.LeaveMachineLab();

        MetalMindGameManager.GMInstance.TransportPlayerToARoomPos(MyTrapRoom, MyTrapRoom.PlayerStartPos.position);
        CurTaskExeState = ExeStateOfCurTask.Null;
    }

    /// <summary>
    /// Runs on reaching the trap room in Combat03 from Null or Fail. It hides the map with this
    /// GameObject as the ban source, leaves the lab and marks HasEnterTrapRoom. It then freezes the
    /// player facing right and refills electricity to the maximum. After 1 second it plays node 31,
    /// or node 36 after a failure.
    /// </summary>
    private IEnumerator DealAfterTransportToTrapRoom()
    {
        if (CurTaskExeState == ExeStateOfCurTask.Fail)
        {
            //开启玩家行动
            MyPlayer.TogglePlayerActionPermit(true,this.gameObject);
        }

        //解决地图UI显示问题--显示
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(this.gameObject);
        
        MachineLabUI.Instance.LeaveMachineLab();

        HasEnterTrapRoom = true;
        MyPlayer.TogglePlayerActionPermit(false,this.gameObject);
        MyPlayer.AssignAvaToward(BasicAvatar.CharacterToward.Right);
        MyPlayer.RecoverElecOnce(MyPlayer.CurElecMaxLim);
        yield return new WaitForSeconds(1);

        int talkNode = 31;
        if (CurTaskExeState == ExeStateOfCurTask.Fail)
        {
            talkNode = 36;
        }
        TutorialRob.AssignStartNodeToTalk(talkNode);
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// Unlocks page 6, and ShowTutorBookByIndex selects tag 7.
    /// </summary>
    public void ShowTutorBook_Engine()
    {
        List<int> indexList = new List<int>()
        {
            6,
        };
        ShowTutorBookByIndex(indexList);
    }

    /// <summary>
    /// Starts the trap task: it frees the player, marks Running so a death counts as failure,
    /// starts the ray trap and lights the trap room's first guide brick.
    /// </summary>
    public void StartTrapRoomTask()
    {
        HasStartedTrap = true;
        
        MyPlayer.TogglePlayerActionPermit(true,this.gameObject);
        CurTaskExeState = ExeStateOfCurTask.Running;
        MyTrapRoom.StartRayTrap();
        
        //激活引导砖
        ToggleGuideBrickActive(MyTrapRoom.TutorialGuideBrickList[0],true);
    }
    
    /// <summary>
    /// Ignored until the trap has started and while the state is not Running, so an arrival after a
    /// failure or a finish does nothing. On success it stops the trap, sets End and plays the final
    /// node 37. It then lifts the map's display limit, sets the static completion flag and saves
    /// the archive.
    /// </summary>
    public void OnPlayerReachFinalInTrapRoom()
    {
        if (!HasStartedTrap)
        {
            return;
        }

        if (CurTaskExeState != ExeStateOfCurTask.Running)
        {
            return;
        }
        MyTrapRoom.StopRayTrap();
        //结束机制
        CurTaskExeState = ExeStateOfCurTask.Success;
        TutorialPhase = PhaseOfTutorial.End;

        TutorialRob.AssignStartNodeToTalk(37);
        TutorialRob.ConvertToFinalTalkNode();
        
        //开启融合传送器---开启图标在融合传送器上
        UIManager.UIMInstance.LMapManager.CleanLMapShowLimit();
        
        HasCompletedTutorial = true;
        
        MMArchiveManager.ArchiveMngIns.SaveArchive();
    }

    #endregion

    #region 运输部分

    /// <summary>
    /// Called after each transport, and routed by phase. Combat01 and Combat02 react only to a
    /// failed arrival in the lab, which is where DelayResetOnPlayerFail sends the player. Combat03
    /// reacts only in the trap room with Null or Fail, so arrivals while Running or after Success
    /// are ignored.
    /// </summary>
    public void DealAfterTransportToTheRoom(DungeonRoom room)
    {
        switch (TutorialPhase)
        {
            case PhaseOfTutorial.Combat01:
                if (room == MyLabRoom && CurTaskExeState == ExeStateOfCurTask.Fail)
                {
                    StartCoroutine(DealAfterCombat0102Failed(19));
                }

                break;
            case PhaseOfTutorial.Combat02:
                if (room == MyLabRoom && CurTaskExeState == ExeStateOfCurTask.Fail)
                {
                    StartCoroutine(DealAfterCombat0102Failed(39));
                }

                break;
            case PhaseOfTutorial.Combat03:
                if (room == MyTrapRoom)
                {
                    if (CurTaskExeState == ExeStateOfCurTask.Null || CurTaskExeState == ExeStateOfCurTask.Fail)
                    {
                        StartCoroutine(DealAfterTransportToTrapRoom());
                    }
                }

                break;
            default:
                break;
        }
    }

    #endregion

    /// <summary>
    /// Closing the tutorial book is what moves the current step on. In BaseIntro it continues the
    /// conversation. In Combat01 and Combat02 it spawns enemies once the range room was entered and
    /// none are out yet. In Combat03 it plays a hint if the player has arrived but not started the
    /// trap.
    /// </summary>
    public void DealOnExitTutorialBook()
    {
        switch (TutorialPhase)
        {
            case PhaseOfTutorial.BaseIntro: //准备流程，关闭UI退出

                PhaseEndTalk_BaseIntro();

                break;
            case PhaseOfTutorial.Combat01:
                if (HasEnterRangeRoomInCombat01P && !HasSpawnCombat01Enemy)
                {
                    SpawnCombat01Enemy();
                }

                break;
            case PhaseOfTutorial.Combat02:
                if (HasEnterRangeRoomInCombat02P && !HasSpawnCombat02Enemy)
                {
                    SpawnCombat02Enemy();
                }

                break;
            case PhaseOfTutorial.Combat03:
                //退出书籍弹窗后，如果进入了靶场战斗，但又没开始那么就启动汉克提示对话
                if (HasEnterTrapRoom && !HasStartedTrap)
                {
                    TutorialRob.AssignStartNodeToTalk(32);
                    TutorialRob.ConvertToIdleTalkNode();
                }

                break;
            default:
                break;
        }
    }

    
    
    /// <summary>
    /// In MLab_W this undoes the lab UI block set by OnEnterMLabMachine, once the temporary book
    /// closes.
    /// </summary>
    public void DealOnExitTempTutorBook()
    {
        switch (TutorialPhase)
        {
            case PhaseOfTutorial.MLab_W:
                MachineLabUI.Instance.ToggleActPermission(true,this.gameObject);
                break;
            default:
                break;
        }
    }

    #region 实验室武器、装备检测

    /// <summary>
    /// MLab_W always checks weapons before letting the player out. MLab_AC and MLab_E check only
    /// after their loot flag is set, so the lab can be left freely before the new gear is picked
    /// up. Other phases leave at once.
    /// </summary>
    public void DealOnPressExitInMLab()
    {
        switch (TutorialPhase)
        {
            case PhaseOfTutorial.MLab_W:
                CheckIfEquippedWeaponsOnExitMLab();
                break;
            case PhaseOfTutorial.MLab_AC:

                if (HasLootAandC)
                {
                    CheckIfEquippedWeaponsOnExitMLab();
                }
                else
                {
                    MachineLabUI.Instance.LeaveMachineLab();
                }
                break;
            case PhaseOfTutorial.MLab_E:
                if (HasLootE)
                {
                    CheckIfEquippedWeaponsOnExitMLab();
                }
                else
                {
                    MachineLabUI.Instance.LeaveMachineLab();
                }
                break;
            default:
                MachineLabUI.Instance.LeaveMachineLab();
                break;
        }
    }

    #endregion

    #region Fail处理

    /// <summary>
    /// Acts only while the task is Running, so repeated failures within one attempt are handled
    /// once. It freezes the player and stops their behaviour, then clears the phase's spawn or trap
    /// flag so the attempt can begin again. The reset follows in DelayResetOnPlayerFail.
    /// </summary>
    public void PlayerFailInThisPhase()
    {
        if (CurTaskExeState != ExeStateOfCurTask.Running)
        {
            return;
        }

        CurTaskExeState = ExeStateOfCurTask.Fail;

        TutorialRob.StopMyDialogue();

        //战斗结果判定为Failed、玩家被杀死
        //暂停玩家行为
        MyPlayer.TogglePlayerActionPermit(false,this.gameObject);
        MyPlayer.SuspendAllBehaviour();

        switch (TutorialPhase)
        {
            case PhaseOfTutorial.Combat01:
                HasSpawnCombat01Enemy = false;
                break;
            case PhaseOfTutorial.Combat02:
                HasSpawnCombat02Enemy = false;
                break;
            case PhaseOfTutorial.Combat03:
                HasStartedTrap = false;
                MyTrapRoom.StopRayTrap();
                break;
            default:
                break;
        }

        StartCoroutine(DelayResetOnPlayerFail());
    }

    /// <summary>
    /// Fades to black over 1.5 seconds. The player's sprite order is set to the curtain's top order
    /// plus 3, so the player stays visible above the fade. After the wait the curtain fades out and
    /// the order is restored. Combat01 and Combat02 stop the enemies and send the player to the lab
    /// teleporter, and Combat03 returns them to the trap room start. Either arrival is then handled
    /// by DealAfterTransportToTheRoom.
    /// </summary>
    protected IEnumerator DelayResetOnPlayerFail()
    {
        MyPlayer.MyCamera.OpenEnviCurtainWithFadeBlack(1.5f);
        MyPlayer.MoveOutRenderSort();
        MyPlayer.UpdateSpriteRenderSort(MyPlayer.MyCamera.EnviCurtainTopRenderSort + 3);

        //黑幕结束后
        yield return new WaitForSeconds(1.5f);
        MyPlayer.MyCamera.CloseEnviCurtainWithFadeBlack(1.5f);
        MyPlayer.MoveInRenderSort();

        switch (TutorialPhase)
        {
            case PhaseOfTutorial.Combat01:
            case PhaseOfTutorial.Combat02:
                MyRangeRoom.StopAllEnemyWorking();
                MetalMindGameManager.GMInstance.StartTranspotToTPM(MyLabRoom.MyTPM);
                break;
            case PhaseOfTutorial.Combat03:
                MetalMindGameManager.GMInstance.TransportPlayerToARoomPos(MyTrapRoom, MyTrapRoom.PlayerStartPos.position);
                break;
            default:
                break;
        }
    }
    
    #endregion
    
    /// <summary>
    /// Opens the book panel without unlocking pages or banning player actions.
    /// </summary>
    public void AloneShowTutorialBook()
    {
        TutorBookMng.ToggleTutorialBookPanel(true);
    }

    /// <summary>
    /// Always sets Combat01 whatever the current phase, marks Running and spawns the enemies
    /// directly without setting HasSpawnCombat01Enemy.
    /// </summary>
    public void CombatWithTargetEnemyAgain()
    {
        TutorialPhase = PhaseOfTutorial.Combat01;
        CurTaskExeState = ExeStateOfCurTask.Running;
        MyRangeRoom.SpawnEnemyForCombat();
        TutorialRob.ConvertToIdleTalkNode();
    }

    #endregion

    #region 退出教程

    /// <summary>
    /// Cleans up the tutorial state before the coroutine that returns the player to the start
    /// location.
    /// </summary>
    public void LeaveTutorialLevel()
    {
        FuncOnLeaveTutorial();
        StartCoroutine(MetalMindGameManager.GMInstance.BackToBornPlace());
    }

    /// <summary>
    /// Can be called when little was set up. The NPC is despawned only if the pool still tracks it,
    /// and each hint only if it exists. The NPC's talk start is restored before it goes back to the
    /// pool, and it is moved to (-50,-50,0).
    /// </summary>
    public void FuncOnLeaveTutorial()
    {
        TutorialPhase = PhaseOfTutorial.NotReady;
        TutorBookMng.ToggleTutorialBookPanel(false);

        if (TutorialRob && MetalMindGameManager.GMInstance.InteractObjPool.IsSpawned(TutorialRob.transform))
        {
            //退出教程关卡时标记角色回对话起点id
            TutorialRob.RecoverOriginTalkStartNode();
            //回收角色
            MetalMindGameManager.GMInstance.InteractObjPool.Despawn(TutorialRob.transform);
            TutorialRob.transform.position = new Vector3(-50, -50, 0);
        }

        // Flags are reset after the NPC is removed. CurTaskExeState keeps its last value.
        ResetProcessData();

        if (m_SpawnedW01 != null)
        {
            UIPool.Despawn(m_SpawnedW01);
            m_SpawnedW01 = null;
        }

        if (m_SpawnedW02 != null)
        {
            UIPool.Despawn(m_SpawnedW02);
            m_SpawnedW02 = null;
        }

        if (m_SpawnedArmorTip != null)
        {
            UIPool.Despawn(m_SpawnedArmorTip);
            m_SpawnedArmorTip = null;
        }

        if (m_SpawnedCore != null)
        {
            UIPool.Despawn(m_SpawnedCore);
            m_SpawnedCore = null;
        }

        if (m_SpawnedEngineTips != null)
        {
            UIPool.Despawn(m_SpawnedEngineTips);
            m_SpawnedEngineTips = null;
        }

        if (m_SpawnedMapTip != null)
        {
            // Moved back under the pool first because it is parented under the map.
            m_SpawnedMapTip.SetParent(UIPool.transform);
            UIPool.Despawn(m_SpawnedMapTip);
            m_SpawnedMapTip = null;
        }
    }

    #endregion

    #region 预览状态

    /// <summary>
    /// Hint transforms from UIPool, one per slot or map marker. Null means no hint is shown. The
    /// spawn sites check the current value or assign over it, and FuncOnLeaveTutorial returns every
    /// one to the pool.
    /// </summary>
    protected Transform m_SpawnedW01;
    protected Transform m_SpawnedW02;
    protected Transform m_SpawnedArmorTip;
    protected Transform m_SpawnedCore;
    protected Transform m_SpawnedEngineTips;
    protected Transform m_SpawnedMapTip;

    /// <summary>
    /// Sets up the state of a won Combat01 directly. Weapons 10100 and 10101 go into slots 1 and 2,
    /// and the player is placed at the range room teleporter. The doors open, the armor and core
    /// loot drops and FightMode is set. Pages 1 to 5 are unlocked, and ShowTutorBookByIndex selects
    /// tag 2.
    /// </summary>
    private void JumpToPhase_MLabAC()
    {
        TutorialPhase = PhaseOfTutorial.MLab_AC;
        HasLootAllWeapons = true;
        HasEnterRangeRoomInCombat01P = true;

        Equipment tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(10100);
        tmpE.GetMyOwner(MyPlayer.gameObject);
        tmpE.GetComponent<Weapon.BasicWeapon>().BeEquippedByMechanical(1);

        tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(10101);
        tmpE.GetMyOwner(MyPlayer.gameObject);
        tmpE.GetComponent<Weapon.BasicWeapon>().BeEquippedByMechanical(2);

        //直接复原枪械状态，也就是活下来了
        MyPlayer.transform.position = MyRangeRoom.MyTPM.transform.position;

        //开启门
        MyLabRoom.OpenRoomAllDoors();

        //生成掉落物
        MyRangeRoom.DropArmorAndCoreLootBox();
        MyRangeRoom.OpenRoomAllDoors();

        MetalMindGameManager.GMInstance.GameActionMode =
            MetalMindGameManager.ActionModeOfGame.FightMode;

        //展示解锁的页签内容
        List<int> indexList = new List<int>()
        {
            1, 2, 3, 4, 5,
        };
        ShowTutorBookByIndex(indexList);
    }

    /// <summary>
    /// Sets up the state after Combat02 directly. Both weapons are mounted, armor 20100 and core
    /// 40100 are given to the player, and engine 30100 goes into the lab's recycled list to be
    /// installed. The player is placed at the lab teleporter with both rooms open. Pages 1 to 6 are
    /// unlocked and tag 2 is selected.
    /// </summary>
    private void JumpToPhase_MLabE()
    {
        TutorialPhase = PhaseOfTutorial.MLab_E;
        HasLootAllWeapons = true;
        HasEnterRangeRoomInCombat01P = true;
        HasEnterRangeRoomInCombat02P = true;
        HasSpawnCombat02Enemy = true;

        Equipment tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(10100);
        tmpE.GetMyOwner(MyPlayer.gameObject);
        tmpE.GetComponent<Weapon.BasicWeapon>().BeEquippedByMechanical(1);

        tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(10101);
        tmpE.GetMyOwner(MyPlayer.gameObject);
        tmpE.GetComponent<Weapon.BasicWeapon>().BeEquippedByMechanical(2);

        tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(20100);
        tmpE.GetMyOwner(MyPlayer.gameObject);
        MyPlayer.GetNewEqiupment(tmpE);

        tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(40100);
        tmpE.GetMyOwner(MyPlayer.gameObject);
        MyPlayer.GetNewEqiupment(tmpE);

        //将引擎生成到回收槽里待装配
        tmpE = MetalMindGameManager.GMInstance.GenerateEquipmentByID(30100);
        // The engine is hidden and placed among the recycled equipment rather than given to the
        // player, so it has to be installed in the lab.
        tmpE.BeHidden(1);
        MachineLabUI.Instance.AddRecycledEquipment(tmpE,true);

        //直接复原枪械状态，也就是活下来了
        MyPlayer.transform.position = MyLabRoom.MyTPM.transform.position;

        //开启门
        MyLabRoom.OpenRoomAllDoors();
        MyRangeRoom.OpenRoomAllDoors();

        MetalMindGameManager.GMInstance.GameActionMode =
            MetalMindGameManager.ActionModeOfGame.FightMode;

        //展示解锁的页签内容
        List<int> indexList = new List<int>()
        {
            1, 2, 3, 4, 5, 6
        };
        ShowTutorBookByIndex(indexList);
    }

    #endregion
}
