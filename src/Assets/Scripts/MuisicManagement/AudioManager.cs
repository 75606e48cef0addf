/*
 * Routes all game audio through pooled spawns: sound effects go into CurSoundEffectPool and music
 * into GlobalMusicPool. Each spawned object is kept in CurPlayingSEList or CurPlayingMusicList, so
 * a volume change can reach everything still playing; objects report their end through
 * OnSEDespawned and OnCurBGMEnd. Playback runs in a fixed order: Awake publishes the instance and
 * keeps it across scene loads, Start builds a title-scene effect pool, and InitAfterEnterMainLevel
 * swaps in the main level's pool and camera. In the main level, Update moves the audio listener to
 * the player or camera once GetPlayerIns has supplied a player.
 */
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;
using PathologicalGames;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Every static member reads through it, so none of them can be used before
    /// this object has woken.
    /// </summary>
    public static AudioManager AudioMngIns;
    [HideInInspector]
    public SpawnPool SEPool_TitleScene;
    [HideInInspector]
    public SpawnPool SEPool_MainLevel;

    /// <summary>
    /// PlaySoundEffect spawns into this pool. It holds the title pool or the main-level pool
    /// depending on the scene, and while it is null no effect plays.
    /// </summary>
    public SpawnPool CurSoundEffectPool;

    [Tooltip("全局唯一的音乐Pool")]
    public SpawnPool GlobalMusicPool;

    [Space]

    [Tooltip("AudioListener位置")]
    public Transform ListenerTrans;

    [Tooltip("当前listener定位方式")]
    public TypeOfListenerPos ListenerPosType;
    /// <summary>
    /// Stays false until GetPlayerIns runs, so in the main level Update leaves the listener where
    /// it is until a player exists.
    /// </summary>
    private bool m_CanUpdateListenerPos;
    private Transform m_PlayerTrans;
    private Player m_Player;

    [Tooltip("Main Camera")]
    public Transform MainCamTrans;

    public enum TypeOfListenerPos  { AtPlayerPos, AtCameraPos }


    [HideInInspector]
    public MusicObj CurPlayingBGM;
    /// <summary>
    /// Chosen by PlayAssignedBGM and spawned by PlayNextBGM. It is not cleared after spawning, so
    /// each later PlayNextBGM call spawns it again.
    /// </summary>
    [HideInInspector]
    public GameObject NextBGMPreToPlay;

    [HideInInspector]
    public bool PlayBGMPermission = true;
    [HideInInspector]
    public bool PlaySEPermission = true;

    [Tooltip("BGM 初始Fade时间")]
    public float BGMFadeTime = 1.2f;

    /// <summary>
    /// PlayAssignedBGM ignores requests for this type. RefreshDataOnBackToBornPlace resets it to
    /// Null so the same type can be started again.
    /// </summary>
    public TypeOfBGM CurBGMType;
    /// <summary>
    /// Copied into CurBGMType only when PlayNextBGM actually spawns. Under WaitForLoopEnd,
    /// CurBGMType therefore keeps the old type until the switch happens.
    /// </summary>
    public TypeOfBGM NextBGMType;

    [Foldout("BGM List", true)]
    [Tooltip("预热A")]
    public GameObject BGM_PreHeatA;

    [Tooltip("预热B")]
    public GameObject BGM_PreHeatB;

    [Foldout("BGM List", false)]
    [Tooltip("通常战斗BGM")]
    public GameObject BGM_CombatNormal;


    public enum TypeOfBGM {  Null, Theme, BornPlace, PreHeat, Combat_Normal, Combat_Boss    }
    public enum TypeOfBGMLinkUp  {  Immediately, WaitForLoopEnd  }


    [Foldout("音频效果相关", true)]
    [Tooltip("低频通过 filter")]
    public AudioLowPassFilter LFFilter;
    [Tooltip("高频过滤 Filter")]
    public AudioHighPassFilter HFFilter;
    [Tooltip("混响 Filter")]
    public AudioReverbFilter ReverbFilter;
    [Tooltip("默认自定义的一些混响的参数")]
    public DefaultCustomReverbData DefaultReverData;

    [System.Serializable]
    public struct DefaultCustomReverbData
    {
        public float DryLv;
        public float Room;
        public float RoomHF;
        public float RoomLF;
        public float ReverbLv;
    }

    [Foldout("音频效果相关", false)]
    [Tooltip("合唱 Filter")]
    public AudioChorusFilter ChorusFilter;


    #region 系统间的音量比例
    /// <summary>
    /// Setting the global rate recomputes both final volumes, because each of them is a category
    /// rate multiplied by this one.
    /// </summary>
    public static float GlobalVolRate
    {
        get { return AudioMngIns.m_GloalVolRate;  }
        set {
            AudioMngIns.m_GloalVolRate = value;
            AudioMngIns.OnBGMVolChange();
            AudioMngIns.OnSEVolChange();
        }
    }

    protected float m_GloalVolRate = 1f;

    /// <summary>
    /// Setting this recomputes only FinalBGMVol; effects keep their volume.
    /// </summary>
    public static float BGMVolRate
    {
        get { return AudioMngIns.m_BGMVolRate; }
        set {
            AudioMngIns.m_BGMVolRate = value;
            AudioMngIns.OnBGMVolChange();
        }
    }

    protected float m_BGMVolRate = 1f;

    /// <summary>
    /// Setting this recomputes only FinalSEVol; music keeps its volume.
    /// </summary>
    public static float SEVolRate
    {
        get { return AudioMngIns.m_SEVolRate;  }
        set {
            AudioMngIns.m_SEVolRate = value;
            AudioMngIns.OnSEVolChange();
        }
    }

    protected float m_SEVolRate = 1f;

    [HideInInspector]
    public float FinalSEVol = 1f;
    [HideInInspector]
    public float FinalBGMVol = 1f;
    #endregion


    #region 战斗通用音效
    [Foldout("战斗通用音效", true)]
    [Tooltip("破甲音效")]
    public GameObject AudioShieldBreak;

    public enum HPTypeOfProHit { HitShield, HitStruct   }
    public enum ProTypeOfProHit { GeneralPro, Explosion, EnergyPro, Slash, Smash }

    #endregion

    #region 房间内通用音效
    [Foldout("房间内通用音效", true)]
    [Tooltip("传送走的音效")]
    public GameObject SE_TransportAway;

    [Tooltip("传送到达音效")]
    public GameObject SE_TransportArrive;

    [Tooltip("机械台 门关上音效")]
    public GameObject MLabDoorCloseSEPre;
    [Tooltip("机械台 运作音效")]
    public GameObject MLabWorkingSEPre;
    [Tooltip("机械台 门打开音效")]
    public GameObject MLabDoorOpenSEPre;

    [Tooltip("清理完房间时音效")]
    public GameObject ClearRoomSEPre;

    [Tooltip("事件房传送门出现音效")]
    public GameObject SE_EventPortalShow;

    [Foldout("发射物击中通用音效", true)]
    [Tooltip("击中音效 通用物理")]
    public GameObject ProHitSFXPre_General;
    [Tooltip("击中音效 爆炸")]
    public GameObject ProHitSFXPre_Exp;
    [Tooltip("击中音效 能量")]
    public GameObject ProHitSFXPre_Energy;
    [Tooltip("击中音效 斩击")]
    public GameObject ProHitSFXPre_Slash;
    [Foldout("发射物击中通用音效", false)]
    [Tooltip("击中音效 钝器")]
    public GameObject ProHitSFXPre_Smash;

    [Foldout("LootBox通用音效", true)]
    [Tooltip("LootBox打开音效")]
    public GameObject SE_BoxOpen;
    [Tooltip("获取装备音效")]
    public GameObject SE_GetGear;
    [Tooltip("获取芯片音效")]
    public GameObject SE_GetChip;

    [Tooltip("获取货币1音效")]
    public GameObject SE_GetCurrency01;
    [Tooltip("获取货币2音效")]
    public GameObject SE_GetCurrency02;
    [Tooltip("获取货币3音效")]
    public GameObject SE_GetCurrency03;
    [Foldout("LootBox通用音效", false)]
    [Tooltip("掉落箱回收音效")]
    public GameObject SE_BoxRecycle;

    [Foldout("武器通用音效", true)]
    [Tooltip("")]
    public GameObject ChargeRise;
    [Foldout("武器通用音效", false)]
    [Tooltip("")]
    public GameObject ChargeComplete;

    #endregion


    #region 敌人通用音效

    [Foldout("敌人通用音效", true)]
    [Tooltip("生物类敌人死亡语音")]
    public List<GameObject> BioEnemyDeathVoicePreList;
    [Tooltip("机械类敌人死亡语音")]
    public List<GameObject> MacEnemyDeathVoicePreList;

    [Tooltip("生物类敌人尸体爆炸音效")]
    public List<GameObject> BioEnemyDeathExpSFXPreList;
    [Tooltip("机械类敌人尸体爆炸音效")]
    public List<GameObject> MacEnemyDeathExpSFXPreList;
    [Foldout("敌人通用音效", false)]
    [Tooltip("Boss倒地声音")]
    public GameObject BossHitDownSFXPre;

    #endregion

    /// <summary>
    /// Only objects still listed here get volume updates. Effects leave the list through
    /// OnSEDespawned, and music through OnCurBGMEnd.
    /// </summary>
    public List<SoundEffectObj> CurPlayingSEList = new List<SoundEffectObj>();
    public List<MusicObj> CurPlayingMusicList = new List<MusicObj>();


    #region built-in
    protected void Awake()
    {
        // DontDestroyOnLoad keeps the manager, and the pools parented under it, alive across scene
        // loads.
        AudioManager.AudioMngIns = this;
        DontDestroyOnLoad(this.gameObject);
    }

    protected void Start()
    {
        CreatePoolForTitleScene();
    }

    /// <summary>
    ///  创建TitleScene专属SE Pool
    /// </summary>
    public void CreatePoolForTitleScene()
    {
        // Only the title scene creates a pool here. In any other scene CurSoundEffectPool keeps
        // whatever it already held.
        switch (TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene:
                SEPool_TitleScene = PoolManager.Pools.Create("SEPool_TitleScene");
                SEPool_TitleScene.dontReparent = false;
                // Parenting the pool under the persistent manager makes it follow the manager's
                // lifetime instead of the scene's.
                SEPool_TitleScene.transform.SetParent(this.transform);
                SEPool_TitleScene.transform.localPosition = Vector3.zero;

                this.CurSoundEffectPool = SEPool_TitleScene;
                break;
        }
    }

    /// <summary>
    /// 销毁TitleScene专属Pool
    /// </summary>
    public void DestroyPoolForTitleScene()
    {
        // Stops the tracked effects before their pool is destroyed by name.
        StopAllCurSE();

        PoolManager.Pools.Destroy(SEPool_TitleScene.poolName);
        SEPool_TitleScene = null;
    }

    public void StopAllCurSE()
    {
        for(int i = 0; i < CurPlayingSEList.Count; i ++)
        {
            CurPlayingSEList[i].StopAndDespawnSFX();
        }
    }

    /// <summary>
    /// 进入MainLevel后进行的初始化
    /// </summary>
    public void InitAfterEnterMainLevel()
    {
        // The title pool is torn down first, and only then does the main level adopt the game
        // manager's audio pool and main camera.
        DestroyPoolForTitleScene();

        switch(TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene:
                break;

            case TotalMMManager.GameBaseScene.MainLevel:
                // Without a game manager instance, the main-level pool and camera are not
                // assigned.
                if(MetalMindGameManager.GMInstance)
                {
                    SEPool_MainLevel = MetalMindGameManager.GMInstance.AudioPool;
                    this.CurSoundEffectPool = SEPool_MainLevel;
                    this.MainCamTrans = MetalMindGameManager.GMInstance.MainCamera.transform;
                }
                break;
        }
    }

    public void RefreshDataOnBackToBornPlace()
    {
        this.CurBGMType = TypeOfBGM.Null;
    }

    protected void Update()
    {
        switch (TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene:
                break;

            case TotalMMManager.GameBaseScene.MainLevel:

                // Returns out of Update entirely until a player has been registered.
                if (!m_CanUpdateListenerPos)
                    return;

                switch(this.ListenerPosType)
                {
                    case TypeOfListenerPos.AtPlayerPos:
                        this.ListenerTrans.position = m_PlayerTrans.position;
                        break;

                    case TypeOfListenerPos.AtCameraPos:
                        // Copies the camera's x and y and zeroes z, keeping the listener on the z
                        // = 0 plane.
                        this.ListenerTrans.position = new Vector3(this.MainCamTrans.position.x, this.MainCamTrans.position.y, 0f);
                        break;
                }

                break;
        }
    }

    protected void UpdateListenerPos(Vector3 pos)
    {
        this.ListenerTrans.position = pos;
    }

    #endregion

    #region getter

    /// <summary>
    /// Registering the player turns on listener tracking in Update for both positioning modes.
    /// </summary>
    public void GetPlayerIns(Player p)
    {
        m_Player = p;
        m_PlayerTrans = p.transform;
        m_CanUpdateListenerPos = true;
    }

    #endregion

    #region toggle Permission

    /// <summary>
    /// The permissions are checked only when playback starts, so turning one off does not stop
    /// sounds already playing.
    /// </summary>
    public void ToggleBGMPermission(bool toggle)
    {
        this.PlayBGMPermission = toggle;
    }

    public void ToggleSEPermission(bool toggle)
    {
        this.PlaySEPermission = toggle;
    }

    #endregion

    #region BGM related mng

    /// <summary>
    /// Requests for the current type return early. Only PreHeat and Combat_Normal map to a prefab;
    /// any other type returns after clearing NextBGMPreToPlay and leaves the current track
    /// untouched.
    /// </summary>
    public void PlayAssignedBGM(TypeOfBGM BGMType, TypeOfBGMLinkUp linkUpType)
    {
        if (!AudioManager.AudioMngIns.PlayBGMPermission)
            return;

        if (AudioManager.AudioMngIns.GlobalMusicPool == null)
            return;

        if (this.CurBGMType == BGMType)
            return;

        // Cleared first so that a type with no prefab leaves nothing for a later PlayNextBGM to
        // spawn.
        NextBGMPreToPlay = null;

        switch (BGMType)
        {
            case TypeOfBGM.Theme:
                break;
            case TypeOfBGM.BornPlace:
                break;
            case TypeOfBGM.PreHeat:
                NextBGMPreToPlay = BGM_PreHeatA;
                break;
            case TypeOfBGM.Combat_Normal:
                NextBGMPreToPlay = BGM_CombatNormal;
                break;

            case TypeOfBGM.Combat_Boss:
                break;
        }

        if (NextBGMPreToPlay == null)
            return;

        NextBGMType = BGMType;

        switch (linkUpType)
        {
            case TypeOfBGMLinkUp.Immediately:
                // The stopped track stays in CurPlayingMusicList until it reports its end through
                // OnCurBGMEnd.
                if (CurPlayingBGM)
                {
                    CurPlayingBGM.StopMusic(MusicObj.TypeOfMusicStop.Immediately);
                }
                PlayNextBGM();
                break;

            case TypeOfBGMLinkUp.WaitForLoopEnd:
                // With a track playing, this only flags it; the new track is spawned by a later
                // PlayNextBGM call. With no track playing, the new one starts at once.
                if (CurPlayingBGM)
                    CurPlayingBGM.AddFlagToWaitLoopEnd();
                else
                    PlayNextBGM();
                break;  
        }
    }

    /// <summary>
    /// Spawns the pending prefab, scales it to FinalBGMVol, tracks it and commits NextBGMType. It
    /// does the same three checks as PlayAssignedBGM.
    /// </summary>
    public void PlayNextBGM()
    {
        if (!AudioManager.AudioMngIns.PlayBGMPermission)
            return;

        if (AudioManager.AudioMngIns.GlobalMusicPool == null)
            return;

        if (NextBGMPreToPlay == null)
            return;

        CurPlayingBGM = AudioManager.AudioMngIns.GlobalMusicPool.Spawn(NextBGMPreToPlay).GetComponent<MusicObj>();
        CurPlayingBGM.UpdateVolumeByOriginRate(AudioManager.AudioMngIns.FinalBGMVol);
        CurPlayingMusicList.Add(CurPlayingBGM);
        CurBGMType = NextBGMType;
    }

    public void StopCurBGM(MusicObj.TypeOfMusicStop stopType)
    {
        if(CurPlayingBGM)
        {
            CurPlayingBGM.StopMusic(stopType);
        }
    }

    /// <summary>
    /// The identity check stops an older track that ends after a switch from clearing the newer
    /// CurPlayingBGM.
    /// </summary>
    public void OnCurBGMEnd(MusicObj obj)
    {
        if (CurPlayingBGM == obj)
            CurPlayingBGM = null;

        CurPlayingMusicList.Remove(obj);
    }

    public void SetCurBGMDefaultLFPass()
    {
        if (CurPlayingBGM == null)
            return;

        CurPlayingBGM.EnterLFPassDefaultly();
    }

    public void SetCurBGMLFPass_TotalPeace()
    {
        if (CurPlayingBGM == null)
            return;

        CurPlayingBGM.SetLowFrequencyFilter(800f, 2.6f);
    }


    public void SetCurBGMLFPass_AfterBattle()
    {
        if (CurPlayingBGM == null)
            return;

        CurPlayingBGM.SetLowFrequencyFilter(1500f, 3.6f);
    }


    public void RecoverCurBGMToOrigin()
    {
        if (CurPlayingBGM == null)
            return;

        CurPlayingBGM.ExitLFPassDefaultly();
    }

    #endregion

    #region SoundEffect related mng

    /// <summary>
    /// Returns null when effects are not permitted, the prefab is missing, or there is no current
    /// pool, so callers must handle null.
    /// </summary>
    static public SoundEffectObj PlaySoundEffect(GameObject SEPre, Vector3 pos)
    {
        if (!AudioManager.AudioMngIns.PlaySEPermission)
            return null;

        if (!SEPre)
            return null;

        if (AudioManager.AudioMngIns.CurSoundEffectPool == null)
            return null;

        // Volume is applied at spawn from FinalSEVol; afterwards only OnSEVolChange updates it,
        // through the list entry.
        SoundEffectObj SEObj = AudioManager.AudioMngIns.CurSoundEffectPool.Spawn(SEPre).GetComponent<SoundEffectObj>();
        SEObj.UpdateVolumeByOriginRate(AudioManager.AudioMngIns.FinalSEVol);
        // Reparented under the current pool so the effect sits with that pool's hierarchy before
        // it is placed at pos.
        SEObj.transform.parent = AudioManager.AudioMngIns.CurSoundEffectPool.transform;
        SEObj.transform.position = pos;
        AudioManager.AudioMngIns.CurPlayingSEList.Add(SEObj);
        
        return SEObj;
    }

    public SoundEffectObj PlayProHitGeneralSFX(ProTypeOfProHit proType, Vector3 pos)
    {
        // Reads GMInstance without a null check, so it needs the main-level game manager. It plays
        // only while the game state is Ongoing; the other gated wrappers below do the same.
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            SoundEffectObj obj = null;
            // Starts from the general prefab, which is also what GeneralPro and any unlisted type
            // use.
            GameObject curPre = this.ProHitSFXPre_General;

            switch (proType)
            {
                case ProTypeOfProHit.GeneralPro:
                    break;

                case ProTypeOfProHit.Explosion:
                    curPre = ProHitSFXPre_Exp;
                    break;

                case ProTypeOfProHit.EnergyPro:
                    curPre = ProHitSFXPre_Energy;
                    break;

                case ProTypeOfProHit.Slash:
                    curPre = ProHitSFXPre_Slash;
                    break;

                case ProTypeOfProHit.Smash:
                    curPre = ProHitSFXPre_Smash;
                    break;
            }

            obj = PlaySoundEffect(curPre, pos);
            return obj;
        }
        return null;
    }

    public SoundEffectObj PlayShieldBreakSE(Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            return PlaySoundEffect(AudioShieldBreak, pos);
        }
        return null;
    }

    /// <summary>
    /// The transport and lab wrappers are not gated by game state and do not touch the game
    /// manager.
    /// </summary>
    public SoundEffectObj PlayTransportAwaySE(Vector3 pos)
    {
        return PlaySoundEffect(SE_TransportAway, pos);
    }

    public SoundEffectObj PlayTransportArriveSE(Vector3 pos)
    {
        return PlaySoundEffect(SE_TransportArrive, pos);
    }

    public SoundEffectObj PlayMLabDoorCloseSE(Vector3 pos)
    {
        return PlaySoundEffect(MLabDoorCloseSEPre, pos);
    }

    public SoundEffectObj PlayMLabWorkingSE(Vector3 pos)
    {
        return PlaySoundEffect(MLabWorkingSEPre, pos);
    }

    public SoundEffectObj PlayMLabDoorOpenSE(Vector3 pos)
    {
        return PlaySoundEffect(MLabDoorOpenSEPre, pos);
    }

    public SoundEffectObj PlayClearRoomSE(Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            return PlaySoundEffect(this.ClearRoomSEPre, pos);
        }
        return null;
    }

    public SoundEffectObj PlayEventPortalShowSE(Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            return PlaySoundEffect(this.SE_EventPortalShow, pos);
        }
        return null;
    }

    public SoundEffectObj PlayLootBoxOpenSE(Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            return PlaySoundEffect(this.SE_BoxOpen, pos);
        }
        return null;
    }

    public SoundEffectObj PlayLootBoxRecycleSE(Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            return PlaySoundEffect(this.SE_BoxRecycle, pos);
        }
        return null;
    }

    /// <summary>
    /// Loot classes other than Equipment and PAb fall through and return null.
    /// </summary>
    public SoundEffectObj PlayLootGetSE(LootManager.ClassOfLoot lootType, Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            switch (lootType)
            {
                case LootManager.ClassOfLoot.Equipment:
                    return PlaySoundEffect(SE_GetGear, pos);

                case LootManager.ClassOfLoot.PAb:
                    return PlaySoundEffect(SE_GetChip, pos);
            }
        }
        return null;
    }
    #endregion

    #region currency effect

    /// <summary>
    /// Each of the three currency types maps to its own prefab; any other type returns null.
    /// </summary>
    public SoundEffectObj PlayGetCurrencySE(CurrencyMng.TypeOfCurrency type, Vector3 pos)
    {
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            switch (type)
            {
                case CurrencyMng.TypeOfCurrency.SyntheticMetal:
                    return PlaySoundEffect(SE_GetCurrency01, pos);

                case CurrencyMng.TypeOfCurrency.SecrectData:
                    return PlaySoundEffect(SE_GetCurrency02, pos);

                case CurrencyMng.TypeOfCurrency.HammondEmblem:
                    return PlaySoundEffect(SE_GetCurrency03, pos);
            }
        }
        return null;
    }

    #endregion

    #region Enemy Death

    /// <summary>
    /// Picks a random prefab from the list matching the enemy's class. The int overload of
    /// Random.Range excludes its upper bound, so a list of 3 yields index 0, 1 or 2.
    /// </summary>
    public void PlayEnemyDeathVoice(Enemy theEnemy)
    {
        GameObject voicePre = null;
        switch (theEnemy.EnemyImageClass)
        {
            case Enemy.ImageClassOfEnemy.Biological:
                // An empty list leaves voicePre null, and PlaySoundEffect then returns without
                // playing.
                if (BioEnemyDeathVoicePreList.Count > 0)
                    voicePre = BioEnemyDeathVoicePreList[UnityEngine.Random.Range(0, BioEnemyDeathVoicePreList.Count)];
                break;

            // Hybrid enemies share the mechanical list.
            case Enemy.ImageClassOfEnemy.MacAndBio:
            case Enemy.ImageClassOfEnemy.Machanical:
                if (MacEnemyDeathVoicePreList.Count > 0)
                    voicePre = MacEnemyDeathVoicePreList[UnityEngine.Random.Range(0, MacEnemyDeathVoicePreList.Count)];
                break;
        }
        PlaySoundEffect(voicePre, theEnemy.transform.position);
    }

    /// <summary>
    /// Uses the same class-to-list selection as PlayEnemyDeathVoice, with the corpse explosion
    /// lists.
    /// </summary>
    public void PlayEnemyDeathExpSFX(Enemy theEnemy)
    {
        GameObject voicePre = null;
        switch (theEnemy.EnemyImageClass)
        {
            case Enemy.ImageClassOfEnemy.Biological:
                if (BioEnemyDeathExpSFXPreList.Count > 0)
                    voicePre = BioEnemyDeathExpSFXPreList[UnityEngine.Random.Range(0, BioEnemyDeathExpSFXPreList.Count)];
                break;

            case Enemy.ImageClassOfEnemy.MacAndBio:
            case Enemy.ImageClassOfEnemy.Machanical:
                if (MacEnemyDeathExpSFXPreList.Count > 0)
                    voicePre = MacEnemyDeathExpSFXPreList[UnityEngine.Random.Range(0, MacEnemyDeathExpSFXPreList.Count)];
                break;
        }
        PlaySoundEffect(voicePre, theEnemy.transform.position);
    }

    public SoundEffectObj PlayBossHitDownSFX(Enemy theEnemy)
    {
        return PlaySoundEffect(this.BossHitDownSFXPre, theEnemy.transform.position);
    }


    #endregion

    /// <summary>
    /// Static so despawned effects can report back through the instance. An effect that is not
    /// listed is ignored.
    /// </summary>
    public static void OnSEDespawned(SoundEffectObj SEObj)
    {
        if (AudioManager.AudioMngIns.CurPlayingSEList.Contains(SEObj))
        {
            AudioManager.AudioMngIns.CurPlayingSEList.Remove(SEObj);
        }
    }

    /// <summary>
    /// For example, a BGM rate of 0.5 with a global rate of 0.6 gives 0.3 for every live track.
    /// Entries that Unity reports as destroyed are skipped.
    /// </summary>
    private void OnBGMVolChange()
    {
        FinalBGMVol = m_BGMVolRate * m_GloalVolRate;

        for (int i = 0, count = CurPlayingMusicList.Count; i < count; i ++)
        {
            if (CurPlayingMusicList[i])
                CurPlayingMusicList[i].UpdateVolumeByOriginRate(this.FinalBGMVol);
            else
                continue;
        }
    }

    private void OnSEVolChange()
    {
        FinalSEVol = m_SEVolRate * m_GloalVolRate;

        // The count is read once before the loop, so the list must not change while volumes are
        // being updated.
        for(int i = 0, count = CurPlayingSEList.Count; i < count; i ++)
        {
            if (CurPlayingSEList[i])
                CurPlayingSEList[i].UpdateVolumeByOriginRate(this.FinalSEVol);
            else
                continue;
        }
    }
}
