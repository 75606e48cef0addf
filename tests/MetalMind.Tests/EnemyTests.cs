using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using EnemyAbility;
using UnityEngine;
using Xunit;
using static SceneKit;

// Jobs of the enemies, their abilities and behaviour trees, the bosses and the player's drones, run through the
// game's own code with the managers the main level holds; the test plays the host's part (collisions, animation events).
public class EnemyTests
{
    // The main level in battle: the game manager with its pools and the enemy table read, and the managers enemies call.
    MetalMindGameManager Level()
    {
        NewScene();
        var gm = AwakeManager<MetalMindGameManager>(m =>
        {
            m.GameState = MetalMindGameManager.GameTotalState.Ongoing;
            m.DespawnedProjectileGrave = new GameObject("Grave");
            FillPools(m);
        });
        ReadEnemyTable(gm); // MetalMindGameManager.Start reads the base tables: the enemy one is all the enemies need
        AwakeManager<BattleInfoShowMng>();
        AwakeManager<BuffPrefabBase>(m =>
        {
            m.HitBackBehavLimBuffPre = new GameObject("HitBackBuff");
            m.HitBackBehavLimBuffPre.SetActive(false);
            m.HitBackBehavLimBuffPre.AddComponent<BehavLimitDebuff>();
        });
        AwakeManager<AudioManager>();
        AwakeManager<MMDungeonGenerator>();
        return gm;
    }

    // A variable type of the graphs (the radar's distances): only the trees hold it.
    class SharedFloatList : SharedVariable<List<float>> { }

    // The player the enemies go for: a scene object at `pos` whose logic collider is on the player layer.
    static Player Target(Vector3 pos)
    {
        var go = new GameObject("Player") { layer = 10 };
        go.SetActive(false);
        var p = go.AddComponent<Player>();
        p.LogicCollider = Part<AvaSelfCollDetecter>(p, "LogicCollider").gameObject;
        p.LogicCollider.layer = 10;
        go.transform.position = pos;
        return p;
    }

    // An ability of the enemy prefab, beside its first action, playing the body state named after its class.
    static T Ability<T>(Enemy e, params BasicAbAction[] acts) where T : BasicEnemyAbility
    {
        var ab = acts[0].gameObject.AddComponent<T>();
        ab.TargetIndiWeaponAnimStateName = ab.NewBodyAnimStateOnEnd = ab.NewIndieWAnimStateOnEnd = "";
        ab.TargetBodyAnimStateName = typeof(T).Name;
        ab.EnemyAbActionList = new List<BasicAbAction>(acts);
        ab.OriCDTime = 5f;
        e.MyAbilityList.Add(ab);
        return ab;
    }

    // The tree of the prefab holds the tasks of its graph and the radar's variables; the radar looks for the player.
    static void Tree(Enemy e, params Task[] tasks)
    {
        e.MyBT.RootTasks = new List<Task>(tasks);
        e.MyBT.SetVariable("SearchedObjList", new SharedGameObjectList { Value = new List<GameObject>() });
        e.MyBT.SetVariable("SearchedObjDisList", new SharedFloatList { Value = new List<float>() });
        e.MyRadar = Part<RadarDetecter>(e, "Radar");
        e.MyRadar.TargetObjLayerMask = 1 << 10;
        e.MyRadar.SearchCollider = e.MyRadar.gameObject.AddComponent<SphereCollider>();
    }

