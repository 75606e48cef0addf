using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The dungeon as the generator's inspector and the rooms' prefabs hold it: the first level's rooms, their enemies,
    // the roads between them.
    public static class Rooms
    {
        // The first level as the dungeon generator's inspector holds it: the origin room with its landing cabin, lab
        // machine and transport machine, cleared from the start; the normal room with two waves of scouts (row 1001),
        // its loot and its portal down to an under room (the level's own dog house, or ER102, which any level may hold);
        // the boss room with RobGorilla, the merchant's room and the end room; the roads.
        public static void FirstLevel(MMDungeonGenerator gen)
        {
            var level = Wire(Inactive<PropertyForPlacingRoom>("Level1"));
            level.NormalRoomPreNumInfo.Add(new PropertyForPlacingRoom.DunRoomNumInfo { RoomCount = 1 });
            level.BossRoomPreList.Add(BossRoom().gameObject);
            var end = Room<EndRoom>(DungeonRoom.ClassOfRoom.EndRoom);
            level.EndRoomPrefab = end.gameObject;
            end.RelNPC = NPC(Add<BasicNPC>(Child("NPC", end.transform)));
            level.LvSpecURPreList.Add(Doghouse().gameObject);
            // One level-specific and one general under room. The dog house and ER102 are each the
            // only prefab in their list.
            level.LvSpecURNum = 1;
            // ER102 goes in the generator's list, which is shared by every level. The dog house
            // goes in this level's own list.
            gen.GeneralURPreList.Add(ER102().gameObject);
            level.GeneralURNum = 1;
            (level.MainPath1Length, level.NormalRoomTargetNum) = (5, 5); // the shortest main path: four normal rooms, and one aside
            // Level1 is the only entry in LevelPropList.
            gen.LevelPropList.Add(level);
            Roads(gen);
            // A single group holding one prefab, so every normal room is this one.
            gen.NormalRoomPreGroupList.Add(new MMDungeonGenerator.RoomPreGroup { RoomPreList = { NormalRoom().gameObject } });
            gen.EnemyPrefabList.Add(Scout().gameObject);
            gen.EnemySpawnEffectPre = Wire(Inactive<EnemySpawnEffect>("SpawnEffect")).gameObject;
            gen.MerchantRoomPrefab = MerchantRoom().gameObject;
            var origin = Room<OriginDungRoom>(DungeonRoom.ClassOfRoom.Origin);
            gen.OriginRoomPrefab = origin.gameObject;
            origin.IfClearedAtBegin = true;
            origin.PlayerCabin = Part<OriRoomCabin>(origin, "Cabin");
            // The back links are set by hand: the cabin and the poor robot's event receiver each
            // point to the origin room.
            origin.PlayerCabin.MyOriRoom = origin;
            origin.PoorRobot.AddComponent<OriRoomPoorRobAnimEvent>().MyOriRoom = origin;
            origin.Mlm = LabUI.Machine(origin);
            // Same place as the merchant room's machine, (-4, -3).
            origin.MyTPM = Transporter(origin, "TPM", new Vector3(-4f, -3f, 0f));
        }

        // A child of the owner placed at its local position.
        public static Transform Place(Component owner, string name, Vector3 at)
        {
            // The position is local, so (2, -2) is 2 right of and 2 below the owner and moves with
            // it.
            var t = Child(name, owner.transform).transform;
            t.localPosition = at;
            return t;
        }

        // The normal room: two waves of a scout each, the player its target: the first in the far corner, the second
        // (which comes when the first is killed) by the centre, within a scout's range of each door; a currency box and
        // a gear box dropped once cleared; the portal to an under room, unused until the level links one.
        static NormalDungRoom NormalRoom()
        {
            return Room<NormalDungRoom>(DungeonRoom.ClassOfRoom.Normal, room =>
            {
                Wave(room, "Wave0", 1001, new Vector3(5f, 4f, 0f));
                // From (0, 0.5), the room's enter points are 3.5, 4.5 and about 4.83 away, all
                // within the scout's range of 5.
                Wave(room, "Wave1", 1001, new Vector3(0f, 0.5f, 0f));
                Loot(room, LootManager.ClassOfLoot.Currency, new Vector3(2f, -2f, 0f));
                Loot(room, LootManager.ClassOfLoot.Equipment, new Vector3(-2f, -2f, 0f));
                // URPortal_Up sets IfSetInUse only in BuildLinkWithRelativeRoom, so this portal
                // stays unused until it is linked.
                room.URPortal = Portal<URPortal_Up>(room);
            });
        }

        // A loot action of the room, of the kind, which drops its box at its place.
        public static RActSpawnLoot Loot(DungeonRoom room, LootManager.ClassOfLoot kind, Vector3 at)
        {
            // Named after the kind, such as CurrencyLoot. Two loots of the same kind in one room
            // share a name.
            var loot = Part<RActSpawnLoot>(room, kind + "Loot");
            loot.OriginLootClass = kind;
            loot.LootBoxDropPos = Place(loot, "DropPos", at);
            room.RoomLootActList.Add(loot);
            return loot;
        }

        // A wave of the room: an enemy of the enemy table's row `id` at each spawn point, the player their target.
        public static RoomActions.SpawnSpecificWaveEnemy Wave(DungeonRoom room, string name, int id, params Vector3[] at)
        {
            var wave = Part<RoomActions.SpawnSpecificWaveEnemy>(room, name);
            foreach (Vector3 point in at)
            {
                // Each point adds one enemy info, so a wave of n points holds n enemies of the
                // row.
                Place(wave, "SpawnPoint", point);
                wave.BaseWaveEnemyInfoList.Add(new RoomActions.SpawnSpecificWaveEnemy.SpawnEnemyInfo { IfFixedEnemyPrefab = true, EnemyID = id });
            }
            wave.IfAutoAssignPlayerTarget = true;
            room.SpawnSpecWaveEActList.Add(wave);
            return wave;
        }

        // A portal between a room and an under room, with its animator's event receiver and where the player arrives.
        static T Portal<T>(DungeonRoom room) where T : UnderRoomPortal
        {
            var portal = Add<T>(Child(typeof(T).Name, room.transform));
            portal.TransportEffectPre = Effect("PortalTransportEffect");
            Usable(portal, 6, "LinkedRoom"); // linked by the generator
            // (3, 3) in the room. The player arrives 2 below it, at (3, 1).
            portal.transform.localPosition = new Vector3(3f, 3f, 0f);
            portal.MainSpAnimator.gameObject.AddComponent<URPortalAnimEvent>();
            portal.ArriveTrans = Place(portal, "Arrive", new Vector3(0f, -2f, 0f));
            return portal;
        }

        // The first level's own under room: the dog house, whose door lets out a scout once the player comes down; once
        // it is killed, the room drops its gear box.
        static UR_Doghouse Doghouse()
        {
            return Room<UR_Doghouse>(DungeonRoom.ClassOfRoom.UnderRoom, room =>
            {
                room.URPortal = Portal<URPortal_Down>(room);
                room.Door = Part<BasicGizmos>(room, "Door");
                Wave(room, "Wave", 1001, new Vector3(-2f, 2f, 0f));
                Loot(room, LootManager.ClassOfLoot.Equipment, new Vector3(2f, -2f, 0f));
            });
        }

        // An under room that any level may hold: ER102, the rookie engineer's, with no fight (its portal opens once the
        // player is down). Let him, and he overloads his machine: its clips send the current along its pipe, blow it up
        // (gear, the room's first loot, or nothing) and have him talk again; for nothing he gives currency, the second
        // (an under room's currency is the fixed value its loot holds: 50 metal). He marks the map's icon himself.
        static UnderRoom ER102()
        {
            return Room<UnderRoom>(DungeonRoom.ClassOfRoom.UnderRoom, room =>
            {
                room.URPortal = Portal<URPortal_Down>(room);
                (room.IfClearedAtBegin, room.ChangeIconOnceComplete) = (true, false);
                Loot(room, LootManager.ClassOfLoot.Equipment, new Vector3(-2f, -2f, 0f));
                Loot(room, LootManager.ClassOfLoot.Currency, new Vector3(2f, -2f, 0f)).LootCurrencyList.Add(
                    new RActSpawnLoot.LootCurrencyInfo { CurrencyType = CurrencyMng.TypeOfCurrency.SyntheticMetal, CurrencyNum = 50 });
                var facility = Part<ER102Facility>(room, "Facility");
                facility.transform.localPosition = new Vector3(-3f, 2f, 0f);
                facility.GizAnimator.gameObject.AddComponent<ER102FacilityAnimEvent>().MyFacility = facility;
                // The engineer is a child of the room, but his equipment place and pipe are placed
                // on the facility. The facility and the NPC link to each other.
                var npc = facility.MyEngineer = NPC(Add<NPCRookieEngineer>(Child("RookieEngineer", room.transform)), "NPCRookieEngineer");
                npc.MyFacility = facility;
                // (0, -1) from the facility at (-3, 2) is (-3, 1) in the room. The pipe ends up at
                // (-2, 3).
                npc.EquipmentPos = Place(facility, "EquipmentPos", new Vector3(0f, -1f, 0f));
                npc.PipeTrans = Place(facility, "Pipe", new Vector3(1f, 1f, 0f));
                (npc.CurrentEffectPre, npc.SmokeEffectPre) = (Effect("CurrentEffect"), Effect("SmokeEffect"));
                room.RelativeNPCList.Add(npc);
            });
        }

        // The boss room, two and a half times as large as the others: RobGorilla (row 9001) comes on stage at its centre.
        // In its first stage it swings at the player, in its second it throws stones at him as many times as the stage
        // sets, then swings again.
        static BasicBossRoom BossRoom()
        {
            var boss = Enemy<RobGorilla, RobGorillaAnimEvent>(9001);
            (boss.EnemyClass, boss.IfHasMyHPBar) = (global::Enemy.TotalClassOfEnermy.Boss, false);
            // The cast holds because Enemy<RobGorilla, RobGorillaAnimEvent> put a
            // RobGorillaAnimEvent on the body sprite.
            var clips = (RobGorillaAnimEvent)boss.BaseSprite.GetComponent<EnemyAnimEvent>();
            // Order matters. Ability appends to MyAbilityList, so the swing is ability 0 and the
            // throw ability 1, as the graph's EnemyAbIndex values below expect.
            clips.DoubleSwingDashAb = DoubleSwing(boss);
            clips.ThrowStoneAb = ThrowStone(boss, clips);
            // the swoop, where its receiver spawns the swoop's dust (its blow and its branch are not built: no job reaches them)
            var swoop = Add<AbActEnemyLaunchPro>(Child("Swoop", boss.transform));
            swoop.AssignedLaunchPos = Place(boss, "SwoopPos", new Vector3(1.5f, 0f, 0f));
            // Added third, so it is ability 2, an index the graph below never uses.
            clips.SwoopAb = Ability<EnemyAbility.BasicEnemyAbility>(boss, swoop, "Swoop", 0f);
            clips.RotateDashParticle = Part<ParticleEffectGo>(boss, "RotateDashParticle");
            // its graph: each stage's branch, the stage's check (which times the stage) and its ability. The stand-in runs
            // them as one sequence, which a failed check ends: the second stage's branch follows the first's, and runs
            // once the stage has turned during the swing (the boss times its first stage only while its check holds),
            // once for each throw that the stage may set.
            boss.MyBT.RootTasks.AddRange(new Task[] { new BtCdtCheckBossStage { TargetBossStage = BasicBoss.StageOfBoss.Stage01 }, new ExeEnemyAbility { EnemyAbIndex = 0 } });
            // MaxThrowStoneCount is read now, one pair per throw. A count of 3 adds three pairs,
            // eight root tasks in all. Changing the count later leaves the graph as built.
            for (int i = 0; i < boss.MaxThrowStoneCount; i++)
                boss.MyBT.RootTasks.AddRange(new Task[] { new BtCdtCheckBossStage { TargetBossStage = BasicBoss.StageOfBoss.Stage02 }, new ExeEnemyAbility { EnemyAbIndex = 1 } });
            // the variables that the stages set
            boss.MyBT.SetVariable("Stage01SwingTimes", new SharedInt());
            boss.MyBT.SetVariable("ThrowStoneCount", new SharedInt());
            // At size 2.5 the exit triggers sit at ±12.5 vertically and ±15 horizontally, and the
            // enter points at 10 and 12.
            return Room<BasicBossRoom>(DungeonRoom.ClassOfRoom.BossRoom, room =>
            {
                room.BossPrefab = boss.gameObject;
                room.BossSpawnTrans = Place(room, "BossSpawn", Vector3.zero);
            }, 2.5f);
        }

        // The double swing (ability 0): its clip's events dash the boss at the player, strike with its fist, dash it again
        // turned toward him, strike again, and end it.
        static EnemyAbility.DoubleSwingDash DoubleSwing(RobGorilla boss)
        {
            var dashes = new AbAct_RoGorilla_Dash[2];
            // Both dashes share their values: 12 for 0.25 s, then 4.
            for (int i = 0; i < 2; i++)
            {
                var dash = dashes[i] = Add<AbAct_RoGorilla_Dash>(Child("SwingDash0" + (i + 1), boss.transform));
                (dash.DashV1, dash.DashTime1, dash.DashV2) = (12f, 0.25f, 4f);
                dash.RelatSmokeEffect = Child("Smoke", dash.transform);
            }
            dashes[1].DashVecType = AbActDashOnce.VecTypeOfDash.ByOutside; // turned by the ability
            // The ability is built on the first dash, so its action list runs dash, dash, blow,
            // blow.
            var swing = Ability<EnemyAbility.DoubleSwingDash>(boss, dashes[0], "DoubleSwing", 0f);
            (swing.DashAct01, swing.DashAct02, swing.IfForceFaceToTarget) = (dashes[0], dashes[1], true);
            swing.EnemyAbActionList.Add(dashes[1]);
            // One fist point, 1.5 ahead and 0.5 up, shared by both blows.
            var fist = Place(boss, "Fist", new Vector3(1.5f, 0.5f, 0f));
            foreach (var kind in new[] { RobGorillaMeleePro.TypeOfGorillaMelee.Swing01, RobGorillaMeleePro.TypeOfGorillaMelee.Swing02 })
            {
                var blow = Add<AbActEnemyLaunchPro>(Child(kind.ToString(), boss.transform));
                (blow.TheProPre, blow.AssignedLaunchPos, blow.IfProFollowLaunchPos) = (Melee(kind, 10).gameObject, fist, true);
                swing.EnemyAbActionList.Add(blow);
            }
            return swing;
        }

        // A blow of the gorilla, of its kind: a hit area with no sprite, which follows the fist until the clip ends the blow.
        // It knocks what it hits back along its way (6 a second, for 0.3 s), which can't move meanwhile (the first level
        // of hit-back).
        static RobGorillaMeleePro Melee(RobGorillaMeleePro.TypeOfGorillaMelee kind, int dmg)
        {
            var pro = Inactive<RobGorillaMeleePro>("Gorilla" + kind);
            Wire(pro, 0, "MySprite");
            // A default sphere collider on the projectile's own object serves as the hit area.
            pro.ProjCollList.Add(pro.gameObject.AddComponent<SphereCollider>());
            pro.TriggerByHitTargetLayerList.Add(pro.gameObject.AddComponent<Projectile.ProActHurtHittedAva>());
            (pro.GorillaMeleeType, pro.ProjectileType, pro.LifeTimeType) = (kind, Projectile.BasicProjectile.TypeOfProjectile.MeleeRange, Projectile.BasicProjectile.TypeOfLifeTime.ByMechanical);
            (pro.ExtraOriDmg, pro.DisappearAnim) = (dmg, false);
            (pro.HitBehavLimLevel, pro.ExtraOriHitForceV, pro.ExtraOriHitTime) = (Projectile.BasicProjectile.LevelOfHitBehavLim.Lv1, 6f, 0.3f);
            return pro;
        }

        // The stone throw (ability 1): its clip's first event keeps the boss aimed at the player (the receiver's first
        // action), the throw hurls a stone at him and stops the aim, its end counts the throw.
        static EnemyAbility.BasicEnemyAbility ThrowStone(RobGorilla boss, RobGorillaAnimEvent clips)
        {
            var aim = Add<AbActAvaKeepAimTarget>(Child("ThrowStone", boss.transform));
            var hurl = Add<AbActEnemyLaunchPro>(Child("Hurl", boss.transform));
            (hurl.TheProPre, hurl.AssignedLaunchPos) = (Mech.Bullet(8).gameObject, Place(boss, "Hand", new Vector3(0.5f, 1.5f, 0f)));
            var ab = Ability<EnemyAbility.BasicEnemyAbility>(boss, aim, "ThrowStone", 0f);
            ab.EnemyAbActionList.Add(hurl);
            // DoubleSwing adds nothing to this list, so the aim is its first entry, as the clip's
            // first event expects.
            clips.AbActListRelatedWithAnimEvent.Add(aim);
            return ab;
        }

        // The merchant's room, with no fight: the merchant sells two pieces of gear, and says the lines of his dialogue's
        // nodes; its transport machine; its turret; two breakable crates, one of which only enemies can break.
        static MerchantRoom MerchantRoom()
        {
            return Room<MerchantRoom>(DungeonRoom.ClassOfRoom.MerchantRoom, room =>
            {
                room.IfClearedAtBegin = true;
                var merchant = room.MyMerchantNPC = NPC(Add<MerchantNPC>(Child("Merchant", room.transform)), "MerchantNPC");
                merchant.EquipmentLootNum = 2;
                // Each article gets a list holding only its one node.
                foreach (var (article, node) in Dialogues.MerchantArticles)
                    merchant.MerChantNPCArticle.Add(new MerchantNPC.St_Arti_MerchantNPC { ArticleType = article, NodeIndexList = new List<int> { node } });
                room.MyTPM = Transporter(room, "TPM", new Vector3(-4f, -3f, 0f));
                Turret(room, new Vector3(-4f, 3f, 0f));
                // One group is used for both the sorted and the animated gizmos, and both crates
                // go in it.
                var crates = Place(room, "Gizmos", Vector3.zero);
                room.OriSortObjParentGroup.Add(crates);
                room.OriAnimedGizParentGroup.Add(crates);
                Crate(crates, "Crate", new Vector3(3f, -2f, 0f), BreakAbleGizmos.TypeOfDmgSourceLim.Unlim);
                // One unit right of the first crate. Both sit 2 below the centre.
                Crate(crates, "EnemyCrate", new Vector3(4f, -2f, 0f), BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy);
            });
        }

        // A turret of the room, in its trap group, which works while the player is in the room: after each break
        // (1 s), it plays its fire state and shoots a bullet (15), for its keep time (half a second).
        static void Turret(DungeonRoom room, Vector3 at)
        {
            // Each Trap call makes its own Traps group, so two turrets in one room give two
            // groups.
            var ab = Trap(room, "Turret", at, "Shoot", Mech.Bullet(15)).ab;
            (ab.AbExeType, ab.KeepTime_AutoLoopHasKeepT, ab.TrapTargetAnimBName) = (TrapAbility.BasicTrapAbility.TypeOfAbExecution.AutoLoop_HasKeepTime, 0.5f, "Fire");
        }

        // A trap of the room at its place, in its trap group, with its animator and sprite, and its ability (named),
        // whose core action launches the bullet from the trap, in the enemies' camp; how the ability works is the trap's.
        public static (BasicTrap trap, TrapAbility.BasicTrapAbility ab, AbActTrapLaunchProjectile launch) Trap(DungeonRoom room, string name, Vector3 at, string ability, Projectile.BasicProjectile bullet)
        {
            var group = Place(room, "Traps", Vector3.zero);
            room.TrapParentGroup.Add(group);
            var trap = Add<BasicTrap>(Place(group, name, at).gameObject);
            trap.MyAnimator = trap.gameObject.AddComponent<Animator>();
            trap.BaseSprite = trap.gameObject.AddComponent<SpriteRenderer>();
            var ab = Add<TrapAbility.BasicTrapAbility>(Child(ability, trap.transform));
            var launch = Add<AbActTrapLaunchProjectile>(ab.gameObject);
            (launch.ProPre, launch.LaunchPos, launch.ProCamp) = (bullet.gameObject, trap.transform, Projectile.BasicProjectile.CampOfProjectile.EnermyPro);
            // The launch is both the core action and the only trap action.
            ab.TrapActions.Add(ab.CoreAction = launch);
            trap.TrapAbilitiesList.Add(ab);
            return (trap, ab, launch);
        }

        // A breakable crate in the room's gizmos group (sorted and animated with the room), on the layer of breakable
        // things: 20 HP, its broken stages and its break-down played by its animator, whose clips send their events to
        // its receiver; `takes` says whose shots break it.
        static void Crate(Transform group, string name, Vector3 at, BreakAbleGizmos.TypeOfDmgSourceLim takes)
        {
            var crate = Add<BreakAbleGizmos>(Place(group, name, at).gameObject);
            crate.gameObject.layer = 20;
            crate.gameObject.AddComponent<BoxCollider>();
            (crate.GizmosTotalType, crate.DmgSourceLim, crate.DamageTakingType, crate.MaxHP) = (BasicGizmos.TotalTypeOfGiz.BreakableVirtual, takes, BreakAbleGizmos.TypeOfDamageTaking.ActualValue, 20);
            // Both flags are set true in one chained assignment.
            crate.IfHasAnim = crate.IfHasBrokenProgress = true;
            crate.BaseSprite = Add<SpriteRenderer>(Child("Sprite", crate.transform));
            crate.GizAnimator = crate.BaseSprite.gameObject.AddComponent<Animator>();
            crate.BaseSprite.gameObject.AddComponent<GizmosAnimEvent>();
            crate.BasePoint = Child("BasePoint", crate.transform).transform;
        }

        // The scout (row 1001): it follows its target a while, then shoots it once in range. Its graph: the follow
        // ability, the distance check (its attack range), the attack's cool-down check and the attack.
        static global::Enemy Scout()
        {
            var scout = Enemy<global::Enemy>(1001);
            var follow = Add<AbActEnemyKeepFollowTarget>(Child("Follow", scout.transform));
            (follow.KeepFollowTime, follow.MaxDisBeforeFail) = (2f, 20f);
            var chase = Ability<EnemyAbility.EnemyAb_ActThenKeepFollow>(scout, follow, "Chase", 0f);
            chase.KeepFollowAct = follow;
            scout.BaseSprite.GetComponent<EnemyAnimEvent>().AbActListRelatedWithAnimEvent.Add(follow);
            // The follow is ability 0 and its task comes first. Attack then appends ability 1
            // together with its checks.
            scout.MyBT.RootTasks.Add(new ExeEnemyAbility { EnemyAbIndex = 0 });
            // 5 damage, a 3 s cool-down, range 5, and the muzzle at (0.5, 0.5).
            Attack(scout, 5, 3f, 5f, new Vector3(0.5f, 0.5f, 0f));
            return scout;
        }

        // The enemy's attack, its next ability: its launch of a bullet (its damage given) from the muzzle at its place,
        // facing the target, with its cool-down; its graph's tail: the distance check (the attack's range), the attack's
        // cool-down check and the attack.
        public static EnemyAbility.EnemyNormalAtk Attack(global::Enemy e, int dmg, float cd, float range, Vector3 muzzle)
        {
            var launch = Add<AbActEnemyLaunchPro>(Child("Launch", e.transform));
            launch.TheProPre = Mech.Bullet(dmg).gameObject;
            launch.AssignedLaunchPos = Place(e, "Muzzle", muzzle);
            var atk = Ability<EnemyAbility.EnemyNormalAtk>(e, launch, "NormalAtk", cd);
            (atk.LaunchProAct, atk.IfForceFaceToTarget) = (launch, true);
            e.BaseSprite.GetComponent<EnemyAnimEvent>().NormalAtkAb = atk;
            // The index is read after Ability appended the attack, so it is the attack's own: 1
            // for the scout, whose follow is 0.
            int index = e.MyAbilityList.Count - 1;
            e.MyBT.RootTasks.AddRange(new Task[] {
                new BtCdtCheckTargetDis { SearchedObjList = new SharedGameObjectList { Name = "SearchedObjList" }, AssignedDistance = range },
                new BtCdtCheckEnemyAbCD { EnemyAbIndex = index }, new ExeEnemyAbility { EnemyAbIndex = index } });
            return atk;
        }

        // An ability of the enemy beside its action, playing the body state named, with its cool-down.
        static T Ability<T>(global::Enemy e, BasicAbAction act, string state, float cd) where T : EnemyAbility.BasicEnemyAbility
        {
            // The ability goes on the action's own GameObject, and that action is first in its
            // list.
            var ab = Add<T>(act.gameObject);
            ab.TargetBodyAnimStateName = state;
            ab.EnemyAbActionList.Add(act);
            ab.OriCDTime = cd;
            e.MyAbilityList.Add(ab);
            return ab;
        }

        // An enemy of the enemy table's row `id`, with the parts its avatar finds by name, on the enemy layer; its radar
        // looks for the player; its tree holds the radar's variables; its body's clips send their events to a receiver
        // of the given kind.
        public static T Enemy<T>(int id) where T : global::Enemy => Enemy<T, EnemyAnimEvent>(id);
        public static T Enemy<T, TClips>(int id) where T : global::Enemy where TClips : EnemyAnimEvent
        {
            var e = Inactive<T>("Rob" + id);
            e.gameObject.layer = 12;
            e.gameObject.AddComponent<Rigidbody>();
            e.EnermyID = id;
            // The groups are made only so they exist by name. Their references aren't kept.
            foreach (string n in new[] { "BuffGroup", "AbilityInstGroup" }) Part<Transform>(e, n);
            e.BodyPart = Part<Transform>(e, "BodyPart").gameObject;
            e.BaseSprite = Part<SpriteRenderer>(e.BodyPart.transform, "BodySprite");
            e.BaseSprite.gameObject.AddComponent<Animator>();
            e.BaseSprite.gameObject.AddComponent<SpriteCustomRender>();
            Add<TClips>(e.BaseSprite.gameObject);
            e.BasePoint = Part<AvaSelfCollDetecter>(e, "BasePoint").transform;
            e.LogicCollider = Part<AvaSelfCollDetecter>(e, "LogicCollider").gameObject;
            e.LogicCollider.layer = 12;
            e.LogicCollider.AddComponent<SphereCollider>();
            e.HPBarPos = Place(e, "HPBarPos", new Vector3(0f, 1.5f, 0f));
            // 1 << 10 (1024) is the mask of layer 10 alone.
            e.MyRadar = Radar(Part<RadarDetecter>(e, "Radar"), 1 << 10);
            e.MyAgent = e.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            e.MyBT = Wire(e.gameObject.AddComponent<BehaviorTree>());
            // The radar's variables start as empty lists, not null.
            e.MyBT.SetVariable("SearchedObjList", new SharedGameObjectList { Value = new List<GameObject>() });
            e.MyBT.SetVariable("SearchedObjDisList", new SharedFloatList { Value = new List<float>() });
            return Wire(e, 0);
        }

        // A transport machine, with its animators' event receiver, at its place.
        public static TransportMachine Transporter(Component owner, string name, Vector3 at = default)
        {
            var tpm = Part<TransportMachine>(owner, name);
            tpm.transform.localPosition = at;
            tpm.PillarPart.AddComponent<BasicObj>();
            tpm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
            tpm.BottomAnim.gameObject.AddComponent<TPMachineAnimEvent>();
            return tpm;
        }

        // A room as the level's prefab holds it: four original and four new door areas (each with its exit trigger and
        // the place where the player comes in, at its side: up, down, left, right; 12 by 10 units times the size).
        public static T Room<T>(DungeonRoom.ClassOfRoom roomClass, System.Action<T> parts = null, float size = 1f, int depth = 2) where T : DungeonRoom
        {
            var room = Inactive<T>(typeof(T).Name);
            room.RoomClass = roomClass;
            room.DoorOriAreaParent = Part<Transform>(room, "OriArea");
            room.DoorNewAreaParent = Part<Transform>(room, "NewArea");
            // Up, down, left, right. The order must match DirOfNewArea's values 0 to 3, since area
            // i gets (DirOfNewArea)i. At size 1 the exits sit at ±5 and ±6, and the enter points
            // at (0, ±4) and (±4.8, 0).
            var sides = new[] { new Vector3(0f, 5f, 0f), new Vector3(0f, -5f, 0f), new Vector3(-6f, 0f, 0f), new Vector3(6f, 0f, 0f) };
            for (int i = 0; i < 4; i++)
            {
                Part<ChangableRoomArea>(room.DoorOriAreaParent, "Ori" + i);
                var area = Part<RoomNewArea>(room.DoorNewAreaParent, "New" + i);
                area.NewAreaDir = (RoomNewArea.DirOfNewArea)i;
                area.PosForEnterRoom = Place(area, "EnterPos", sides[i] * 0.8f * size);
                area.ExitTriggerArea = Part<RoomExitTriggerArea>(area, "Exit" + i);
                area.ExitTriggerArea.transform.localPosition = sides[i] * size;
            }
            // Parts run after the door areas exist and before Wire is called with the depth.
            parts?.Invoke(room);
            return Wire(room, depth);
        }

        static GameObject RoadUnit(Vector3 toward)
        {
            var unit = Wire(Inactive<RoadUnit>("RoadUnit"));
            // The anchor sits 4 units along the direction, such as (4, 0, 0) for the horizontal
            // unit.
            unit.AnchorPos.localPosition = toward * 4f;
            return unit.gameObject;
        }

        /// <summary>
        /// Horizontal road units anchor along +x and vertical ones along +y.
        /// </summary>
        public static void Roads(MMDungeonGenerator gen)
        {
            (gen.HorRoadGroupPre, gen.VerRoadGroupPre) = (Wire(Inactive<RoadGroup>("HorRoad")).gameObject, Wire(Inactive<RoadGroup>("VerRoad")).gameObject);
            (gen.HorRoadUnitPre, gen.VerRoadUnitPre) = (RoadUnit(Vector3.right), RoadUnit(Vector3.up));
        }
    }
}
