/*
 * Enemy is a behaviour avatar whose stats come from a table row selected by EnermyID. Spawning
 * binds it to the game manager's enemy pool. InitAvatar then loads that row and sets up detection,
 * weapon, navigation, behaviour tree and abilities before flagging initialization complete. Links
 * to a dungeon room, a wave-spawning room action and a summoning ability are set as the enemy is
 * placed and released in EnterDyingInLogic, which also drops the HP bar, position tip and agent.
 * DespawnByTransportEffect chains suspension, an effect, the dying logic and the return to the
 * pool.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Enemy : BehavAvatar
{
    [Pixeye.Unity.Foldout("Enemy相关", true)]
    [Header("Enemy相关")]
    public int EnermyID = 0;

    [Tooltip("Enemy形象分类")]
    public ImageClassOfEnemy EnemyImageClass = ImageClassOfEnemy.Machanical;
    public enum ImageClassOfEnemy
    {
        Machanical,
        Biological,
        MacAndBio
    }

    public enum JobOfEnemy
    {
        Null,
        LightMelee,
        HeavyMelee,
        LightRange,
        HeavyRange,
        Tank,
        FireSupport,
        FuncSupport
    }

    [Tooltip("敌人总类型")]
    public TotalClassOfEnermy EnemyClass = TotalClassOfEnermy.Normal;
    public enum TotalClassOfEnermy
    {
        Normal,
        Elite,
        Boss,
        Special
    }

    [Pixeye.Unity.Foldout("Enemy相关", false)]
    [Tooltip("所拥有的Ability list")]
    public List<EnemyAbility.BasicEnemyAbility> MyAbilityList;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Setting the pool here lets DespawnByTransportEffect return this instance to the same
        // pool later.
        MySpawnPool = MetalMindGameManager.GMInstance.EnemyPool;
        ClassType = TypeOfClass.Enemy;
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // A despawned instance is marked inactive until it is initialized again.
        BehavAvaWorkState = WorkStateOfBehavAva.Inactive;
    }

    public override void InitAvatar()
    {
        base.InitAvatar();
        InitEnemyData();
        // Raised only after InitEnemyData returns, so a parse exception inside it leaves the flag
        // unset.
        CharacterInitCompleted = true;
    }

    protected virtual void InitEnemyData()
    {
        //這傢伙的Ability list在unity inspector上直接拖上去
        
        m_tableData = MetalMindGameManager.GMInstance.GetEnermyDataByID(EnermyID);
        // Columns 3 to 11 hold the numeric stats; floats parse with the invariant culture so a
        // decimal point reads the same on any system locale, while the two int.Parse calls below
        // use the current culture.
        AlarmRange = float.Parse(m_tableData[3], CultureInfo.InvariantCulture);
        StartAttackingRange = float.Parse(m_tableData[4], CultureInfo.InvariantCulture);
        StopDistance = float.Parse(m_tableData[5], CultureInfo.InvariantCulture);
        // For example, attack range 1.5 with stop distance 2 becomes 2, so the enemy can attack
        // from where it halts.
        if (StartAttackingRange < StopDistance) //攻擊范圍要大於等於停止距離
        {
            StartAttackingRange = StopDistance;
        }
        OriMoveSpeed = float.Parse(m_tableData[6], CultureInfo.InvariantCulture);
        TowardSpeed = float.Parse(m_tableData[7], CultureInfo.InvariantCulture);
        OriAimRotateSpd = float.Parse(m_tableData[8], CultureInfo.InvariantCulture);
        MaxShieldValue = int.Parse(m_tableData[9]);
        MaxStructValue = int.Parse(m_tableData[10]);
        ShieldDmgVoidRate = float.Parse(m_tableData[11], CultureInfo.InvariantCulture);

        InitDetectData();

        // Current shield and structure start at their maxima, so a reused pooled enemy starts
        // undamaged.
        StructValue = MaxStructValue;
        ShieldValue = MaxShieldValue;
        OriDamageVoidRate = 0;

        CurAimRotateSpd = OriAimRotateSpd;
        CurMoveSpeed = OriMoveSpeed;


        CurDamageVoidRate = OriDamageVoidRate;

        // Only Normal enemies have this flag cleared; other classes keep the value already set.
        if (EnemyClass == TotalClassOfEnermy.Normal)
        {
            IfCheckBehavLimImmune = false;
        }

        // These hit-back settings are assigned before CheckFinalResistHitBackRate runs on the next
        // step.
        m_ImmuneHitBackTime = 2.2f;
        m_TimeForCheckContinueHitBack = 1.8f;
        m_MaxContiHitBackTimes = 5;

        CheckFinalResistHitBackRate();

        InitMyIndieWeapon();

        AssignAvaToward(CharacterToward.Right);

        // Must be set before InitMyHpBar or CheckIfShowPosTip use the manager.
        MyBattleInfoMng = BattleInfoShowMng.BIMInstance;
        InitNavData();
        InitMyBT();
        InitMyAbilities();
    }

    public override void InitMyHpBar()
    {
        base.InitMyHpBar();
        // A bar is spawned only when bars are enabled, none exists yet and an HPBarPos anchor is
        // set, so repeated calls add no second bar.
        if (IfHasMyHPBar)
        {
            if (!MyHPBar)
            {
                if (HPBarPos)
                {
                    MyBattleInfoMng.SpawnEnemyHPBar(this);
                }
            }
        }
    }


    protected override void InitSpriteObjComponent()
    {
        base.InitSpriteObjComponent();
        EnemyAnimEvent = BodySprite.GetComponent<EnemyAnimEvent>();
        EnemyAnimEvent.Init(this);
    }


    public override void InitMyAbilities()
    {
        base.InitMyAbilities();
        for (int i = 0; i < MyAbilityList.Count; i++)
        {
            if (MyAbilityList[i])
            {
                MyAbilityList[i].AssignRelativeObj<Enemy>(this);
            }
        }
    }



    public virtual void AssignEnemyRelatedRoom(DungeonRoom dr)
    {
        RelativeDungRoom = dr;
        RelativeDungRoom.CurRoomAliveEnemyList.Add(this);
        // The HP bar is created only while the player is in the same room as this enemy.
        if (MetalMindGameManager.PlayerSc.RelativeDungRoom == RelativeDungRoom)
        {
            InitMyHpBar();
        }
    }
    public virtual void AssignRoomActRelation(RoomActions.SpawnSpecificWaveEnemy roomAct)
    {
        SpawnSourceRoomAct = roomAct;
        // Compares against whatever RelativeDungRoom holds at the time of the call.
        if (MetalMindGameManager.PlayerSc.RelativeDungRoom == RelativeDungRoom)
        {
            InitMyHpBar();
        }
    }


    public virtual void AssignSummonAbAct(AbActSpawnEnemy abAct)
    {
        SpawnSourceAbAct = abAct;
        if (MetalMindGameManager.PlayerSc.RelativeDungRoom == RelativeDungRoom)
             {
                InitMyHpBar();
        }
    }


    public override void RemoveRoomRelation()
    {
        base.RemoveRoomRelation();
        if (RelativeDungRoom)
        {
            // The Contains check lets this run safely on an enemy already removed from the room
            // list.
            if (RelativeDungRoom.CurRoomAliveEnemyList.Contains(this))
            {
                RelativeDungRoom.CurRoomAliveEnemyList.Remove(this);
            }
            RelativeDungRoom = null;
        }
    }
    public override void RemoveRoomActRelation()
    {
        base.RemoveRoomActRelation();
        if (SpawnSourceRoomAct)
        {
            // The source action is notified before its reference is cleared, so it is told only
            // once.
            SpawnSourceRoomAct.OnMyEnemyDie(this);
            SpawnSourceRoomAct = null;
        }
    }


    public override void RemoveAbActRelation()
    {
        base.RemoveAbActRelation();
        if (SpawnSourceAbAct)
        {
            SpawnSourceAbAct.OnMyEnemyDie(this);
            SpawnSourceAbAct = null;
        }
    }


    public override void GetReadyToWork()
    {
        base.GetReadyToWork();
    }
    public override void EnterDyingInLogic()
    {
        // The bar is shrunk and handed back to the battle info manager, then the reference is
        // dropped so InitMyHpBar can spawn a fresh one later.
        if (IfHasMyHPBar)
        {
            if (MyHPBar)
            {
                MyHPBar.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
                BattleInfoShowMng.BIMInstance.DespawnEnemyHpBar(this);
                MyHPBar = null;
            }
        }
        AvatarTotalState = TotalStateOfAvatar.Dead;
        BehavAvaWorkState = WorkStateOfBehavAva.Inactive;
        MetalMindGameManager.GMInstance.RemoveEnemy(this);
        PauseMyBt();
        // With the behaviour tree paused and the agent disabled, the dead enemy stops deciding and
        // moving.
        BanExeBTMainPartGoList.Clear();
        if (MyAgent)
        {
            MyAgent.enabled = false;
        }
        BattleInfoShowMng.BIMInstance.DespawnEnemyPosTip(this);

        // The room is told of the death before its relation is removed; spawn-source relations are
        // released only inside this branch.
        if (RelativeDungRoom)
        {
            RelativeDungRoom.OnMyEnemyDie(this);
            RemoveRoomRelation();
            RemoveRoomActRelation();
            RemoveAbActRelation();
        }

        for(int i = 0;i< MyAbilityList.Count; i++)
        {
            MyAbilityList[i].OnMyEnemyDie();
        }
    }

    /// <summary>
    /// 標准的敵人被傳送效果消除的過程
    /// </summary>
    public void DespawnByTransportEffect()
    {

        // Behaviour and abilities stop first; the collider and rendering are then switched off
        // before the transform goes back to the pool.
        SuspendAllBehaviour();

        Transform trans = EffectPool.Spawn(MMDungeonGenerator.MMDGIns.EnemyTransportEffect);
        trans.transform.position = transform.position;

        EnterDyingInLogic();
        ToggleSelfCollider(false);
        ToggleRenderSort(false);
        MySpawnPool.Despawn(transform);

    }

    [HideInInspector]
    public DotFromPlayer FlameDotBuff;

    [HideInInspector]
    public int FlameDotLayers = 0;

    /// <summary>
    /// The layer count is copied at call time, so it stays current only if this is called again
    /// whenever the dot stacks.
    /// </summary>
    public void UpdateMyFlameDotInfo(DotFromPlayer dot)
    {
        FlameDotBuff = dot;
        FlameDotLayers = dot.CurSuperposTimes;
    }
    public void OnMyFlameDotEnd()
    {
        FlameDotBuff = null;
        FlameDotLayers = 0;
    }


    public override void SuspendAllBehaviour()
    {
        base.SuspendAllBehaviour();
        for (int i = 0; i < MyAbilityList.Count; i++)
        {
            MyAbilityList[i].SuspendAbility();
        }
    }


    public virtual void CheckIfShowPosTip()
    {
        // A tip spawns when the feature is on, the enemy is off camera and none exists; it is
        // despawned when the enemy is back on camera with a tip present, or whenever the feature
        // is off.
        bool posTipShow = MyBattleInfoMng.MainCamCtrl.CheckWorldPosIfInCamera(transform.position);

        if (BattleInfoShowMng.BIMInstance.EnemyPosTipEnable)
        {
            if (!posTipShow)
            {
                if (MyPosTip == null)
                {
                    MyBattleInfoMng.SpawnEnemyPosTip(this);
                }
            }
        }

        if (posTipShow && MyPosTip || (!BattleInfoShowMng.BIMInstance.EnemyPosTipEnable))
        {
            MyBattleInfoMng.DespawnEnemyPosTip(this);
        }
    }

}