    // The player's drone prefab: an attendant that follows its anchor by the player and strikes what its radar finds.
    static AttendentAm DronePrefab(int dmg)
    {
        var go = new GameObject("AM00A") { layer = 15 };
        go.SetActive(false);
        var am = go.AddComponent<AttendentAm>();
        am.MySprite = am.BaseSprite = Part<SpriteRenderer>(am, "Sprite");
        am.AmAnimator = am.MySprite.gameObject.AddComponent<Animator>();
        am.MySprite.gameObject.AddComponent<AutomataAnimEvent>();
        am.BasePoint = Part<AvaSelfCollDetecter>(am, "BasePoint").transform;
        Part<Transform>(am, "BuffGroup");
        am.IfHasCallAnim = false;
        am.CampTag = Automata.TagOfCamp.Player;
        am.CallBackType = Automata.TypeOfCallBack.Mechanical;
        am.LocPAbPreList = new List<BasicPassiveAbility>();
        am.FixedOriAtkDmg = dmg;
        am.IfSearchTargetBySelf = true;
        am.SearchEnerBreakTime = 0.5f;
        am.Radar = Part<RadarDetecter>(am, "Radar");
        am.Radar.TargetObjLayerMask = 1 << 12;
        am.Radar.SearchCollider = am.Radar.gameObject.AddComponent<SphereCollider>();
        var follow = am.MovementAction = Part<AutomataAttendantFollowAction>(am, "Follow");
        follow.WorkOnInit = true;
        var atk = Part<AutomataP2PAtk>(am, "Atk");
        atk.TriggerAtkType = BasicAutomataAtkAction.TypeOfTriggerAtk.BySelf;
        atk.AtkAnimType = BasicAutomataAtkAction.TypeOfAtkAnim.None;
        atk.MaxDisBtwTarget = 10f;
        follow.RelativeAutomata = atk.RelativeAutomata = am;
        am.AtkAction = atk;
        return am;
    }

    // The player's automata manager (the scene's) summons the drone for the player.
    static Automata Summon(MetalMindGameManager gm, Player player, int dmg)
    {
        player.PreInitPropertyData();
        gm.PlayerObj = player.gameObject;
        player.AMManager = gm.PlayerAmManager = AwakeManager<AutomataManager>(m =>
        {
            m.FollowAnchorPre = new GameObject("FollowAnchor").transform;
            m.FollowAnchorPre.gameObject.SetActive(false);
            m.TopFollowBaseTrans = Part<Transform>(m, "Top");
        });
        gm.PlayerAmManager.enabled = true;
        gm.PlayerAmManager.InitAmManager();
        return gm.PlayerAmManager.SpawnTheAutomata<BasicAvatar>(DronePrefab(dmg).gameObject, player);
    }

    // The host's part: the radar's search collider, once the drone switches it on, touches the enemy.
    static void RadarTouches(Automata drone, Enemy enemy)
    {
        for (int i = 0; i < 60 && !drone.Radar.SearchCollider.enabled; i++) UnityHost.Step();
        Assert.True(drone.Radar.SearchCollider.enabled);
        drone.Radar.gameObject.BroadcastMessage("OnTriggerEnter", enemy.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        UnityHost.Run(3);
    }

    // An enemy (row 1002: attack range 7) whose tree chases its target beyond attack range with its follow ability.
    static Enemy Chaser(MetalMindGameManager gm, Player target, Vector3 pos)
    {
        var pre = EnemyPrefab<Enemy>(1002);
        var follow = Part<AbActEnemyKeepFollowTarget>(pre, "Follow");
        follow.KeepFollowTime = 2f;
        follow.MaxDisBeforeFail = 20f;
        follow.IfNeedTargetVisible = true;
        var ab = Ability<EnemyAb_ActThenKeepFollow>(pre, follow);
        ab.KeepFollowAct = follow;
        ab.ActListBeforeFollow = new List<BasicAbAction>();
        pre.BaseSprite.GetComponent<EnemyAnimEvent>().AbActListRelatedWithAnimEvent = new List<BasicAbAction> { follow };
        Tree(pre, new BtCdtIfNeedChaseTarget { SearchedObjList = new SharedGameObjectList { Name = "SearchedObjList" }, IfNeedCanAimTarget = false },
            new ExeEnemyAbility { EnemyAbIndex = 0 });
        var enemy = gm.GenerateEnermyByPrefab(pre.gameObject, pos);
        enemy.ActiveAndGetReady();
        enemy.ForceToGetAvaAsTarget(target);
        UnityHost.Run(10);
        return enemy;
    }

    [Fact]
    public void EnemyTreeChasesItsTargetWhileItsFollowAbilityLasts()
    {
        var gm = Level();
        var player = Target(Vector3.zero);
        var enemy = Chaser(gm, player, new Vector3(12, 0, 0));

        var chase = (EnemyAb_ActThenKeepFollow)enemy.MyAbilityList[0];
        var anim = enemy.BaseSprite.GetComponent<Animator>();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("EnemyAb_ActThenKeepFollow"));
        Assert.NotNull(chase.MyBtTask);
        enemy.EnemyAnimEvent.ExeAbActByIndex(0); // the animation's event starts the follow
        UnityHost.Run(10);
        Assert.Equal(player.transform.position, enemy.MyAgent.destination);
        Assert.False(enemy.MyAgent.isStopped);
        Assert.Contains(chase.KeepFollowAct, player.ActListKeepRelateWithMe);

        UnityHost.Run(120); // past KeepFollowTime: the follow ends, the ability with it, and the tree's task succeeds
        Assert.Null(chase.MyBtTask);
        Assert.Empty(player.ActListKeepRelateWithMe);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        NoErrors();
    }

