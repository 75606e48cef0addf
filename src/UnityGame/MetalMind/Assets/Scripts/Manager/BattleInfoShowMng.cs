/*
 * Spawns and recycles combat UI from pooled prefabs placed under dedicated parent transforms. This
 * covers damage and heal texts, enemy and boss health bars, position markers for enemies and other
 * objects, currency pop-ups, interaction key prompts, timers and progress bars. The static
 * instance set in Awake is the entry point. Start or InitialOutside must run before any spawn that
 * goes through UIPool, since that is where the pool and camera controller are fetched. World
 * positions are mapped into each parent's local space by ConvertWPosToUIScreenLPos, and spawned
 * bars and markers are kept in dictionaries keyed by their source so they can be removed one at a
 * time or all at once.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Pixeye.Unity;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 战斗通知UI管理
/// </summary>
public class BattleInfoShowMng : MonoBehaviour
{
    #region--单例--
    /// <summary>
    /// Static access point, assigned in Awake; the two static position-tip switches below
    /// dereference it without a null check.
    /// </summary>
    public static BattleInfoShowMng BIMInstance;

    /// <summary>
    /// Player handed in through InitExtraData and forwarded to the weapon HUD.
    /// </summary>
    private Player MyPlayer;
    #endregion

    #region--关联相关--
    [Tooltip("关联的Canvas")]
    public Canvas MyCanvas;

    [HideInInspector]
    public Camera MainCamera;

    [HideInInspector]
    public CameraController MainCamCtrl;  //主相机

    #endregion

    #region--玩家相关--
    [Header("玩家相关")]
    [Tooltip("玩家一些战斗指示UI父节点")]
    public Transform PlayerBInfoParent;

    [Tooltip("玩家武器HUD")]
    public PlayerWeaponBattleHUD WeaponHUD;

    [Tooltip("玩家武器旋转当前指示")]
    public GameObject WeaponRotCurFlag;   //玩家武器旋转当前指示

    /// <summary>
    /// Objects that are currently hiding the weapon rotation HUD; the HUD can only be shown while
    /// this list is empty. The same object may appear more than once.
    /// </summary>
    public List<GameObject> BanWRotHUDObjList = new List<GameObject>();

    [HideInInspector]
    public bool IfOpenWeaponRotHUD;   //当前是否允许幕后玩家武器旋转HUD
    #endregion

    #region--战斗通知提示UI相关--
    [Header("战斗文本相关")]
    [Tooltip("战斗文本所放的父节点")]
    public Transform BattleTextParent;

    [HideInInspector]
    public Camera MyCam;
    /// <summary>
    /// Pool shared with UIManager, filled in Start or InitialOutside; most spawn and despawn calls
    /// here go through it.
    /// </summary>
    protected SpawnPool UIPool;
    [Tooltip("战斗文本prefab")]
    public GameObject InfoTextPre;

    [HideInInspector]
    public bool IfToggleWRotHUDBySetting = true;
    [Tooltip("战斗文本初始缩放倍数")]
    public float BattleTextScale = 0.02f;

    [HideInInspector]
    public bool IfShowBattleInforBySetting = true;
    #endregion

    #region--敌人血条相关--
    [Header("敌人血条相关")]
    [Tooltip("敌人血条所放的父节点")]
    public Transform EnemyHPBarParent;

    [Tooltip("敌人普通型血条Prefab")]
    public GameObject EnemyHPBarPre;

    [Tooltip("Boss状态条 Pre")]
    public GameObject BossStateBarPre;

    [Tooltip("当前Boss独立屏幕血条")]
    public BossIndieHPBar TheBossIndieHPBar;
    /// <summary>
    /// While false, neither enemy nor boss health bars are spawned; those already shown stay.
    /// </summary>
    public bool m_IfToggleEnemyHPBarBySystem = true;
    [Tooltip("敌人血条初始缩放倍数(头顶血条)")]
    public float EnemyHPBarScale = 0.02f;
    [HideInInspector]
    public Dictionary<Enemy, EnemyHPBar> EnemyHpBarDict = new Dictionary<Enemy, EnemyHPBar>();
    public bool IfToggleEnemyHPBarBySystem { get => m_IfToggleEnemyHPBarBySystem; set => m_IfToggleEnemyHPBarBySystem = value; }
    #endregion

    #region--敌人位置提示相关--
    [Header("敌人位置提示相关")]
    [Tooltip("")]
    public Transform EnemyPosTipParent;
    [Tooltip("")]
    public GameObject EnemyPosTipPre;
    [HideInInspector]
    public Dictionary<Enemy, EnemyPosTip> EnemyPosTipDict = new Dictionary<Enemy, EnemyPosTip>();
    /// <summary>
    /// Copied from the saved game settings in Start and flipped by SOEnemyPosTip and
    /// SOffEnemyPosTip; this class only stores it.
    /// </summary>
    protected bool m_EnemyPosTipEnable;
    public bool EnemyPosTipEnable => m_EnemyPosTipEnable;
    #endregion

    #region--通用位置提示相关--
    [Header("通用位置提示相关")]
    [Tooltip("")]
    public Transform GenPosTipParent;
    [Tooltip("")]
    public List<GameObject> GenPosTipPreList = new List<GameObject>();

    [HideInInspector]
    public Dictionary<GameObject, GenPosTip> GenPosTipDict = new Dictionary<GameObject, GenPosTip>();
    #endregion

    #region--货币浮动信息相关--
    [Header("货币浮动信息相关")]
    [Tooltip("")]
    public Transform CurrencyInfoParent;
    [Tooltip("货币浮动信息的预制体")]
    public GameObject CurrencyInfoPre;

    #endregion

    #region--房间计时器UI相关--
    [Foldout("房间计时器UI相关")]
    [Tooltip("")]
    public GameObject TimerPre;

    [Foldout("房间计时器UI相关")]
    [Tooltip("")]
    public Transform TimerParent;

    [HideInInspector]
    public float MaxTimeCount;
    #endregion

    #region--房间进度条UI相关--
    [Foldout("房间进度条UI相关")]
    [Tooltip("")]
    public GameObject GeneralProcessBarPre;

    [Tooltip("")]
    public Transform UICenter;

    [Foldout("房间进度条UI相关")]
    [Tooltip("")]
    public List<Transform> URProcessBarPosList = new List<Transform>();
    /// <summary>
    /// Every progress bar spawned by ShowProcessBar, kept for DespawnAllProcessBar. HideProcessBar
    /// does not remove entries, so the list can hold already recycled bars.
    /// </summary>
    protected List<Transform> m_SpanwedPorcessBar = new List<Transform>();
    #endregion
    #region--生命周期--

    private void Awake()
    {
        // Registers the singleton before any Start runs, so other components can reach it from
        // their own Start.
        BIMInstance = this;
        EnemyHpBarDict.Clear();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Depends on UIManager and MetalMindGameManager instances already existing when this Start
        // runs.
        UIPool = UIManager.UIMInstance.UIPool;   //UI对象池
        MainCamera = MetalMindGameManager.GMInstance.MainCamera.GetComponent<Camera>();   //主相机
        MainCamCtrl = MetalMindGameManager.GMInstance.MainCamControl;

        // The weapon HUD starts hidden until ToggleWeaponRotHUDByGo turns it on.
        WeaponHUD.gameObject.SetActive(false);

        TheBossIndieHPBar.InactiveSelf();

        m_EnemyPosTipEnable = SettingRecordMng.GameSettingMngIns.CurReadGSettingData.IfShowEnemyPos;
    }
    #endregion

    #region--外联方法--
    /// <summary>
    /// 初始和延时数据
    /// </summary>
    /// <param name="p"></param>
    public void InitExtraData(Player p)
    {
        // The player must be set before the HUD is initialised, since the HUD receives MyPlayer.
        MyPlayer = p;
        WeaponHUD.InitWeaponHUD(MyPlayer);
    }
    /// <summary>
    /// 清空所有生成的战斗文本UI
    /// </summary>
    public void DespawnAllBattleInfoUI()
    {
        // Clears health bars, enemy and general position tips, and tracked progress bars; battle
        // texts, currency tips, timers and key tips are not touched here.
        DespawnAllEnemyHPBar();
        DespawnAllEnemyPosTip();
        DespawnAllGenPosTip();
        DespawnAllProcessBar();
    }
    /// <summary>
    /// 清除当前所有的敌人血条
    /// </summary>
    public void DespawnAllEnemyHPBar()
    {
        var currentEnemyList = EnemyHpBarDict.Keys;
        // Only the values and the enemies' own references change inside the loop, so iterating
        // Keys is allowed; the dictionary is cleared afterwards.
        foreach (Enemy curEnemy in currentEnemyList)
        {
            UIPool.Despawn(EnemyHpBarDict[curEnemy].transform);
            curEnemy.MyHPBar = null;
        }
        EnemyHpBarDict.Clear();
    }

    public void InitialOutside()
    {
        // Repeats the lookups from Start so they can be done on demand instead of waiting for
        // Start.
        UIPool = UIManager.UIMInstance.UIPool;   //UI对象池
        MainCamera = MetalMindGameManager.GMInstance.MainCamera.GetComponent<Camera>();   //主相机
        MainCamCtrl = MetalMindGameManager.GMInstance.MainCamControl;
    }
    /// <summary>
    /// 将世界坐标转换为屏幕坐标(UI)
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Vector3 ConvertWPosToUIScreenLPos(Transform targetParentTrans, Vector3 pos)
    {
        // Maps the world point into the parent's local space and then drops depth. Example: with a
        // parent at world (10,0,0), no rotation and scale 1, world point (12,3,5) becomes local
        // (2,3,0). The camera is not used.
        Vector3 pos2d = targetParentTrans.worldToLocalMatrix.MultiplyPoint(pos);
        pos2d = new Vector3(pos2d.x, pos2d.y, 0);
        return pos2d;
    }
    /// <summary>
    /// 通过物体关闭当前武器HUD
    /// </summary>
    public void ToggleWeaponRotHUDByGo(bool toggle, GameObject go)
    {
        if (toggle)
        {
            // List.Remove drops one occurrence, so an object added twice must be re-enabled twice.
            if (BanWRotHUDObjList.Contains(go))
            {
                BanWRotHUDObjList.Remove(go);
            }
        }
        else
        {
            BanWRotHUDObjList.Add(go);
        }
        // Example: objects A and B each block the HUD, so the count is 2. Re-enabling A leaves 1
        // and the HUD stays hidden. Re-enabling B leaves 0, and the HUD shows only if
        // IfToggleWRotHUDBySetting is true.
        if (IfToggleWRotHUDBySetting && BanWRotHUDObjList.Count == 0)
        {
            IfOpenWeaponRotHUD = true;
            // Refreshes the angle at once so the HUD does not show a stale direction until the
            // next position update.
            CorrectWRotHUDAngle();
        }
        else
        {
            IfOpenWeaponRotHUD = false;
        }
        WeaponHUD.gameObject.SetActive(IfOpenWeaponRotHUD);
    }
    /// <summary>
    /// 更新武器旋转HUD的位置
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="actionAimVec"></param>
    public void UpdateWeaponRotHUDPos(Vector3 targetPos, Vector3 actionAimVec, Quaternion weaponRot)
    {
        if (!IfOpenWeaponRotHUD)
            return;
        // Follows the target in the coordinate space of PlayerBInfoParent, since that space is
        // used for the conversion.
        WeaponHUD.transform.localPosition = ConvertWPosToUIScreenLPos(PlayerBInfoParent, targetPos);
        //更新方向
        WeaponHUD.transform.localRotation = UpdateAngleOfWRotHUD(actionAimVec);
        //更新武器指示方向
        WeaponRotCurFlag.transform.rotation = weaponRot;
    }

    /// <summary>
    /// 更新武器旋转HUD的位置
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="actionAimVec"></param>
    public void UpdateWeaponRotHUDPos(Vector3 targetPos, Vector3 actionAimVec)
    {
        if (!IfOpenWeaponRotHUD)
            return;
        WeaponHUD.transform.localPosition = ConvertWPosToUIScreenLPos(PlayerBInfoParent, targetPos);
        //更新方向
        WeaponHUD.transform.localRotation = UpdateAngleOfWRotHUD(actionAimVec);
        //更新武器指示方向
        WeaponRotCurFlag.transform.rotation = WeaponHUD.transform.rotation;
    }

    /// <summary>
    ///更新HUD角度
    /// </summary>
    /// <param name="AimVec"></param>
    private Quaternion UpdateAngleOfWRotHUD(Vector3 AimVec)
    {
        // Vector3.Angle gives an unsigned 0 to 180 degrees, so the sign has to come from the up
        // component.
        float angle = Vector3.Angle(AimVec, Vector3.right);
        // Example: aim (0,-1,0) gives angle 90 and a negative dot, so the result is -90 about z.
        // Aim (-1,0,0) has dot 0 and gives -180, which is the same orientation as 180.
        if (Vector3.Dot(AimVec, Vector3.up) > 0)
        {
            angle *= 1;
        }
        else
        {
            angle *= -1;
        }
        return Quaternion.Euler(new Vector3(0, 0, angle));
    }
    /// <summary>
    /// 在开启武器旋转HUD后，强制刷新一次武器旋转HUD的显示方向以实时显示准确的方向
    /// </summary>
    private void CorrectWRotHUDAngle()
    {
        // The player may not exist yet, for example before the level spawns one; the angle is then
        // left unchanged.
        if (MetalMindGameManager.PlayerSc == null)
            return;
        WeaponHUD.transform.localRotation = UpdateAngleOfWRotHUD(MetalMindGameManager.PlayerSc.AimTargetDir);
    }
    /// <summary>
    ///生成战斗信息文本
    /// </summary>
    /// <param name="value"></param>
    public void ShowBattleInfoText(TypeOfDmgInfo infoType, int value, Vector3 sourceWorldPos, bool withRandomOffset)
    {
        // Silent no-op when the canvas or parent is missing or the setting is off, so callers need
        // not check first.
        if (MyCanvas==null|| BattleTextParent == null || !IfShowBattleInforBySetting)
            return;
        Transform spawnObj = UIPool.Spawn(InfoTextPre);
        // The pooled object is re-parented on every spawn because the pool can hand back an
        // instance last used elsewhere.
        spawnObj.SetParent(BattleTextParent);
        Vector3 randomOffset = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0, 0.5f), 0);
        //三维偏移
        if(withRandomOffset)
        {
            sourceWorldPos = sourceWorldPos + randomOffset;
        }
        //二维处理
        Vector3 sourcePos2D = ConvertWPosToUIScreenLPos(BattleTextParent, sourceWorldPos + randomOffset);
        BattleInfoText BTextEle = spawnObj.GetComponent<BattleInfoText>();
        // Scale is applied before StartLife, so each reused pooled instance starts from the
        // configured scale.
        BTextEle.InitBattleInfoUI(BattleTextScale);
        BTextEle.StartLife(sourcePos2D, infoType, value);
    }

    public void ShowBattleInfoText(TypeOfDmgInfo infoType, string str, Vector3 sourceWorldPos, bool withRandomOffset, bool setScale)
    {
        if (MyCanvas == null || BattleTextParent == null || !IfShowBattleInforBySetting)
            return;
        Transform spawnObj = UIPool.Spawn(InfoTextPre);
        spawnObj.SetParent(BattleTextParent);
        Vector3 randomOffset = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0, 0.5f), 0);
        //三维偏移
        if (withRandomOffset)
        {
            sourceWorldPos = sourceWorldPos + randomOffset;
        }
        //二维处理
        Vector3 sourcePos2D = ConvertWPosToUIScreenLPos(BattleTextParent, sourceWorldPos + randomOffset);
        BattleInfoText BTextEle = spawnObj.GetComponent<BattleInfoText>();
        BTextEle.InitBattleInfoUI(BattleTextScale);
        // Same flow as the numeric overload, but it passes text and a setScale flag on to the
        // element.
        BTextEle.StartLife(sourcePos2D, infoType, str, setScale);
    }
    /// <summary>
    /// 生成敌人头顶HPInfo
    /// </summary>
    /// <param name="targetEnemy"></param>
    public void SpawnEnemyHPBar(Enemy targetEnemy)
    {
        // HPBarPos is the anchor on the enemy; an enemy without one gets no bar.
        if (MyCanvas == null || EnemyHPBarParent == null || !IfToggleEnemyHPBarBySystem || targetEnemy.HPBarPos == null)
            return;
        Transform spawnObj = UIPool.Spawn(EnemyHPBarPre);
        spawnObj.SetParent(EnemyHPBarParent);
        Vector3 pos2d = ConvertWPosToUIScreenLPos(EnemyHPBarParent, targetEnemy.HPBarPos.position);
        spawnObj.localPosition = pos2d;
        EnemyHPBar HPbarELe = spawnObj.GetComponent<EnemyHPBar>();
        HPbarELe.InitBattleInfoUI(EnemyHPBarScale);
        HPbarELe.InitEnemyHPBar(targetEnemy);
        // A second spawn for the same enemy still creates a bar, but only the first one is kept in
        // the dictionary.
        if (!EnemyHpBarDict.ContainsKey(targetEnemy))
        {
            EnemyHpBarDict.Add(targetEnemy, HPbarELe);
        }
    }

    /// <summary>
    /// Asks every living enemy in the player's current room to set up its health bar again; this
    /// does nothing if there is no player or no room.
    /// </summary>
    public static void RespawnEnemyHPBar()
    {
        if (MetalMindGameManager.PlayerSc == null)
            return;
        if (MetalMindGameManager.PlayerSc.RelativeDungRoom == null)
            return;
        if (MetalMindGameManager.PlayerSc.RelativeDungRoom.CurRoomAliveEnemyList.Count > 0)
        {
            // The loop bound is read once, so the list must not change size while InitMyHpBar
            // runs.
            for(int i = MetalMindGameManager.PlayerSc.RelativeDungRoom.CurRoomAliveEnemyList.Count, k = 0; k < i; k++)
            {
                MetalMindGameManager.PlayerSc.RelativeDungRoom.CurRoomAliveEnemyList[k].InitMyHpBar();
            }
        }
    }

    /// <summary>
    /// 清除指定敌人的血条
    /// </summary>
    public void DespawnEnemyHpBar(Enemy targetEnemy)
    {
        if (!EnemyHpBarDict.ContainsKey(targetEnemy))
            return;
        // Recycles through the enemy's own MyHPBar reference and not the dictionary value, so that
        // reference must still point at the pooled bar.
        UIPool.Despawn(targetEnemy.MyHPBar.transform);
        targetEnemy.MyHPBar = null;
        EnemyHpBarDict.Remove(targetEnemy);
    }
    /// <summary>
    /// 生成Boss头顶HPInfo
    /// </summary>
    /// <param name="boss"></param>
    public void SpawnBossHPBar(BasicBoss boss)
    {
        if (MyCanvas == null || EnemyHPBarParent == null || !IfToggleEnemyHPBarBySystem || boss.HPBarPos == null)
            return;
        // Uses the boss prefab, but the bar is stored and recycled exactly like a normal enemy
        // bar.
        Transform spawnObj = UIPool.Spawn(BossStateBarPre);
        spawnObj.SetParent(EnemyHPBarParent);
        Vector3 pos2d = ConvertWPosToUIScreenLPos(EnemyHPBarParent, boss.HPBarPos.position);
        spawnObj.localPosition = pos2d;
        BossStateBar HPbarELe = spawnObj.GetComponent<BossStateBar>();
        HPbarELe.InitBattleInfoUI(EnemyHPBarScale);
        HPbarELe.InitEnemyHPBar(boss);
        if (!EnemyHpBarDict.ContainsKey(boss))
        {
            EnemyHpBarDict.Add(boss, HPbarELe);
        }
        // The independent screen bar is optional; it is activated for this boss when it is
        // assigned.
        if (TheBossIndieHPBar)
        {
            TheBossIndieHPBar.ActiveSelf(boss);
        }
    }
    /// <summary>
    /// 隐藏Boss独有的血条
    /// </summary>
    public void HideBossHPBar(BasicBoss boss)
    {
        if (TheBossIndieHPBar)
        {
            TheBossIndieHPBar.InactiveSelf();
        }
    }
    /// <summary>
    /// 生成敌人提示标记
    /// </summary>
    /// <param name="theEnemy"></param>
    public void SpawnEnemyPosTip(Enemy theEnemy)
    {
        if (MainCamCtrl == null)
            return;
        if (EnemyPosTipParent == null)
            return;
        // At most one marker per enemy; repeated calls return early.
        if (EnemyPosTipDict.ContainsKey(theEnemy))
            return;
        // The camera controller picks the marker position from the enemy's world position.
        Vector3 enemyPosTipPos = MainCamCtrl.GetPosFromEnemyToward(theEnemy.transform.position);
        // The prefab comes from IconManager, not from the fields of this class.
        GameObject EnemyPosTip = UIPool.Spawn(IconManager.GetIconPre(IconManager.GenPosMark.EnemyPosMarkUI)).gameObject;
        EnemyPosTip PosTipEle = EnemyPosTip.GetComponent<EnemyPosTip>();
        PosTipEle.transform.SetParent(EnemyPosTipParent);
        PosTipEle.InitBattleInfoUI(1);
        PosTipEle.InitEnemyPosTip(theEnemy);
        EnemyPosTipDict.Add(theEnemy, PosTipEle);
        // Pulls the marker one unit back toward the parent's local origin. Example: (300,0,0)
        // becomes (299,0,0). A zero position stays zero because normalized returns zero.
        Vector3 downVec = enemyPosTipPos.normalized;
        PosTipEle.transform.localPosition = enemyPosTipPos - downVec;
    }
    /// <summary>
    /// 清除敌人的位置提示标记
    /// </summary>
    /// <param name="theEnemy"></param>
    public void DespawnEnemyPosTip(Enemy theEnemy)
    {
        if (!EnemyPosTipDict.ContainsKey(theEnemy))
            return;
        // If the enemy's MyPosTip is already null, the dictionary entry is kept and nothing is
        // recycled.
        if(theEnemy.MyPosTip)
        {
            UIPool.Despawn(theEnemy.MyPosTip.transform);
            theEnemy.MyPosTip = null;
            EnemyPosTipDict.Remove(theEnemy);
        }
    }

    /// <summary>
    /// 清除所有的敌人位置提示标记
    /// </summary>
    public void DespawnAllEnemyPosTip()
    {
        foreach (var curEnemyElement in EnemyPosTipDict)
        {
            UIPool.Despawn(curEnemyElement.Value.transform);
            // Clears each enemy's back reference so a later DespawnEnemyPosTip on it finds nothing
            // to recycle.
            curEnemyElement.Key.MyPosTip = null;
        }
        EnemyPosTipDict.Clear();
    }

    /// <summary>
    /// Only raises the shared flag; no markers are spawned or removed here.
    /// </summary>
    public static void SOEnemyPosTip()
    {
        BIMInstance.m_EnemyPosTipEnable = true;
    }
    public static void SOffEnemyPosTip()
    {
        BIMInstance.m_EnemyPosTipEnable = false;
    }

    /// <summary>
    /// 生成单一实体追踪标记
    /// </summary>
    /// <param name="sourceObj"></param>
    /// <returns></returns>
    public GameObject SpawnGenPosTip(GameObject sourceObj)
    {
        // Uses the first prefab in GenPosTipPreList, which must not be empty or indexing throws.
        return SpawnGenPosTip(sourceObj, GenPosTipPreList[0]);
    }
    /// <summary>
    /// 生成单一实体追踪标记
    /// </summary>
    /// <param name="sourceObj"></param>
    /// <returns></returns>
    public GameObject SpawnGenPosTip(GameObject sourceObj, GameObject tipObj)
    {
        // Returns null when the camera controller or parent is missing, or when the object already
        // has a marker; callers must handle null.
        if (MainCamCtrl != null && GenPosTipParent != null)
        {
            if (!GenPosTipDict.ContainsKey(sourceObj))
            {
                Vector3 genPosTipPos = MainCamCtrl.GetPosFromEnemyToward(sourceObj.transform.position);
                GameObject GenPosTip = UIPool.Spawn(tipObj).gameObject;
                GenPosTip PosTipEle = GenPosTip.GetComponent<GenPosTip>();
                PosTipEle.transform.SetParent(GenPosTipParent);
                PosTipEle.InitBattleInfoUI(1);
                PosTipEle.InitGenPosTip(sourceObj);
                GenPosTipDict.Add(sourceObj, PosTipEle);
                Vector3 downVec = genPosTipPos.normalized;
                // Same one-unit pull toward the parent's origin as enemy markers.
                PosTipEle.transform.localPosition = genPosTipPos - downVec;
                return PosTipEle.gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// 清除单一实体追踪磁标记
    /// </summary>
    /// <param name="sourceObj"></param>
    public void DespawnGenPosTip(GameObject sourceObj)
    {
        // Unknown objects are ignored, so double removal is harmless.
        if (!GenPosTipDict.ContainsKey(sourceObj))
            return;
        UIPool.Despawn(GenPosTipDict[sourceObj].transform);
        GenPosTipDict.Remove(sourceObj);
    }
    /// <summary>
    /// 清除所有的实体追踪标记
    /// </summary>
    protected void DespawnAllGenPosTip()
    {
        foreach (var curGenPosKeyVal in GenPosTipDict.Keys)
        {
            UIPool.Despawn(GenPosTipDict[curGenPosKeyVal].transform);
        }
        GenPosTipDict.Clear();
    }
    /// <summary>
    /// 生成货币浮动提示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <param name="sourceWorldPos"></param>
    public void SpawnCurrencyChangeInfo(CurrencyMng.TypeOfCurrency type, int value, Vector3 sourceWorldPos)
    {
        if (MyCanvas == null || CurrencyInfoParent == null)
            return;
        // No setting gate here, unlike battle texts; only the canvas and parent are checked.
        Transform spawnObj = UIPool.Spawn(CurrencyInfoPre);
        spawnObj.SetParent(CurrencyInfoParent);
        Vector3 sourcePos2D = ConvertWPosToUIScreenLPos(CurrencyInfoParent, sourceWorldPos);
        spawnObj.localPosition = sourcePos2D;
        CurrencyInfoTip BTextEle = spawnObj.GetComponent<CurrencyInfoTip>();
        // Reuses the battle text scale and not a currency-specific one.
        BTextEle.InitBattleInfoUI(BattleTextScale);
        BTextEle.StartLife(type, value);
    }

    #endregion




    /// <summary>
    /// 生成交互提示按键
    /// </summary>
    /// <param name="worldPos"></param>
    public RectTransform SpawnInteractionKeyTip(Vector3 worldPos)
    {
        // Spawned through the game manager's pool directly under UICenter, so RecyleKeyTip must
        // return it to that same pool.
        RectTransform tipObj = MetalMindGameManager.GMInstance.UIPool.Spawn(IconManager.IconIns.InterKeyObj, UICenter).GetComponent<RectTransform>();
        tipObj.GetComponent<Image>().sprite = IconManager.GetKeySpirte(IconManager.TypeOfKeyTip.InteractTip);

        // Placed once at spawn; the tip does not follow the world point afterwards.
        tipObj.transform.localPosition = ConvertWPosToUIScreenLPos(UICenter, worldPos);
        return tipObj;
    }
    public void RecyleKeyTip(RectTransform tipObj)
    {
        // Despawns through the game manager's pool, matching SpawnInteractionKeyTip.
        MetalMindGameManager.GMInstance.UIPool.Despawn(tipObj);
    }

    #region--房间计时器Timer UI--
    public TimerUI ShowTimer(Transform parentPos, float maxTime, bool autoHideWhenFinish)
    {
        // Default overload using the TimerPre prefab.
        return ShowTimer(parentPos, maxTime, autoHideWhenFinish, TimerPre);
    }
    public TimerUI ShowTimer(Transform parentPos, float maxTime, bool autoHideWhenFinish, GameObject customTimerPre)
    {
        // Parented to the given transform and centred on it, so the timer follows that parent and
        // not a world point.
        RectTransform tipObj = MetalMindGameManager.GMInstance.UIPool.Spawn(customTimerPre, parentPos).GetComponent<RectTransform>();
        tipObj.localPosition = Vector3.zero;
        TimerUI tipUIEle = tipObj.GetComponent<TimerUI>();

        // The timer receives this manager along with its max time and auto-hide flag.
        tipUIEle.InitialTimer(maxTime, autoHideWhenFinish, this);

        return tipUIEle;
    }

    public TimerUI ShowTimer(Vector3 worldPos, float maxTime, bool autoHideWhenFinish)
    {
        return ShowTimer(worldPos, maxTime, autoHideWhenFinish, TimerPre);
    }
    /// <summary>
    /// 生成房间计时器计时器
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="maxTime"></param>
    /// <param name="autoHideWhenFinish"></param>
    /// <param name="customTimerPre"></param>
    public TimerUI ShowTimer(Vector3 worldPos, float maxTime, bool autoHideWhenFinish, GameObject customTimerPre)
    {
        RectTransform tipObj = MetalMindGameManager.GMInstance.UIPool.Spawn(customTimerPre, UICenter).GetComponent<RectTransform>();

        // World-position variant: converted into UICenter's local space once at spawn.
        tipObj.localPosition = ConvertWPosToUIScreenLPos(UICenter, worldPos);
        TimerUI tipUIEle = tipObj.GetComponent<TimerUI>();

        tipUIEle.InitialTimer(maxTime, autoHideWhenFinish, this);

        return tipUIEle;
    }

    public void HideTimer(TimerUI hideTimer)
    {
        // Only despawns when this class's UIPool reports the transform as spawned, so null or
        // already recycled timers are ignored.
        if (hideTimer && UIPool.IsSpawned(hideTimer.transform))
            UIPool.Despawn(hideTimer.transform);
    }
    #endregion

    #region--房间进度条相关--
    public ProcessBarUI ShowProcessBar(ProcessBarUI.ProcessbarType processType, int ParentTransIndex, float maxValue, bool autoCallHideFun)
    {
        return ShowProcessBar(processType, GeneralProcessBarPre, ParentTransIndex, maxValue, autoCallHideFun);
    }
    public ProcessBarUI ShowProcessBar(ProcessBarUI.ProcessbarType processType, GameObject barPre, int ParentTransIndex, float maxValue, bool autoCallHideFun)
    {
        if (barPre == null)
            return null;
        // ParentTransIndex must be a valid index into URProcessBarPosList; anything else throws.
        Transform ParentTrans = URProcessBarPosList[ParentTransIndex];
        RectTransform tipObj = UIPool.Spawn(barPre, ParentTrans).GetComponent<RectTransform>();
        tipObj.localPosition = Vector3.zero;
        ProcessBarUI tipUIEle = tipObj.GetComponent<ProcessBarUI>();

        tipUIEle.InitialProcessBar(processType, maxValue, autoCallHideFun, this);
        // Registered so DespawnAllProcessBar can recycle it later.
        m_SpanwedPorcessBar.Add(tipUIEle.transform);
        return tipUIEle;
    }

    public ProcessBarUI ShowProcessBar(ProcessBarUI.ProcessbarType processType, Vector3 worldPos, float maxValue, bool autoCallHideFun)
    {
        return ShowProcessBar(processType, worldPos, maxValue, autoCallHideFun, GeneralProcessBarPre);
    }

    /// <summary>
    /// 生成房间进度条
    /// </summary>
    /// <param name="processType"></param>
    /// <param name="worldPos"></param>
    /// <param name="customProcessBar"></param>
    public ProcessBarUI ShowProcessBar(ProcessBarUI.ProcessbarType processType, Vector3 worldPos, float maxValue, bool autoCallHideFun, GameObject customProcessBar)
    {
        RectTransform tipObj = UIPool.Spawn(customProcessBar, UICenter).GetComponent<RectTransform>();

        // Placed once from the world point in UICenter's local space; it does not track movement.
        tipObj.localPosition = ConvertWPosToUIScreenLPos(UICenter, worldPos);
        ProcessBarUI tipUIEle = tipObj.GetComponent<ProcessBarUI>();

        tipUIEle.InitialProcessBar(processType, maxValue, autoCallHideFun, this);

        m_SpanwedPorcessBar.Add(tipUIEle.transform);
        return tipUIEle;
    }

    

    public void HideProcessBar(ProcessBarUI hideProcessbar)
    {
        // Does not remove the bar from m_SpanwedPorcessBar; the bulk despawn skips such entries
        // through its IsSpawned check.
        if (hideProcessbar && UIPool.IsSpawned(hideProcessbar.transform))
            UIPool.Despawn(hideProcessbar.transform);
    }

    /// <summary>
    /// 隐藏所有生成的ProcessBar
    /// </summary>
    protected void DespawnAllProcessBar()
    {
        for (int i = m_SpanwedPorcessBar.Count, k = 0; k < i; k++)
        {
            // Skips destroyed entries and those already recycled through HideProcessBar, so
            // nothing is despawned twice.
            if (m_SpanwedPorcessBar[k] && UIPool.IsSpawned(m_SpanwedPorcessBar[k]))
                UIPool.Despawn(m_SpanwedPorcessBar[k]);
        }
        m_SpanwedPorcessBar.Clear();
    }
    #endregion

    /// <summary>
    /// Kind of battle text passed on to the text element.
    /// </summary>
    public enum TypeOfDmgInfo
    {
        NormalDamage = 0,
        CriticDamage = 1,
        NormalHeal = 2,
        String = 3,
    }
}
