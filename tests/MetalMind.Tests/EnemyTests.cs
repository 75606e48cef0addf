using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// Jobs of the enemies, their behaviour trees, the bosses and the player's drones, and the battle HUD over them, from the
// game's start; the test plays the host's part (triggers, keys, clip events).
public class EnemyTests
{
    [Fact]
    public void TheScoutsTreeChasesThePlayerThenShootsHimOnceInRange()
    {
        var scout = ShootingScout(); // by the room's centre, within its range of the player
        var anim = scout.BaseSprite.GetComponent<Animator>();
        var player = MetalMindGameManager.PlayerSc;
        Wait(0.2f); // its tree starts
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Chase"));
        scout.EnemyAnimEvent.ExeAbActByIndex(0); // the chase clip's event starts the follow
        // One frame, so that the follow set off by the clip event reaches the agent.
        UnityHost.Step();
        // The agent moves nothing by itself here, so its destination is still the player's
        // position as it was set.
        Assert.Equal(player.transform.position, scout.MyAgent.destination);
        Assert.False(scout.MyAgent.isStopped);

        Wait(2.2f); // the follow ends (2 s): the tree checks the range (the player stands within it) and the attack's cool-down, and attacks
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("NormalAtk"));
        scout.EnemyAnimEvent.ExecuteAttack(); // the attack clip's shot
        // Single also checks that the one shot made exactly one bullet.
        var bullet = MetalMindGameManager.GMInstance.EnermyProjectilePool.GetComponentsInChildren<Projectile.BasicProjectile>().Single();
        Assert.Equal(Projectile.BasicProjectile.CampOfProjectile.EnermyPro, bullet.ProjectileCamp);
        int health = player.StructValue + player.ShieldValue;
        HitsTheMech(bullet);
        Assert.Equal(health - 4, player.StructValue + player.ShieldValue); // 5 less the origin armour's shield void rate 0.2
        scout.EnemyAnimEvent.EndAttack(); // the clip's end: the attack cools down
        Wait(0.5f);
        // Once the attack has cooled down, the tree leaves the attack state.
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("NormalAtk"));
        NoErrors();
    }

    [Fact]
    public void AShotEnemyShowsTheDamageAndItsHPBarFollowsItsHP()
    {
        var (_, scout) = Scout();
        var bar = scout.MyHPBar;
        Assert.Equal(1f, bar.StructBar.fillAmount);
        // The shots go on until the structure drops, which means past any shield.
        Shoot(scout.LogicCollider.transform, () => scout.StructValue < scout.MaxStructValue);
        var text = Object.FindObjectOfType<BattleInfoText>();
        // The floating number is the structure lost so far.
        Assert.Equal((scout.MaxStructValue - scout.StructValue).ToString(), text.MyText.text);
        // Compared to three decimal places.
        Assert.Equal((float)scout.StructValue / scout.MaxStructValue, bar.StructBar.fillAmount, 3);
        Wait(2f);
        Assert.False(MetalMindGameManager.GMInstance.UIPool.IsSpawned(text.transform)); // the number floats up and goes
        NoErrors();
    }

    [Fact]
    public void AKilledEnemyTellsItsRoomAndGoesBackToThePoolAfterItsDeathClip()
    {
        var (room, scout) = Scout();
        Kill(scout);
        // The kill is counted by the room, and the scout leaves the alive list and the active
        // enemies.
        Assert.Empty(room.CurRoomAliveEnemyList);
        Assert.Equal(1, room.TotalKilledEnemyNum);
        Assert.DoesNotContain(scout, MetalMindGameManager.GMInstance.ActivedEnemies);
        Assert.True(scout.BaseSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Death"));
        scout.EnemyAnimEvent.OnEnterDeath(); // the death clip's events
        scout.EnemyAnimEvent.OnEndDeath();
        Wait(0.2f);
        // The enemy goes back to the pool only after both death clip events.
        Assert.False(MetalMindGameManager.GMInstance.EnemyPool.IsSpawned(scout.transform));
        NoErrors();
    }

    [Fact]
    public void TheBossComesOnStageMarkedWhileOutOfViewThenItsBarsFollowItsHPItsStagesTurnAndItsDefeatClearsItsRoom()
    {
        var (room, boss) = BossRoom();
        var player = MetalMindGameManager.PlayerSc;
        var mark = boss.MyPosTip; // out of view from the door
        Assert.Equal(BattleInfoShowMng.BIMInstance.EnemyPosTipParent, mark.transform.parent);
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState);
        // 1.25 s + 1.25 s + 0.8 s = 3.3 s, so by 3.5 s the boss is on stage.
        Wait(3.5f); // the camera moves to the boss (1.25 s after the player comes in, for 1.25 s), which comes on stage 0.8 s later
        Assert.Null(boss.MyPosTip);
        Assert.False(MetalMindGameManager.GMInstance.UIPool.IsSpawned(mark.transform));
        Assert.True(boss.BaseSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OnStage"));
        var bar = BattleInfoShowMng.BIMInstance.TheBossIndieHPBar;
        // The bar stays hidden until the on-stage clip ends.
        Assert.False(bar.gameObject.activeSelf);
        boss.EnemyAnimEvent.FinishBossOnStage(); // the on-stage clip's end
        Assert.True(bar.gameObject.activeSelf);
        Wait(2f);
        Assert.Equal((Player.PlayerTotalActPermit.Free, BasicBoss.StageOfBoss.Stage01), (player.PlayerTotalActPermitState, boss.BossStage));

        // The shield is stripped to zero first, and only then is the structure shot.
        Shoot(boss.LogicCollider.transform, () => boss.ShieldValue == 0);
        Shoot(boss.LogicCollider.transform, () => boss.StructValue < boss.MaxStructValue);
        // With the shield gone, its bar is empty and the structure bar shows what is left.
        Assert.Equal((0f, (float)boss.StructValue / boss.MaxStructValue), (bar.ShieldBar.fillAmount, bar.StructBar.fillAmount));
        Wait(15f); // longer than its first stage's longest time
        Assert.Equal(BasicBoss.StageOfBoss.Stage02, boss.BossStage);
        Kill(boss);
        Assert.False(bar.gameObject.activeSelf);
        Assert.True(room.IsCleared && room.HasDefeatedBoss);
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState); // the camera looks at the fallen boss
        boss.EnemyAnimEvent.OnEndDeath(); // the death clip's end
        // After the death clip ends, the camera hands the controls back within 1.2 s.
        Wait(1.2f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        NoErrors();
    }

    // The one projectile of the enemies in flight: the enemy's blow or shot hits the player (the host's trigger), who
    // loses the damage less his shield's void rate 0.2.
    static T HitsThePlayer<T>(int dmg) where T : Projectile.BasicProjectile
    {
        var pro = MetalMindGameManager.GMInstance.EnermyProjectilePool.GetComponentsInChildren<T>().Single();
        var player = MetalMindGameManager.PlayerSc;
        int health = player.StructValue + player.ShieldValue;
        HitsTheMech(pro);
        Assert.Equal(health - dmg * 4 / 5, player.StructValue + player.ShieldValue);
        return pro;
    }

    [Fact]
    public void TheBossSwingsAtThePlayerInItsFirstStageThenThrowsStonesAtHimInItsSecondThenSwingsAgain()
    {
        var (boss, clips) = BossSwings(); // its swing: a dash at the player, a blow of the fist, its end
        var body = boss.BaseSprite.GetComponent<Animator>();
        Assert.True(body.GetCurrentAnimatorStateInfo(0).IsName("DoubleSwing"));
        Assert.Equal(RobGorillaMeleePro.TypeOfGorillaMelee.Swing01, HitsThePlayer<RobGorillaMeleePro>(10).GorillaMeleeType);
        clips.EndFirstSwingAtk();
        clips.SecondSwingDash(); // the second dash, turned toward the player, and blow
        // The second dash takes time before its blow.
        Wait(0.3f);
        clips.SecondSwingAtk();
        Assert.Equal(RobGorillaMeleePro.TypeOfGorillaMelee.Swing02, HitsThePlayer<RobGorillaMeleePro>(10).GorillaMeleeType);
        clips.EndSecondSwingAtk();
        // Each blow's projectile goes with the end of its swing.
        Assert.Empty(MetalMindGameManager.GMInstance.EnermyProjectilePool.GetComponentsInChildren<RobGorillaMeleePro>());
        clips.EndDoubleSwing();
        Wait(15f); // it swings again, longer than its first stage's longest time
        Assert.Equal(BasicBoss.StageOfBoss.Stage02, boss.BossStage);
        // The swing that began in the first stage is ended before the throws.
        clips.EndDoubleSwing();
        int throws = 0;
        // The cap of 3 keeps the loop finite. A ThrowStoneCount above 3 ends it on the cap and
        // fails the checks below.
        for (Wait(0.2f); boss.BossStage == BasicBoss.StageOfBoss.Stage02 && throws < 3; Wait(0.5f), throws++)
        {
            Assert.True(body.GetCurrentAnimatorStateInfo(0).IsName("ThrowStone"));
            clips.ExeAbActByIndex(0); // the throw clip's events: the boss aims, throws a stone at the player, ends
            clips.ThrowStone();
            clips.FailureAbActByIndex(0);
            // 8 damage of a stone, 6 after the void rate.
            HitsThePlayer<Projectile.BasicProjectile>(8);
            clips.EndThrowStone();
        }
        Assert.Equal(((BehaviorDesigner.Runtime.SharedInt)boss.MyBT.GetVariable("ThrowStoneCount")).Value, throws); // the throws its second stage set
        Assert.Equal(BasicBoss.StageOfBoss.Stage01, boss.BossStage);
        Assert.True(body.GetCurrentAnimatorStateInfo(0).IsName("DoubleSwing"));
        NoErrors();
    }

    [Fact]
    public void TheDronesEngineFittedInTheLabSummonsByItsSkillADroneThatFollowsThePlayerAndStrikesTheEnemyItsRadarFinds()
    {
        Dungeon(4); // the first room's gear box holds the drones' engine
        OriginDungRoom origin = MMDungeonGenerator.MMDGIns.OriginDungRoom;
        var room = WalkTo(FirstRoom());
        Clear(room);
        // Take gives the ID of what was taken; the same ID must turn up in the engine slot once
        // fitted.
        Assert.Equal(33202, Take(Object.FindObjectsOfType<EquipmentLootBox>().Single())); // taken to the lab's store

        WalkTo(origin); // back to the lab's machine, where the keypad fits it in the engine's slot
        OpenLab(origin.Mlm);
        Fit("EngineSlot");
        Player player = MetalMindGameManager.PlayerSc;
        Assert.Equal(33202, player.EngineMode.EquipmentID);
        Press(KeyCode.Escape);
        Wait(0.5f);

        Press(KeyCode.Space); // its skill: the end of its body clip summons the drone
        Assert.True(player.EngineMode.EquipmentAnim.GetCurrentAnimatorStateInfo(0).IsName("Summon"));
        // The clip's end is called by hand, as the host would on the clip event.
        player.EngineMode.MySprite.GetComponent<BodyEquipAnimEvent>().OnEndSkillAnim();
        // The skill makes exactly one automaton, and it is a FloatingKatana.
        var drone = Assert.IsType<FloatingKatana>(Assert.Single(player.MyAutomataList));
        Wait(1f);
        Assert.Equal(Automata.TotalStateOfAM.Idle, drone.AMTotalState);
        // It stays within 3 of the player.
        Assert.InRange(Vector3.Distance(drone.transform.position, player.transform.position), 0f, 3f); // by its anchor

        WalkTo(room); // on through the cleared room into the next, whose first wave lets out a scout
        // First throws if the cleared room leads to no uncleared normal room.
        var next = WalkTo((NormalDungRoom)room.ActivedNewAreaList.Select(a => a.LinkedRoom).First(r => r is NormalDungRoom && !r.IsCleared));
        Enemy scout = Spawn(next.SpawnSpecWaveEActList[0]).First();
        Assert.InRange(Vector3.Distance(drone.transform.position, player.transform.position), 0f, 3f); // it came along
        Wait(0.5f); // its radar searches: its collider, which reaches the scout, touches it (the host's part)
        Assert.True(drone.Radar.SearchCollider.enabled);
        // The trigger sent below is one the host could give: the scout lies within the search
        // radius.
        Assert.InRange(Vector3.Distance(drone.Radar.transform.position, scout.transform.position), 0f, drone.Radar.SearchRadius);
        // DontRequireReceiver keeps objects without an OnTriggerEnter from logging an error.
        drone.Radar.gameObject.BroadcastMessage("OnTriggerEnter", scout.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        // A few more runs, so the drone takes the target and strikes.
        UnityHost.Run(3);
        Assert.Equal(scout, drone.CurTargetEnermy);
        Assert.Equal(scout.MaxStructValue - 6, scout.StructValue); // the strike's 6
        NoErrors();
    }
}