    [Fact]
    public void EnemyTreeStartsNoChaseOfATargetInAttackRangeNorOfAnInvisibleOne()
    {
        var gm = Level();
        var player = Target(Vector3.zero);
        var near = Chaser(gm, player, new Vector3(6, 0, 0));
        player.IsInvisible = true;
        var far = Chaser(gm, player, new Vector3(-12, 0, 0));

        foreach (var enemy in new[] { near, far })
        {
            Assert.False(enemy.MyAbilityList[0].IsInCD); // the ability did not start, so no cool-down
            Assert.False(enemy.BaseSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("EnemyAb_ActThenKeepFollow"));
        }
        player.IsInvisible = false;
        UnityHost.Run(2);
        Assert.True(far.MyAbilityList[0].IsInCD); // once visible, the far one sets off
        Assert.False(near.MyAbilityList[0].IsInCD);
        NoErrors();
    }

    [Fact]
    public void EnemyTreeInRangeFiresItsNormalAttackBulletAtTheTargetOnceUntilItsCoolDownEnds()
    {
        var gm = Level();
        var player = Target(Vector3.zero);
        var pre = EnemyPrefab<Enemy>(1002);
        var launch = Part<AbActEnemyLaunchPro>(pre, "Launch");
        launch.TheProPre = Bullet(8).gameObject;
        launch.AssignedLaunchPos = Part<Transform>(pre, "Muzzle");
        var atk = Ability<EnemyNormalAtk>(pre, launch);
        atk.LaunchProAct = launch;
        atk.IfForceFaceToTarget = true;
        pre.BaseSprite.GetComponent<EnemyAnimEvent>().NormalAtkAb = atk;
        Tree(pre, new BtCdtCheckTargetDis { SearchedObjList = new SharedGameObjectList { Name = "SearchedObjList" }, AssignedDistance = 7f },
            new BtCdtCheckEnemyAbCD { EnemyAbIndex = 0 }, new ExeEnemyAbility { EnemyAbIndex = 0 });
        var enemy = gm.GenerateEnermyByPrefab(pre.gameObject, new Vector3(5, 0, 0));
        enemy.ActiveAndGetReady();
        enemy.ForceToGetAvaAsTarget(player);
        UnityHost.Run(10);

        var normalAtk = (EnemyNormalAtk)enemy.MyAbilityList[0];
        var anim = enemy.BaseSprite.GetComponent<Animator>();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("EnemyNormalAtk"));
        Assert.Equal(Vector3.left, enemy.CurAimVec);
        enemy.EnemyAnimEvent.ExecuteAttack(); // the animation's attack frame
        var bullet = normalAtk.LaunchProAct.SpawnedPro;
        Assert.True(gm.EnermyProjectilePool.IsSpawned(bullet.transform));
        Assert.Equal(Projectile.BasicProjectile.CampOfProjectile.EnermyPro, bullet.ProjectileCamp);
        Assert.Equal(8, bullet.CurProDmg);
        UnityHost.Run(15); // 10 units a second toward the target
        Assert.InRange(bullet.transform.position.x, 1.5f, 3.5f);

