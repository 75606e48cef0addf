/*
 * Builds and runs the dungeon map UI: a full-screen, zoomable and scrollable map of room icons
 * laid out on a grid, and a small always-on minimap of the player's room and its neighbours.
 * InitMapRoomPosMatrix reads the generator's position-keyed room dictionary and spawns one
 * LittleMapRoom per entry from a pool. It places each at its grid cell and fills
 * m_DicRoomAndLMRoom, the room-to-icon table that nearly every other method looks rooms up in.
 * Opening and closing go through ToggleWholeScroll and ToggleMap, which check game state and a ban
 * list, swap other UI panels, block or restore player actions and recentre the map on the player's
 * room. The static ChangeMapIcon reaches the live instance through UIManager to spawn, count or
 * despawn pooled room icons. A language change rewrites the label texts and flags a
 * one-frame-delayed layout rebuild, which runs at Start or the next time the map opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using Pixeye.Unity;

public class LittleMapManager : MonoBehaviour
{
    #region enum variable
    /// <summary>
    /// Icon kinds passed to ChangeMapIcon. The Add path handles every value. The Remove path only
    /// expects LootBox and logs an error for the rest. UnderRoom_Complete replaces an existing
    /// UnderRoom door icon rather than adding a new one.
    /// </summary>
    public enum RoomIconType
    {
        LootBox,
        EndRoom,
        BossRoom,
        UnderRoom,
        UnderRoom_Complete,
        OriginRoom,
        MerchantRoom
    }
    /// <summary>
    /// Add spawns an icon or raises a counter. Remove makes ChangeMapIcon take its early branch,
    /// which lowers the room's loot box count whatever icon type was passed.
    /// </summary>
    public enum ActionType
    {
        Add,
        Remove,
    }
    /// <summary>
    /// ShowMapTab, HideMapTab, ShowMLabScanMode and HideMLabScanMode each compare against this
    /// value to decide whether they do anything for this instance.
    /// </summary>
    public enum ModuleOfLMapInterface
    {
        LittleMap,
        Inventory,
    }
    #endregion

    #region delegeate
    public delegate void ActiveTabHandler();
    public delegate void HideTabHandler();
    #endregion

    /// <summary>
    /// ExecuteTabChangeAct invokes each subscriber once and then sets the event to null, so
    /// handlers must be added again before every tab change.
    /// </summary>
    public event ActiveTabHandler ActiveTabEvent;
    public event HideTabHandler HideTabEvent;

    #region parameter


    [Tooltip("背景Image")]
    public GameObject BackgroundImage;
    /// <summary>
    /// Each object here blocks the map from opening; CanShowLMap is true only while the list is
    /// empty. Add does not check for duplicates and Remove drops a single entry, so an object
    /// banned twice has to be released twice.
    /// </summary>
    public List<GameObject> BanShowLMapGoList = new List<GameObject>();
    /// <summary>
    /// Recomputed from BanShowLMapGoList by ToggleLMapShowPermission and reset by
    /// CleanLMapShowLimit. While it is false, ToggleMap returns at once in both directions.
    /// </summary>
    [HideInInspector]
    public bool CanShowLMap = true;
    [Tooltip("整个MapScroll")]
    public ScrollRect MapScroll;
    public ModuleOfLMapInterface LMapModule;
    protected Vector3 m_InforTabDefPos;
    [Tooltip("上下左右方式放入，在常驻小地图上显示的道路")]
    public List<Image> MiniMapRoadList = new List<Image>();
    [Tooltip("上下左右方式放入，在常驻小地图上显示的周边房间")]
    public List<Image> MiniMapNearbyRoomList = new List<Image>();
    /// <summary>
    /// Pooled icons currently parented into the minimap. UpdateMiniMap and CleanCurMapData return
    /// every one to UIPool and then clear the list.
    /// </summary>
    protected List<Transform> m_CurRoomIconInMinMapList = new List<Transform>();
    protected List<RectTransform> MapRoomTransList = new List<RectTransform>();
    /// <summary>
    /// Holds the generator's own dictionary, not a copy, reassigned by InitData and RefreshData.
    /// Each key is two integers joined by a comma, which InitMapRoomPosMatrix splits and parses
    /// into a grid cell.
    /// </summary>
    protected Dictionary<string, DungeonRoom> m_DoneDungRoomList = new Dictionary<string, DungeonRoom>();
    /// <summary>
    /// Maps each dungeon room to its map icon. Most lookups use the indexer directly, so they throw
    /// for a room that was not in the dictionary when the map was built. Only the LootBox,
    /// UnderRoom and UnderRoom_Complete paths and ResetLittleMapPos check with ContainsKey first.
    /// </summary>
    protected Dictionary<DungeonRoom, LittleMapRoom> m_DicRoomAndLMRoom = new Dictionary<DungeonRoom, LittleMapRoom>();
    [Tooltip("特殊图标序列（如初始房标记，道具标记等")]
    public List<GameObject> SpecificIcon = new List<GameObject>();
    [Tooltip("小地图按钮组件")]
    public TagButtonManager MapTagButtonManager;
    /// <summary>
    /// Scaled by zoom, moved to centre the player's room, and resized in InitMapRoomPosMatrix from
    /// the room grid's extents.
    /// </summary>
    [Tooltip("本体Map")]
    public GameObject LittleMapGroup;
    [Tooltip("小地图房间位置锚点Pool")]
    public SpawnPool LMapRoomAnchorPool;
    [Tooltip("小地图各元素Pool")]
    public SpawnPool LMapElementPool;
    [Tooltip("地图房间点位的父节点")]
    public Transform RoomAnchorParent;
    [Tooltip("房间位置阵列左下起点")]
    public RectTransform MatixOriginTrans;
    [Tooltip("小地图房间通用图标")]
    public GameObject GenerLMRoom;
    [HideInInspector]
    public LittleMapRoom[,] LMRoomMatrix;
    [Tooltip("小地图各房间父节点")]
    public Transform LMRoomParent;
    [Tooltip("小地图路父节点")]
    public Transform LMRoadParent;
    /// <summary>
    /// Set and cleared together with m_HasShownMap in ToggleMapGeneralFunc. ScaleScroll needs both
    /// to be true.
    /// </summary>
    protected bool ifCanMapAction;
    [Tooltip("语言变更后重构根节点")]
    public RectTransform RebuildRootNode;
    [Tooltip("语言变更后移动触发用节点")]
    public RectTransform RebuildMoveNode;
    [Tooltip("状态面板用额外背景")]
    public GameObject AdditionBackground;
    [Tooltip("地图滚动速度")]
    public float MapScrollSpeed;
    /// <summary>
    /// Width-to-height ratio of the scroll viewport, computed once in Start. For a 1600 by 900
    /// viewport it is about 1.78, so vertical input moves the normalized position 1.78 times as far
    /// as the same horizontal input.
    /// </summary>
    protected float m_ScrollSpdParam;

    /// <summary>
    /// When true, GenerateLittleMap reveals every room right after building the map.
    /// </summary>
    [HideInInspector]
    public bool AutoShowWholeMap;
    public int AutoMapEffectCount;

    protected bool m_HasShownMap;
    /// <summary>
    /// RefreshData clears this and InitMapRoomPosMatrix sets it at the end. Because
    /// GenerateLittleMap calls RefreshData first, every GenerateLittleMap call rebuilds the icons.
    /// </summary>
    protected bool ifLMTransMatrixExist;
    /// <summary>
    /// RectTransform of the icon for the room whose class is Origin, captured while the map is
    /// built.
    /// </summary>
    protected RectTransform m_OriginRoomPos;
    /// <summary>
    /// The icon currently in the PlayerInside state. When the player's room changes, this one is
    /// set back to Normal before being replaced, so only one icon shows the player.
    /// </summary>
    protected LittleMapRoom m_LastInsideRoom;
    protected Player MyPlayer;

    protected Vector3 ActualOriginPos;
    protected Vector3 relativeVec;
    [Tooltip("小地图根节点")]
    [Foldout("常驻小地图相关", true)]
    public GameObject MiniMapRoot;
    [Tooltip("小地图中心房间节点")]
    public RectTransform MiniMapCenterRoom;
    [Tooltip("未探索房间用背景图")]
    public Sprite UnexploredRoomImg;
    [Tooltip("已探索房间用背景图")]
    [Foldout("常驻小地图相关", false)]
    public Sprite ExploredRoomImg;

    [Header("交互型提示按钮")]
    [Tooltip("")]
    public List<EventSingleButton> Btn_Quit;
    [Tooltip("")]
    public EventSingleButton Btn_ProPanel;

    [Header("")]
    [Tooltip("")]
    public GameObject OverviewKeytipRoot;


    [Tooltip("tag地图文本")]
    [Foldout("ui文本相关", true)]
    public Text[] MapTag_Map;
    [Tooltip("tag总览文本")]
    public Text[] MapTag_Overview;
    [Tooltip("传送说明文本")]
    public Text Text_Transport;
    [Tooltip("退出说明文本")]
    public Text Text_Exit;
    [Tooltip("组装台文本")]
    public Text MapTip_TranMachine;
    [Tooltip("未探索房间文本")]
    public Text MapTip_UnknowRoom;
    [Tooltip("Boss房文本")]
    public Text MapTip_BossRoom;
    [Tooltip("终点房文本")]
    public Text MapTip_ToNextLv;
    [Tooltip("战利品箱文本")]
    public Text MapTip_LootBox;
    [Tooltip("传送门文本")]
    public Text MapTip_Portal;
    [Tooltip("商店文本")]
    public Text MapTip_Shop;
    [Tooltip("提示文本根节点Layout引用，用于强制刷新")]
    [Foldout("ui文本相关", false)]
    public RectTransform TipRoot;

    /// <summary>
    /// Set by UpdateUItext and cleared only when DelyUpdateUI finishes. ToggleMap can stop the
    /// coroutine early, which leaves this set so the rebuild runs again on the next open.
    /// </summary>
    private bool m_needUpdate;
    /// <summary>
    /// Non-null while a rebuild is pending. Start and ToggleMap check it so that at most one
    /// DelyUpdateUI runs at a time.
    /// </summary>
    Coroutine m_delyUpdateUICoro;
    /// <summary>
    /// Grid cell size in UI units, set to 40 by InitData. It multiplies each room's grid
    /// coordinates into a local position.
    /// </summary>
    [HideInInspector]public float PerWidth;
    [HideInInspector]public float PerHeight;
    string[] res;
    /// <summary>
    /// Both are live views of their dictionaries' keys. They stay null until InitMapRoomPosMatrix
    /// assigns them, so ShowWholeMap and HideUnexploredRoom must run after a build.
    /// </summary>
    protected Dictionary<string, DungeonRoom>.KeyCollection m_Key_PosAndRoom;
    protected Dictionary<DungeonRoom, LittleMapRoom>.KeyCollection m_Key_RoomAndLMRoom;
    /// <summary>
    /// ScaleScroll checks the limit before each 0.05 step, so the scale can end one step past it,
    /// for example 1.6 stepping down to about 1.55. ScaleDefaultTimes is the scale applied on every
    /// open and recentre.
    /// </summary>
    protected float ScaleUpperLim = 3.5f;
    protected float ScaleLowerLim = 1.6f;
    protected float ScaleDefaultTimes = 2.8f;

    Vector2Int m_curRoomRelPos = Vector2Int.zero;
    LittleMapRoom m_curOprLMRoom;

    /// <summary>
    /// Grid extents in cell units. They start at 0 and InitMapRoomPosMatrix only widens them, so
    /// the range always contains the origin cell.
    /// </summary>
    float minX = 0;
    float maxX = 0;
    float minY = 0;
    float maxY = 0;

    public bool HasShownMap { get => m_HasShownMap; }
    public RectTransform OriginRoomPos { get => m_OriginRoomPos; }
    /// <summary>
    /// Last icon spawned by ChangeMapIcon. Because that method is static, it stores its work here
    /// on the instance held by UIManager.
    /// </summary>
    protected Transform m_IconThisTime;
    Transform m_tempIcon;

    #endregion

    #region monobehavior
    /// <summary>
    /// Subscribed to the language change event in Start. It rewrites every label, then only flags
    /// the layout rebuild, because the rebuild itself needs a coroutine started while the map is
    /// shown or at Start.
    /// </summary>
    protected void UpdateUItext()
    {
        foreach (Text m in MapTag_Map){
            m.text = UITextManager.MapTag_Map;
        }
        foreach (Text m in MapTag_Overview){
            m.text = UITextManager.MapTag_Overview;
        }
        MapTip_TranMachine.text = UITextManager.MapTip_TranMachine;                                 //组装台
        MapTip_UnknowRoom.text = UITextManager.MapTip_UnknowRoom;                                   //不明房间
        MapTip_BossRoom.text = UITextManager.MapTip_BossRoom;                                       //Boss房
        MapTip_ToNextLv.text = UITextManager.MapTip_ToNextLv;                                       //终点房
        MapTip_LootBox.text = UITextManager.MapTip_LootBox;                                         //战利品箱
        MapTip_Portal.text = UITextManager.MapTip_Portal;                                           //传送门
        MapTip_Shop.text = UITextManager.MapTip_Shop;                                               //商店

        m_needUpdate = true;
        //延迟一段时间再重新构建ui
    }
    /// <summary>
    /// Marks both layout roots dirty and waits one frame so Unity rebuilds them. It then writes
    /// fixed local positions to two nodes and clears both flags, so no new rebuild starts until the
    /// next language change.
    /// </summary>
    IEnumerator DelyUpdateUI()
    {
        LayoutRebuilder.MarkLayoutForRebuild(TipRoot);
        LayoutRebuilder.MarkLayoutForRebuild(RebuildRootNode);
        yield return null;
        MapTip_TranMachine.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 1, 0);
        RebuildMoveNode.transform.localPosition = new Vector3(0, 1, 0);
        m_delyUpdateUICoro = null;
        m_needUpdate = false;
    }
    /// <summary>
    /// Hides the tag buttons, applies the current language and starts the pending rebuild. It then
    /// subscribes to later language changes, measures the viewport ratio, and wires each quit
    /// button to toggle the map and the property button to toggle the property panel.
    /// </summary>
    private void Start()
    {
        MapTagButtonManager.gameObject.SetActive(false);
        UpdateUItext();
        if(null == m_delyUpdateUICoro &&  m_needUpdate)m_delyUpdateUICoro = StartCoroutine(DelyUpdateUI());
        UITextManager.UITextDefIns.OnLangChangeEvent += this.UpdateUItext;
        m_ScrollSpdParam = MapScroll.GetComponent<RectTransform>().rect.width / MapScroll.GetComponent<RectTransform>().rect.height;
        for(int i = 0; i < Btn_Quit.Count; i++)
        {
            Btn_Quit[i].OnClickEvent += () =>
            {
                ToggleWholeScroll();
            };
        }
        Btn_ProPanel.OnClickEvent += () =>
        {
            MachineLabUI.Instance.TogglePropertyPanel();
        };
    }
    /// <summary>
    /// Called at the start of every InitMapRoomPosMatrix. It sets the cell size, takes the
    /// generator's dictionary and the player, and marks the map as closed without touching any UI.
    /// </summary>
    public void InitData()
    {
        PerWidth = 40;
        PerHeight = 40;
        m_DoneDungRoomList = MMDungeonGenerator.MMDGIns.PlaceSituationDict;
        MyPlayer = MetalMindGameManager.PlayerSc;
        m_HasShownMap = false;
    }
    public void RefreshData()
    {
        m_DoneDungRoomList = MMDungeonGenerator.MMDGIns.PlaceSituationDict;
        ifLMTransMatrixExist = false;
    }
    /// <summary>
    /// Creates the element pool only when none is assigned. It must run before
    /// InitMapRoomPosMatrix, which spawns every room icon from LMapElementPool.
    /// </summary>
    public void CreateLMPool()
    {
        if (null == LMapElementPool)
        {
            LMapElementPool = PoolManager.Pools.Create("LMapElement");
            LMapElementPool.transform.parent = MMDungeonGenerator.MMDGIns.DungeonPoolRootTrans;
            LMapElementPool.dontReparent = true;
        }
    }
    /// <summary>
    /// Destroys the pool by its name and drops the reference, so a later CreateLMPool builds a new
    /// one.
    /// </summary>
    public void CleanLMPool()
    {
        if (LMapElementPool)
        {
            PathologicalGames.PoolManager.Pools.Destroy(LMapElementPool.poolName);
            LMapElementPool = null;
        }
    }
    /// <summary>
    /// Zoom input is polled every frame; ScaleScroll returns at once while the map is closed.
    /// </summary>
    private void Update()
    {
        ScaleScroll();
    }
    /// <summary>
    /// Input entry point for the full map. It does nothing at the born place, while the player is
    /// dead, or in the tutorial before the set conditions. It opens only when no other UI module is
    /// active and closes otherwise.
    /// </summary>
    public void ToggleWholeScroll()
    {
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.AtBornPlace) return;
        if(MetalMindGameManager.PlayerSc.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)return;
        if(MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
        {
            // In the tutorial, the map stays unavailable until the phase enum's integer value is
            // at least 5 and HasLootAandC is true.
            if((int)(TutorialManager.TutorialMngIns.TutorialPhase) < 5 || !TutorialManager.TutorialMngIns.HasLootAandC)return;
        }
        if (!m_HasShownMap)
        {
            if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null) return;
            ToggleMap(true);
            // Recentring on the room the player is in: the group's offset is the negated room
            // position times the scale. A room at (80, -40) with scale 2.8 gives a group position
            // of (-224, 112).
            LittleMapGroup.transform.localScale = Vector3.one * ScaleDefaultTimes;
            Vector3 r = -m_LastInsideRoom.RelRectTran.anchoredPosition;
            LittleMapGroup.GetComponent<RectTransform>().anchoredPosition = r * LittleMapGroup.transform.localScale.x;
            // Stops the current weapon firing, since player actions are blocked while the map is
            // open.
            if (MetalMindGameManager.PlayerSc.CurrentWeapon) MetalMindGameManager.PlayerSc.CurrentWeapon.InterruptFire();
        }
        else
        {
            ToggleMap(false);
        }
    }
    /// <summary>
    /// Uses unscaled time so scrolling still works while game time is paused or slowed. The inputs
    /// are negated, and the vertical part is multiplied by the viewport ratio. With speed 1, ratio
    /// 1.78 and a frame of 0.02 s, full vertical input moves the normalized y by about -0.036.
    /// </summary>
    public void ScrollTheScroll(float hor,float vert){
        MapScroll.normalizedPosition += new Vector2(-hor, -vert * m_ScrollSpdParam) * Time.unscaledDeltaTime * MapScrollSpeed;
    }
    /// <summary>
    /// Acts only when the request changes the state: opening while closed or closing while open.
    /// Any other call, and every call while CanShowLMap is false, does nothing.
    /// </summary>
    public void ToggleMap(bool toggle)
    {
        if (!CanShowLMap) return;
        if (toggle && !m_HasShownMap)
        {
            // Runs first so that m_HasShownMap and the visibility changes are in place before the
            // UI module is switched to MapScroll.
            ToggleMapGeneralFunc(toggle);
            UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.MapScroll);
            MapTagButtonManager.AutoFirstTagChosen();
            UIManager.SetCurrencyTipPos(false);
            UIManager.UIMInstance.ShowBattleStateBox(false, true);
            UIManager.UIMInstance.PropertyBarBox.gameObject.SetActive(false);
            UIManager.ToggleBuffState(false);
            // A language change that happened while the map was closed gets its layout rebuild now
            // that the map is visible.
            if (null == m_delyUpdateUICoro && m_needUpdate) m_delyUpdateUICoro = StartCoroutine(DelyUpdateUI());
            // This GameObject is the source of the block, and the same object is passed when
            // restoring actions on close.
            MetalMindGameManager.PlayerSc.TogglePlayerActionPermitByMap(false, this.gameObject);
            return;
        }
        else if(!toggle && m_HasShownMap)
        {
            ToggleMapGeneralFunc(toggle);
            UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
            UIManager.SetCurrencyTipPos(true);
            // Tag index 1 is the tab that entered scan mode, so it is left through
            // HideMLabScanMode before the panels below are restored.
            switch (MapTagButtonManager.CurChosenTagIndex)
            {
                case 0:
                    break;
                case 1:
                    HideMLabScanMode();
                    break;
            }
            for (int i = 0; i < MapTagButtonManager.TagButtonList.Count; i++)
            {
                MapTagButtonManager.TagButtonList[i].ChangeButtonActionState(2, false);
            }
            foreach (var m in m_DicRoomAndLMRoom.Keys)
            {
                m_DicRoomAndLMRoom[m].ShutdwonHighlight();
            }
            MachineLabUI.Instance.InventoryDetailPanel.gameObject.SetActive(false);
            MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.SetActive(false);
            UIManager.UIMInstance.ShowBattleStateBox(true, true);
            UIManager.UIMInstance.PropertyBarBox.gameObject.SetActive(true);

            UIManager.UIMInstance.AAbStateBoxMng.gameObject.SetActive(true);
            UIManager.UIMInstance.PropertyBarBox.transform.position = UIManager.UIMInstance.OriginPos_HPBarBox.position; //恢复位置
            UIManager.UIMInstance.ElecBarBox.transform.position = UIManager.UIMInstance.OriginPos_ElecBarBox.position; //恢复位置
            UIManager.ToggleBuffState(true);
            // Stops a rebuild that has not finished. m_needUpdate stays true, so the rebuild
            // starts again on the next open.
            if(null != m_delyUpdateUICoro)
            {
                StopCoroutine(m_delyUpdateUICoro);
                m_delyUpdateUICoro = null;
            }

            MetalMindGameManager.PlayerSc.TogglePlayerActionPermitByMap(true, this.gameObject);
        }
    }
    /// <summary>
    /// Visibility work shared by opening and closing. Opening always hides the minimap; closing
    /// brings it back only if the player's current room is cleared. ResetLittleMapPos runs before
    /// m_HasShownMap is updated.
    /// </summary>
    protected void ToggleMapGeneralFunc(bool toggle)
    {
        if (!toggle)
        {
            if(MetalMindGameManager.PlayerSc.RelativeDungRoom.IsCleared) ToggleMiniMap(!toggle);
        }
        else
        {
            ToggleMiniMap(!toggle);
        }
        BackgroundImage.SetActive(toggle);
        ResetLittleMapPos();
        m_HasShownMap = toggle;
        MapScroll.gameObject.SetActive(toggle);
        MapTagButtonManager.gameObject.SetActive(toggle);
        ifCanMapAction = toggle;
    }
    /// <summary>
    /// Does nothing when LMapModule is LittleMap. Otherwise it shows the scroll view and hides the
    /// battle state box and property bar.
    /// </summary>
    public void ShowMapTab()
    {
        if (ModuleOfLMapInterface.LittleMap == LMapModule) return;
        MapScroll.gameObject.SetActive(true);
        UIManager.UIMInstance.ShowBattleStateBox(false, true);
        UIManager.UIMInstance.PropertyBarBox.gameObject.SetActive(false);
    }
    /// <summary>
    /// Does nothing when LMapModule is Inventory. Otherwise it moves the HP and electric bars to
    /// their end positions and opens the machine lab view with its extra background and key tips.
    /// </summary>
    public void ShowMLabScanMode()
    {
        if(LMapModule == ModuleOfLMapInterface.Inventory)return;
        UIManager.UIMInstance.PropertyBarBox.gameObject.SetActive(true);
        UIManager.UIMInstance.PropertyBarBox.transform.position = UIManager.UIMInstance.EndPos_HPBarBox.position;
        UIManager.UIMInstance.ElecBarBox.transform.position = UIManager.UIMInstance.EndPos_ElecBarBox.position;
        UIManager.UIMInstance.ShowMLabByLMapTag();
        AdditionBackground.gameObject.SetActive(true);
        OverviewKeytipRoot.SetActive(true);
    }
    /// <summary>
    /// Mirror of ShowMapTab: it hides the scroll view only when LMapModule is LittleMap.
    /// </summary>
    public void HideMapTab()
    {
        if(ModuleOfLMapInterface.LittleMap != LMapModule)return;
        MapScroll.gameObject.SetActive(false);
    }
    /// <summary>
    /// Does nothing unless LMapModule is Inventory. It returns the machine lab to Normal mode,
    /// leaves it through UIManager and hides the extra background and key tips.
    /// </summary>
    public void HideMLabScanMode()
    {
        if (LMapModule != ModuleOfLMapInterface.Inventory) return;
        MachineLabUI.Instance.SwitchMode(MachineLabUI.ModeOfMLab.Normal);
        UIManager.UIMInstance.ExitMLabByMapTag();
        AdditionBackground.gameObject.SetActive(false);
        OverviewKeytipRoot.SetActive(false);
    }
    /// <summary>
    /// Runs the hide handlers before the activate handlers, then clears each event. A second call
    /// with no new subscribers does nothing.
    /// </summary>
    public void ExecuteTabChangeAct()
    {
        if(null != HideTabEvent)
        {
            HideTabEvent();
            HideTabEvent = null;
        }
        if(null != ActiveTabEvent)
        {
            ActiveTabEvent();
            ActiveTabEvent = null;
        }
    }
    /// <summary>
    /// Closes the map before banning, because once the ban is in place ToggleMap ignores every
    /// request, including close.
    /// </summary>
    public void CloseMapAndBanShow(GameObject sourceGo)
    {
        if (m_HasShownMap) ToggleMap(false);
        ToggleLMapShowPermission(false, sourceGo);
    }
    /// <summary>
    /// Drops every ban at once, whatever objects set them.
    /// </summary>
    public void CleanLMapShowLimit()
    {
        BanShowLMapGoList.Clear();
        CanShowLMap = true;
    }
    /// <summary>
    /// false adds sourceGo to the ban list and true removes one entry for it. The flag is then
    /// recomputed from the list, so removing an object that was never banned just re-evaluates the
    /// existing bans.
    /// </summary>
    public void ToggleLMapShowPermission(bool toggle,GameObject sourceGo)
    {
        if (!toggle)
        {
            BanShowLMapGoList.Add(sourceGo);
        }
        else
        {
            if (BanShowLMapGoList.Contains(sourceGo)) BanShowLMapGoList.Remove(sourceGo);
        }
        if (0 == BanShowLMapGoList.Count) CanShowLMap = true;
        else CanShowLMap = false;
    }
    /// <summary>
    /// Zooms only while the map is open, actions are allowed and MapScroll is the active UI module.
    /// Each frame with wheel input changes the scale by 0.05 on all axes, and stops once x or y is
    /// past the limit.
    /// </summary>
    public void ScaleScroll()
    {
        if (!m_HasShownMap) return;
        if (!ifCanMapAction) return;
        if (UIManager.UIMInstance.CurUITotalModule == UIManager.TotalModuleOfUI.MapScroll)
        {
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                if (LittleMapGroup.transform.localScale.x >= ScaleLowerLim)
                {
                    if (LittleMapGroup.transform.localScale.y >= ScaleLowerLim)
                    {
                        LittleMapGroup.transform.localScale -= new Vector3(0.05f, 0.05f, 0.05f);
                    }
                }
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                if (LittleMapGroup.transform.localScale.x <= ScaleUpperLim)
                {
                    if (LittleMapGroup.transform.localScale.y <= ScaleUpperLim)
                    {
                        LittleMapGroup.transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sequence for a new level: refresh the room source, build the icons, and optionally reveal
    /// everything.
    /// </summary>
    public void GenerateLittleMap()
    {
        RefreshData();
        if (!ifLMTransMatrixExist) InitMapRoomPosMatrix();
        if (AutoShowWholeMap) ShowWholeMap();
    }
    /// <summary>
    /// Rebuilds the map from the room dictionary. For the key "2,-1" with 40-unit cells, the icon
    /// is placed at local (80, -40, 0). Each room also widens the grid extents and gets its type
    /// icon. Afterwards the minimap is set up and the group is sized to fit the grid.
    /// </summary>
    public void InitMapRoomPosMatrix()
    {
        InitData();
        // Resets the grid origin so that the local positions set below are measured from a fixed
        // point.
        MatixOriginTrans.anchoredPosition = Vector2.zero;
        m_Key_PosAndRoom = m_DoneDungRoomList.Keys;
        // Taken before Clear; because a KeyCollection is a live view, it enumerates the rooms
        // added below.
        m_Key_RoomAndLMRoom = m_DicRoomAndLMRoom.Keys;
        m_DicRoomAndLMRoom.Clear();
        foreach (string m in m_Key_PosAndRoom)
        {
            res = m.Split(',');
            m_curRoomRelPos = new Vector2Int(int.Parse(res[0]), int.Parse(res[1]));
            m_curOprLMRoom = LMapElementPool.Spawn(GenerLMRoom).GetComponent<LittleMapRoom>();
            m_curOprLMRoom.InitData(m_DoneDungRoomList[m], this);
            m_curOprLMRoom.RelRectTran.SetParent(RoomAnchorParent, false);
            m_curOprLMRoom.RelRectTran.localPosition = new Vector3(m_curRoomRelPos.x * PerWidth, m_curRoomRelPos.y * PerHeight, 0);
            // Dictionary.Add throws if the same DungeonRoom appears under two position keys.
            m_DicRoomAndLMRoom.Add(m_DoneDungRoomList[m], m_curOprLMRoom);

            // The else-if is enough because the extents include 0, so one coordinate cannot be
            // both below minX and above maxX.
            if (m_curRoomRelPos.x < minX) minX = m_curRoomRelPos.x;
            else if (m_curRoomRelPos.x > maxX) maxX = m_curRoomRelPos.x;
            if (m_curRoomRelPos.y < minY) minY = m_curRoomRelPos.y;
            else if (m_curRoomRelPos.y > maxY) maxY = m_curRoomRelPos.y;

            // Only EndRoom, BossRoom, Origin and MerchantRoom get a type icon. Normal and
            // TutorialRoom get none. Any other class logs an error and also gets no icon.
            switch (m_DoneDungRoomList[m].RoomClass)
            {
                case DungeonRoom.ClassOfRoom.EndRoom:
                    ChangeMapIcon(m_DoneDungRoomList[m], RoomIconType.EndRoom, ActionType.Add);
                    break;
                case DungeonRoom.ClassOfRoom.BossRoom:
                    ChangeMapIcon(m_DoneDungRoomList[m], RoomIconType.BossRoom, ActionType.Add);
                    break;
                case DungeonRoom.ClassOfRoom.Origin:
                    ChangeMapIcon(m_DoneDungRoomList[m], RoomIconType.OriginRoom, ActionType.Add);
                    m_OriginRoomPos = m_DicRoomAndLMRoom[m_DoneDungRoomList[m]].GetComponent<RectTransform>();
                    break;
                case DungeonRoom.ClassOfRoom.MerchantRoom:
                    ChangeMapIcon(m_DoneDungRoomList[m], RoomIconType.MerchantRoom, ActionType.Add);
                    break;
                case DungeonRoom.ClassOfRoom.Normal:
                    break;
                case DungeonRoom.ClassOfRoom.TutorialRoom:
                    break;
                default:
                    Debug.LogError("检测到未定义房间类型 ： " + m_DoneDungRoomList[m].name);
                    break;
            }
        }
        ifLMTransMatrixExist = true;
        // The minimap is shown at half scale; CleanCurMapData hides it by setting the scale to
        // zero.
        MiniMapRoot.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
        // Needs a room under the key "0,0" in the dictionary, or the lookup inside throws.
        MiniMapShowOriginRoomAround();

        float width = (Mathf.Abs(minX) > Mathf.Abs(maxX) ? Mathf.Abs(minX) : Mathf.Abs(maxX)) * PerWidth * ScaleDefaultTimes;
        float height = (Mathf.Abs(minY) > Mathf.Abs(maxY) ? Mathf.Abs(minY) : Mathf.Abs(maxY)) * PerHeight * ScaleDefaultTimes;
        // Size is the extent span in cells times cell size times default scale, plus fixed
        // margins. With x from -3 to 2 the width is 5 * 40 * 2.8 + 364 = 924. With y from -1 to 4
        // the height is 5 * 112 + 56 = 616.
        width = (Mathf.Abs(minX) + Mathf.Abs(maxX)) * PerWidth * ScaleDefaultTimes + 364;
        height = (Mathf.Abs(maxY) + Mathf.Abs(minY)) * PerHeight * ScaleDefaultTimes + 56;
        LittleMapGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }
    /// <summary>
    /// Reveals every room as UnExplored with its links, adding an UnderRoom portal icon wherever a
    /// room's portal has a linked room. It then marks the player's room PlayerInside; when the
    /// player is in an UnderRoom, the room its portal links to gets the mark instead.
    /// </summary>
    public void ShowWholeMap()
    {
        foreach (DungeonRoom m in m_Key_RoomAndLMRoom)
        {
            m_DicRoomAndLMRoom[m].ChangeRoomState(LittleMapRoom.StateOfRoom.UnExplored);
            if (m.URPortal && m.URPortal.LinkedRoom)
            {
                ChangeMapIcon(m, RoomIconType.UnderRoom, ActionType.Add);
            }
            m_DicRoomAndLMRoom[m].ShowLink();
        }
        if (MyPlayer.RelativeDungRoom.RoomClass != DungeonRoom.ClassOfRoom.UnderRoom)
            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom].ChangeRoomState(LittleMapRoom.StateOfRoom.PlayerInside);
        else m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.URPortal.LinkedRoom].ChangeRoomState(LittleMapRoom.StateOfRoom.PlayerInside);
    }
    /// <summary>
    /// For each unexplored room, it removes the portal icon and hides all links. It then shows only
    /// the links toward explored neighbours; a room with no explored neighbour is hidden
    /// completely. The flag is reset at the end of each loop pass so every room is judged on its
    /// own neighbours.
    /// </summary>
    public void HideUnexploredRoom()
    {
        bool ifNeedChangeBack = true;
        foreach (DungeonRoom m in m_Key_RoomAndLMRoom)
        {
            if (!m.HasBeenExplored)
            {
                if (m_DicRoomAndLMRoom[m].SpawnedDoorIcon)
                {
                    m_DicRoomAndLMRoom[m].SpawnedDoorIcon.transform.SetParent(MetalMindGameManager.GMInstance.UIPool.transform);
                    MetalMindGameManager.GMInstance.UIPool.Despawn(m_DicRoomAndLMRoom[m].SpawnedDoorIcon);
                    m_DicRoomAndLMRoom[m].SpawnedDoorIcon = null;
                }
                m_DicRoomAndLMRoom[m].HideLink();
                for (int i = 0; i < m.LinkedDungRoomArray.Length; i++)
                {
                    if (m.LinkedDungRoomArray[i] != null && m.LinkedDungRoomArray[i].HasBeenExplored)
                    {
                        // Here the link index matches the slot of the explored neighbour on this
                        // same room, unlike ResetLittleMapPos, which draws on the neighbour's
                        // side.
                        switch (i)
                        {
                            case 0:
                                m_DicRoomAndLMRoom[m].ShowSpecificLink(0);
                                break;
                            case 1:
                                m_DicRoomAndLMRoom[m].ShowSpecificLink(1);
                                break;
                            case 2:
                                m_DicRoomAndLMRoom[m].ShowSpecificLink(2);
                                break;
                            case 3:
                                m_DicRoomAndLMRoom[m].ShowSpecificLink(3);
                                break;
                        }
                        ifNeedChangeBack = false;
                    }
                }
                if (ifNeedChangeBack)
                {
                    m_DicRoomAndLMRoom[m].ChangeRoomState(LittleMapRoom.StateOfRoom.HideAll);
                }
            }
            ifNeedChangeBack = true;
        }
    }
    /// <summary>
    /// Does nothing unless the player is in a room that is on the map and differs from the last
    /// one. In that case it moves the PlayerInside mark, shows the neighbours as UnExplored with
    /// their link back, and recentres at default scale.
    /// </summary>
    public void ResetLittleMapPos()
    {
        if(null == MyPlayer.RelativeDungRoom) return;
        if (MyPlayer.RelativeDungRoom && m_DicRoomAndLMRoom.ContainsKey(MyPlayer.RelativeDungRoom) && m_LastInsideRoom != m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom])
        {
            if (m_LastInsideRoom) m_LastInsideRoom.ChangeRoomState(LittleMapRoom.StateOfRoom.Normal);
            m_LastInsideRoom = m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom];
            m_LastInsideRoom.ChangeRoomState(LittleMapRoom.StateOfRoom.PlayerInside);

            for (int i = 0; i < MyPlayer.RelativeDungRoom.LinkedDungRoomArray.Length; i++)
            {
                if (MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i])
                {
                    m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ChangeRoomState(LittleMapRoom.StateOfRoom.UnExplored);
                    // Slots are paired 0 with 1 and 2 with 3, so each neighbour draws the link on
                    // its side that faces the current room; the neighbour in slot 0 shows link 1.
                    switch (i)
                    {
                        case 0:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(1);
                            break;
                        case 1:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(0);
                            break;
                        case 2:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(3);
                            break;
                        case 3:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(2);
                            break;
                    }
                }
            }
            // Same centring formula as in ToggleWholeScroll: the negated room position times the
            // scale.
            LittleMapGroup.transform.localScale = Vector3.one * ScaleDefaultTimes;
            Vector3 r = -m_LastInsideRoom.RelRectTran.anchoredPosition;
            LittleMapGroup.GetComponent<RectTransform>().anchoredPosition = r * LittleMapGroup.transform.localScale.x;
        }
    }
    /// <summary>
    /// Static, so it always works on the instance held by UIManager.UIMInstance.LMapManager. Loot
    /// boxes share one icon per room, with LootBoxNum counting them. Two Adds give one icon and a
    /// count of 2; the first Remove lowers the count to 1, and the second lowers it to 0 and
    /// despawns the icon. Type icons go under RoomTypeIconRootParent; loot and portal icons go
    /// under RoomLootIconRootParent.
    /// </summary>
    public static void ChangeMapIcon(DungeonRoom curDunRoom, RoomIconType roomIcon, ActionType iconActionType)
    {
        if (iconActionType == ActionType.Remove)
        {
            switch (roomIcon)
            {
                case RoomIconType.LootBox:
                    break;
                default:
                    Debug.LogError("default case ，尝试移除未定义类型icon");
                    break;
            }
            // Runs for every Remove whatever roomIcon was passed. The count is clamped back to 0
            // only when a loot icon exists to despawn.
            curDunRoom.LootBoxNum--;
            if(curDunRoom.LootBoxNum<=0 && UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedLootBoxIcon)
            {
                curDunRoom.LootBoxNum = 0;
                // Moves the icon back under the pool's transform before despawning, so it leaves
                // the room's icon layout.
                UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedLootBoxIcon.SetParent(MetalMindGameManager.GMInstance.UIPool.transform);
                MetalMindGameManager.GMInstance.UIPool.Despawn(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedLootBoxIcon);
                UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedLootBoxIcon = null;
            }
            return;
        }
        switch (roomIcon)
        {
            // Type-icon cases index the dictionary without a ContainsKey check, so the room must
            // already be on the map. They also set the loot layout to lower-centre alignment, so
            // that layout's contents line up under the type icon.
            case RoomIconType.BossRoom:
                UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.Boss));
                UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomTypeIconRootParent);
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconLayout.childAlignment = TextAnchor.LowerCenter;
                break;
            case RoomIconType.EndRoom:
                UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.EndRoom));
                UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomTypeIconRootParent);
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconLayout.childAlignment = TextAnchor.LowerCenter;
                break;
            // Ignored for rooms not on the map. Only the first box spawns an icon; later boxes
            // only raise the count.
            case RoomIconType.LootBox:
                if (UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom.ContainsKey(curDunRoom))
                {
                    if(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedLootBoxIcon == null)
                    {
                        UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.LootBox));
                        UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedLootBoxIcon = UIManager.UIMInstance.LMapManager.m_IconThisTime;
                        UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconRootParent);
                        UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                        UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                        curDunRoom.LootBoxNum++;
                    }
                    else
                    {
                        curDunRoom.LootBoxNum++;
                    }

                }
                break;
            // Spawns the portal icon once per room; a repeated Add finds SpawnedDoorIcon set and
            // does nothing.
            case RoomIconType.UnderRoom:
                if (UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom.ContainsKey(curDunRoom))
                {
                    if (iconActionType == ActionType.Add)
                    {
                        if (UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon == null)
                        {
                            UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.UnderRoomPortal));
                            UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon = UIManager.UIMInstance.LMapManager.m_IconThisTime;
                            UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconRootParent);
                            UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                            UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                        }
                    }
                    else
                    {
                        if (UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon != null && MetalMindGameManager.GMInstance.UIPool.IsSpawned(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon))
                        {
                            MetalMindGameManager.GMInstance.UIPool.Despawn(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon);
                            UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon = null;
                        }
                    }
                }
                break;
            // Replaces an existing portal icon with the completed version in the same slot. A room
            // without a portal icon is left unchanged.
            case RoomIconType.UnderRoom_Complete:
                if (UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom.ContainsKey(curDunRoom))
                {
                    if (iconActionType == ActionType.Add)
                    {
                        if (UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon != null)
                        {
                            UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon.SetParent(MetalMindGameManager.GMInstance.UIPool.transform);
                            MetalMindGameManager.GMInstance.UIPool.Despawn(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon);
                            UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.UnderRoomPortalComplete));
                            UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].SpawnedDoorIcon = UIManager.UIMInstance.LMapManager.m_IconThisTime;
                            UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconRootParent);
                            UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                            UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                        }
                    }
                }
                break;
            case RoomIconType.OriginRoom:
                UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.OriginRoom));
                UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomTypeIconRootParent);
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconLayout.childAlignment = TextAnchor.LowerCenter;
                break;
            case RoomIconType.MerchantRoom:
                UIManager.UIMInstance.LMapManager.m_IconThisTime = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.MerchantRoom));
                UIManager.UIMInstance.LMapManager.m_IconThisTime.SetParent(UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomTypeIconRootParent);
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localPosition = Vector3.zero;
                UIManager.UIMInstance.LMapManager.m_IconThisTime.localScale = Vector3.one;
                UIManager.UIMInstance.LMapManager.m_DicRoomAndLMRoom[curDunRoom].RoomLootIconLayout.childAlignment = TextAnchor.LowerCenter;
                break;
        }
    }
    /// <summary>
    /// Same PlayerInside and neighbour update as ResetLittleMapPos, but without recentring. It does
    /// not check that the player's room is on the map, so the indexer throws for an unknown room.
    /// </summary>
    public void GetCurPlayerRelativePosition()
    {
        if (MyPlayer.RelativeDungRoom && m_LastInsideRoom != m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom])
        {
            if (m_LastInsideRoom) m_LastInsideRoom.ChangeRoomState(LittleMapRoom.StateOfRoom.Normal);
            m_LastInsideRoom = m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom];
            m_LastInsideRoom.ChangeRoomState(LittleMapRoom.StateOfRoom.PlayerInside);

            for (int i = 0; i < MyPlayer.RelativeDungRoom.LinkedDungRoomArray.Length; i++)
            {
                if (MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i])
                {
                    m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ChangeRoomState(LittleMapRoom.StateOfRoom.UnExplored);
                    switch (i)
                    {
                        case 0:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(1);
                            break;
                        case 1:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(0);
                            break;
                        case 2:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(3);
                            break;
                        case 3:
                            m_DicRoomAndLMRoom[MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i]].ShowSpecificLink(2);
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hides the minimap by scaling it to zero, returns every pooled minimap icon and turns off
    /// every road and neighbour slot.
    /// </summary>
    public void CleanCurMapData()
    {
        MiniMapRoot.transform.localScale = Vector3.zero;
        foreach(Transform m in m_CurRoomIconInMinMapList)
        {
            m.transform.SetParent(MetalMindGameManager.GMInstance.UIPool.transform);
            MetalMindGameManager.GMInstance.UIPool.Despawn(m);
        }
        m_CurRoomIconInMinMapList.Clear();
        for (int i = 0; i < MiniMapRoadList.Count; i++)
        {
            MiniMapRoadList[i].gameObject.SetActive(false);
            MiniMapNearbyRoomList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Sets up the minimap around the "0,0" room. It enables the road and neighbour slot for each
    /// existing link with the unexplored sprite, and puts the origin icon at double scale in the
    /// centre.
    /// </summary>
    protected void MiniMapShowOriginRoomAround()
    {
        DungeonRoom currentRoom = m_DoneDungRoomList["0,0"];
        for (int i = 0; i < currentRoom.LinkedDungRoomArray.Length; i++)
        {
            if (currentRoom.LinkedDungRoomArray[i])
            {
                MiniMapRoadList[i].gameObject.SetActive(true);
                MiniMapNearbyRoomList[i].gameObject.SetActive(true);
                MiniMapNearbyRoomList[i].sprite = UnexploredRoomImg;
            }
        }
        m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.OriginRoom));
        m_CurRoomIconInMinMapList.Add(m_tempIcon);
        m_tempIcon.SetParent(MiniMapCenterRoom);
        m_tempIcon.localPosition = Vector3.zero;
        m_tempIcon.localScale = Vector3.one * 2.0f;
    }
    /// <summary>
    /// Rebuilds the minimap for the player's current room. It returns the old icons, adds a centre
    /// icon only for Boss, End or Origin rooms, and turns off all slots. It then turns on the slots
    /// with a linked neighbour, picks the explored or unexplored sprite, and adds an icon for
    /// special neighbours.
    /// </summary>
    public void UpdateMiniMap()
    {
        foreach (Transform m in m_CurRoomIconInMinMapList)
        {
            m.transform.SetParent(MetalMindGameManager.GMInstance.UIPool.transform);
            MetalMindGameManager.GMInstance.UIPool.Despawn(m);
        }
        m_CurRoomIconInMinMapList.Clear();
        switch (MyPlayer.RelativeDungRoom.RoomClass)
        {
            case DungeonRoom.ClassOfRoom.BossRoom:
                m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.Boss));
                m_CurRoomIconInMinMapList.Add(m_tempIcon);
                m_tempIcon.SetParent(MiniMapCenterRoom);
                m_tempIcon.localPosition = Vector3.zero;
                m_tempIcon.localScale = Vector3.one * 2.0f;
                break;
            case DungeonRoom.ClassOfRoom.EndRoom:
                m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.EndRoom));
                m_CurRoomIconInMinMapList.Add(m_tempIcon);
                m_tempIcon.SetParent(MiniMapCenterRoom);
                m_tempIcon.localPosition = Vector3.zero;
                m_tempIcon.localScale = Vector3.one * 2.0f;
                break;
            case DungeonRoom.ClassOfRoom.Origin:
                m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.OriginRoom));
                m_CurRoomIconInMinMapList.Add(m_tempIcon);
                m_tempIcon.SetParent(MiniMapCenterRoom);
                m_tempIcon.localPosition = Vector3.zero;
                m_tempIcon.localScale = Vector3.one * 2.0f;
                break;
        }
        // Every slot is turned off first, so slots left from the previous room disappear when the
        // new room has no link there.
        for (int i = 0; i < MiniMapRoadList.Count; i++)
        {
            MiniMapRoadList[i].gameObject.SetActive(false);
            MiniMapNearbyRoomList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < MyPlayer.RelativeDungRoom.LinkedDungRoomArray.Length; i++)
        {
            if (MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i])
            {
                MiniMapRoadList[i].gameObject.SetActive(true);
                MiniMapNearbyRoomList[i].gameObject.SetActive(true);
                if (MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i].HasBeenExplored)
                {
                    MiniMapNearbyRoomList[i].sprite = ExploredRoomImg;
                }
                else
                {
                    MiniMapNearbyRoomList[i].sprite = UnexploredRoomImg;
                }
                switch (MyPlayer.RelativeDungRoom.LinkedDungRoomArray[i].RoomClass)
                {
                    case DungeonRoom.ClassOfRoom.BossRoom:
                        m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.Boss));
                        m_CurRoomIconInMinMapList.Add(m_tempIcon);
                        m_tempIcon.SetParent(MiniMapNearbyRoomList[i].transform);
                        m_tempIcon.localPosition = Vector3.zero;
                        m_tempIcon.localScale = Vector3.one * 2.0f;
                        break;
                    case DungeonRoom.ClassOfRoom.EndRoom:
                        m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.EndRoom));
                        m_CurRoomIconInMinMapList.Add(m_tempIcon);
                        m_tempIcon.SetParent(MiniMapNearbyRoomList[i].transform);
                        m_tempIcon.localPosition = Vector3.zero;
                        m_tempIcon.localScale = Vector3.one * 2.0f;
                        break;
                    case DungeonRoom.ClassOfRoom.Origin:
                        m_tempIcon = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.GetIconPre(IconManager.RoomMapIcon.OriginRoom));
                        m_CurRoomIconInMinMapList.Add(m_tempIcon);
                        m_tempIcon.SetParent(MiniMapNearbyRoomList[i].transform);
                        m_tempIcon.localPosition = Vector3.zero;
                        m_tempIcon.localScale = Vector3.one * 2.0f;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Only changes the minimap root's active state; its scale is set separately by
    /// InitMapRoomPosMatrix and CleanCurMapData.
    /// </summary>
    public void ToggleMiniMap(bool flag)
    {
        MiniMapRoot.gameObject.SetActive(flag);
    }
    #endregion
}