        enemy.EnemyAnimEvent.EndAttack(); // the animation's end: the task succeeds, the tree restarts
        UnityHost.Run(30);
        Assert.Null(normalAtk.MyBtTask);
        Assert.True(normalAtk.IsInCD);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")); // in cool-down the tree does not attack again
        UnityHost.Run(300); // OriCDTime 5 s
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("EnemyNormalAtk"));
        NoErrors();
    }

    [Fact]
    public void DroneFollowsThePlayerAndStrikesTheEnemyItsRadarFinds()
    {
        var gm = Level();
        var player = MetalMindGameManager.PlayerSc = Target(Vector3.zero);
        var drone = Summon(gm, player, 6);
        var enemy = gm.GenerateEnermyByPrefab(EnemyPrefab<Enemy>(1002).gameObject, new Vector3(4, 0, 0));
        enemy.ActiveAndGetReady();
        UnityHost.Run(5);

        Assert.Equal(Automata.TotalStateOfAM.Idle, drone.AMTotalState);
        player.transform.position = new Vector3(-6, 0, 0);
        UnityHost.Run(60);
        Assert.InRange(drone.transform.position.x, -7.5f, -4.5f); // its anchor moved with the player

        drone.transform.position = new Vector3(0, 0, 0);
        RadarTouches(drone, enemy);
        Assert.Equal(enemy, drone.CurTargetEnermy);
        Assert.Equal(15, enemy.ShieldValue); // 6 less the 1002 row's shield void rate 0.2
        Assert.Equal(50, enemy.StructValue);
        NoErrors();
    }

    [Fact]
    public void KilledEnemyTellsItsRoomAndGoesBackToThePoolAfterItsDeathAnimation()
    {
        var gm = Level();
        var player = MetalMindGameManager.PlayerSc = Target(Vector3.zero);
        var room = new GameObject("Room");
        room.SetActive(false);
        var dr = player.RelativeDungRoom = room.AddComponent<DungeonRoom>();
        var drone = Summon(gm, player, 40);
        var pre = EnemyPrefab<Enemy>(1001);
        var enemy = gm.GenerateEnermyByPrefab(pre.gameObject, new Vector3(3, 0, 0));
        var other = gm.GenerateEnermyByPrefab(pre.gameObject, new Vector3(-3, 0, 0));
        foreach (var e in new[] { enemy, other }) { e.ActiveAndGetReady(); e.AssignEnemyRelatedRoom(dr); }
        UnityHost.Run(5);

        RadarTouches(drone, enemy);
        Assert.Equal(BasicAvatar.TotalStateOfAvatar.Dead, enemy.AvatarTotalState);
        Assert.Equal(new[] { other }, dr.CurRoomAliveEnemyList);
        Assert.Equal(1, dr.TotalKilledEnemyNum);
        Assert.False(dr.IsCleared);
        Assert.DoesNotContain(enemy, gm.ActivedEnemies);
        Assert.True(enemy.BaseSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Death"));

        enemy.EnemyAnimEvent.OnEnterDeath(); // the death animation's events
        enemy.EnemyAnimEvent.OnEndDeath();
        UnityHost.Run(10);
        Assert.False(gm.EnemyPool.IsSpawned(enemy.transform));
        Assert.False(enemy.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void BossTreeInStage01TimesTheStageUntilRobGorillaTurnsToStage02()
    {
        var gm = Level();
        var pre = EnemyPrefab<RobGorilla>(9001);
        pre.EnemyClass = Enemy.TotalClassOfEnermy.Boss;
        Tree(pre, new BtCdtCheckBossStage { TargetBossStage = BasicBoss.StageOfBoss.Stage01 });
        pre.MyBT.SetVariable("Stage01SwingTimes", new SharedInt());
        pre.MyBT.SetVariable("ThrowStoneCount", new SharedInt());
        var boss = (RobGorilla)gm.GenerateEnermyByPrefab(pre.gameObject, Vector3.zero);
        boss.ActiveAndGetReady();
        UnityHost.Run(5);
        Assert.Equal(BasicBoss.StageOfBoss.CutScene, boss.BossStage);

        boss.StartTheBoss();
        UnityHost.Run(5 * 60);
        Assert.Equal(BasicBoss.StageOfBoss.Stage01, boss.BossStage); // shorter than MinStage1Time
        UnityHost.Run(10 * 60 + 10);
        Assert.Equal(BasicBoss.StageOfBoss.Stage02, boss.BossStage); // longer than MaxStage1Time
        NoErrors();
    }
}
