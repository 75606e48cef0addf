using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// Jobs of the player's mech (moving, the guns, heat and overheat, switching guns, venting, the engine's dash, the
// armour's shield, skill and passive, the hit-back), run from the start in the first level with the gear the game
// installs: in the origin room, or where the enemies hit it (the first room's scout, the boss); the test plays the
// host's part (keys, triggers, clip events).
public class MechTests
{
    static Player Mech => MetalMindGameManager.PlayerSc;
    static MetalMindGameManager Game => MetalMindGameManager.GMInstance;
    static WeaponStateBoxManager Boxes => UIManager.UIMInstance.WeaponStateBoxMng;

    [Fact]
    public void MoveKeysWalkTheMechByTheKeysStillDownAndItStopsWhenTheyAreReleased()
    {
        Dungeon();
        var body = Mech.GetComponent<Rigidbody>();
        MetalMindStart.Keyboard.Set(KeyCode.A, true);
        Wait(0.1f);
        Assert.Equal(Player.StateOfPlayerMove.Walk, Mech.PlayerMoveState);
        Assert.True(Mech.EngineMode.CurMoveSpeed > 0f);
        Assert.Equal(Vector3.left * Mech.EngineMode.CurMoveSpeed, body.velocity);
        Assert.Equal(BasicEngine.TowardOfEngine.Left, Mech.EngineMode.EngineToward);
        // Opposite keys held together cancel out, and velocity is zero.
        MetalMindStart.Keyboard.Set(KeyCode.D, true); // A and D held: no way to go
        Wait(0.1f);
        Assert.Equal(Vector3.zero, body.velocity);
        MetalMindStart.Keyboard.Set(KeyCode.A, false); // D still held: right
        Wait(0.1f);
        Assert.Equal(Vector3.right * Mech.EngineMode.CurMoveSpeed, body.velocity);
        MetalMindStart.Keyboard.Set(KeyCode.D, false);
        Wait(0.1f);
        Assert.Equal(Player.StateOfPlayerMove.Idle, Mech.PlayerMoveState);
        Assert.Equal(Vector3.zero, body.velocity);
        NoErrors();
    }

    [Fact]
    public void Mouse0FiresAPooledBulletOfTheGunsDamageAndHeatsTheGunWhichCoolsDownAfter()
    {
        Dungeon();
        var gun = Mech.CurrentWeapon;
        // The index is 1 or 2: gun 2 is in hand at the start.
        Assert.Equal((10103, 2), (gun.EquipmentID, Mech.CurrentWeaponIndex)); // the second rookie gun in hand
        var shot = Shot();
        Assert.True(Game.PlayerProjectilePool.IsSpawned(shot.transform));
        Assert.Equal((8, Projectile.BasicProjectile.CampOfProjectile.PlayerPro), (shot.CurProDmg, shot.ProjectileCamp));
        Assert.Equal(5f, gun.CurHeatValue); // the rookie bullet's heat
        // 5 of 100 full heat is a fill of 0.05.
        Assert.Equal(0.05f, Boxes.WB02.HeatBarImage.fillAmount, 3); // the second gun's box shows it
        Assert.Equal(0.622f, BattleInfoShowMng.BIMInstance.WeaponHUD.HeatHUD.fillAmount, 3); // so does the HUD by the mech, past its base 0.6
        Assert.Equal(BasicWeaponFireAb.WorkStateOfFire.NotWorking, gun.MyFireAb.FireWorkState);
        HitsTheMech(shot); // passing through its own mech: no harm
        Assert.Equal((40, 100), (Mech.ShieldValue, Mech.StructValue));
        Wait(0.5f); // out of the fire state the gun cools down
        // Below the shot's 5 heat shows the gun has cooled some. It is never below zero.
        Assert.InRange(gun.CurHeatValue, 0f, 4.9f);
        Assert.Equal(gun.CurHeatRate, Boxes.WB02.HeatBarImage.fillAmount, 3);
        NoErrors();
    }

    [Fact]
    public void FullHeatOverheatsTheGunWhichSlowsItsTurnAndHurtsTheMechUntilItRecovers()
    {
        Dungeon();
        var gun = Mech.CurrentWeapon;
        float turn = Mech.CurWRotateSpeed;
        // 5 heat a shot against a full heat of 100 needs 20 shots. The cap of 30 ends the loop
        // even if overheat never comes.
        for (int i = 0; i < 30 && gun.HeatState == Weapon.BasicWeapon.StateOfHeat.Normal; i++) Shot();
        Assert.Equal(Weapon.BasicWeapon.StateOfHeat.OverHeat, gun.HeatState);
        Assert.Equal(turn * 0.65f, Mech.CurWRotateSpeed, 3);
        Assert.Equal(1f, Boxes.WB02.HeatBarImage.fillAmount);
        // 1% of 40 + 100 is 1.4, rounded up to 2, and it comes off the shield first: 40 → 38. The
        // 0.55 s wait covers one half-second tick.
        Wait(0.55f); // each half second: 1% of shield and structure (40 + 100), rounded up
        Assert.Equal((38, 100), (Mech.ShieldValue, Mech.StructValue));
        Wait(4f); // past the overheat time and the recovery
        Assert.Equal((Weapon.BasicWeapon.StateOfHeat.Normal, 0f), (gun.HeatState, gun.CurHeatValue));
        Assert.Equal(turn, Mech.CurWRotateSpeed, 3);
        Assert.Equal(0f, Boxes.WB02.HeatBarImage.fillAmount);
        int shield = Mech.ShieldValue;
        Wait(1f);
        Assert.True(Mech.ShieldValue >= shield); // no more hurt
        NoErrors();
    }

    [Fact]
    public void RSwitchesGunsThroughTheirTransformClipsAndIsRefusedMeanwhile()
    {
        Dungeon();
        var (inHand, other) = (Mech.Weapon02, Mech.Weapon01);
        Press(KeyCode.R);
        Assert.True(inHand.EquipmentAnim.GetCurrentAnimatorStateInfo(0).IsName("TransformClose"));
        // A second R while the guns transform is refused and does not start another switch.
        Press(KeyCode.R); // while the guns transform: refused, with its tip
        Assert.True(Boxes.SWBanTipAnim.enabled);
        var close = inHand.MySprite.GetComponent<WeaponAnimEvent>(); // the close clip's events, then the open clip's
        close.EnterWeaponCloseAnim();
        close.ExitWeaponCloseAnim();
        Assert.True(other.EquipmentAnim.GetBool("Transform_Open"));
        var open = other.MySprite.GetComponent<WeaponAnimEvent>();
        open.EnterWeaponOpenAnim();
        open.ExitWeaponOpenAnim();
        Assert.Equal((other, 1), (Mech.CurrentWeapon, Mech.CurrentWeaponIndex));
        Assert.Equal(Weapon.BasicWeapon.StateOfWeaponWork.Stored, inHand.WeaponWorkState);
        Assert.Equal(8, Shot().CurProDmg); // the first rookie gun fires now
        Assert.Equal(0.05f, Boxes.WB01.HeatBarImage.fillAmount, 3);

        // Same as for the vent's tip: the tip must be hidden first so that the refusal below shows
        // it anew.
        Wait(1f); // the tip's clip ends
        Press(KeyCode.R); // and back to the second, once its open clip has played
        Press(KeyCode.R); // refused again: its tip shows again
        Assert.True(Boxes.SWBanTipAnim.enabled);
        other.MySprite.GetComponent<WeaponAnimEvent>().EnterWeaponCloseAnim();
        other.MySprite.GetComponent<WeaponAnimEvent>().ExitWeaponCloseAnim();
        close.EnterWeaponOpenAnim();
        close.ExitWeaponOpenAnim();
        Wait(0.5f);
        Assert.Equal((inHand, 2), (Mech.CurrentWeapon, Mech.CurrentWeaponIndex));
        Assert.Equal(8, Shot().CurProDmg);
        NoErrors();
    }

    [Fact]
    public void RightMouseButtonVentsTheGunsHeatThenCoolsDown()
    {
        Dungeon();
        var gun = Mech.CurrentWeapon;
        Shot();
        Press(KeyCode.Mouse1);
        // The vent takes 30 of the 100 full heat, so the 5 of one shot falls to 0, not below.
        Assert.Equal(0f, gun.CurHeatValue); // 30% of the full heat vented
        Assert.False(Boxes.ActiveCoolDisableAnim.enabled); // no refusal's tip
        Assert.Single(Mech.VEffectTrans_Center.GetComponentsInChildren<EffectAnimObj>()); // the vent's effect on the mech
        Assert.True(Boxes.PlayerDissHeatCDImg.enabled);
        Shot();
        Press(KeyCode.Mouse1); // in its cool-down: refused, with its tip, whose clip's end hides it till the next
        // Refused in its cool-down, the shot's heat stays at 5.
        Assert.Equal(5f, gun.CurHeatValue, 0);
        Assert.True(Boxes.ActiveCoolDisableAnim.enabled);
        // This wait lets the tip's clip end and hide it. Without it, the next refusal's enabled
        // tip would prove nothing.
        Wait(1f);
        Assert.False(Boxes.ActiveCoolDisableAnim.enabled);
        Press(KeyCode.Mouse1);
        Assert.True(Boxes.ActiveCoolDisableAnim.enabled);
        Wait(5f);
        Assert.False(Boxes.PlayerDissHeatCDImg.enabled);
        Shot();
        Press(KeyCode.Mouse1);
        Assert.Equal(0f, gun.CurHeatValue);
        NoErrors();
    }

    [Fact]
    public void SpaceDashesTheMechUnhurtLeavingFakeImagesThenTheSkillCoolsDownAndWantsElectricity()
    {
        var scout = ShootingScout();
        ScoutAttacks(scout);
        var dash = Mech.EngineMode.MyActiveAbility;
        var clip = Mech.EngineMode.MySprite.GetComponent<BodyEquipAnimEvent>();
        var body = Mech.GetComponent<Rigidbody>();
        float electricity = Mech.ElectricityValue;
        Press(KeyCode.Space);
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.InReleasing, dash.SkillReleaseState);
        Assert.True(Mech.EngineMode.EquipmentAnim.GetCurrentAnimatorStateInfo(0).IsName("Dash"));
        // The dash costs 20 electricity. The range allows for regeneration during the frame.
        Assert.InRange(Mech.ElectricityValue, electricity - 20f, electricity - 19.5f);
        clip.ExeAbActByIndex(0); // the clip's dash frame, then its fake images
        clip.ExeAbActByIndex(1);
        Wait(0.05f);
        Assert.InRange(body.velocity.magnitude, 10f, 20f);
        Assert.False(Mech.CanMove);
        var images = Game.GPComponentPool.GetComponentsInChildren<FakePlayerImage>();
        Assert.NotEmpty(images);
        ScoutShotHits(scout); // unhurt while the skill lasts
        Assert.Equal((40, 100), (Mech.ShieldValue, Mech.StructValue));
        Wait(0.5f);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.All(images, i => Assert.False(Game.GPComponentPool.IsSpawned(i.transform))); // gone back to the pool
        clip.OnEndSkillAnim();
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.NotWorking, dash.SkillReleaseState);
        Assert.True(dash.IsInCD);
        Assert.True(Mech.CanMove);
        // The dash's cool-down ends within 0.2 s after the skill's end.
        Wait(0.2f);
        Assert.False(dash.IsInCD);
        Press(KeyCode.Space); // too little electricity left: refused, with its tip, shown again at the next once its clip ends
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.NotWorking, dash.SkillReleaseState);
        var tip = UIManager.UIMInstance.AAbStateBoxMng.EngineSkillDisAnim;
        Assert.True(tip.enabled);
        Wait(1f);
        Press(KeyCode.Space);
        Assert.True(tip.enabled);
        NoErrors();
    }

    [Fact]
    public void AScoutsShotHitsTheArmoursShieldWhosePassiveSpeedsTheMechUpAWhileButNotAgainInItsCoolDown()
    {
        var scout = ShootingScout();
        // Worked: 5 × 0.8 = 4, so 40 → 36 on the shield.
        ScoutShotHits(scout); // 5 less the armour's 20% on its shield
        Assert.Equal((36, 100), (Mech.ShieldValue, Mech.StructValue));
        Assert.Single(Mech.PropertyBuffList);
        Assert.Equal(1.5f, Mech.GlobalMoveSpeedRate, 3);
        // Just past the 2 s of speed.
        Wait(2.05f); // the speed lasts 2 s
        Assert.Empty(Mech.PropertyBuffList);
        Assert.Equal(1f, Mech.GlobalMoveSpeedRate, 3);
        // 36 - 4 = 32. The passive is in cool-down, so no buff is added.
        ScoutShotHits(scout); // its next shot comes within the passive's cool-down (5 s): no speed
        Assert.Equal((32, 100), (Mech.ShieldValue, Mech.StructValue));
        Assert.Empty(Mech.PropertyBuffList);
        NoErrors();
    }

    [Fact]
    public void OnAMachineThatWritesDecimalsWithACommaTheArmoursShieldStillTakesAFifthOffAScoutsShot()
    {
        var machine = System.Globalization.CultureInfo.CurrentCulture;
        // Parsing must not follow the current culture: here the comma would turn the table's 0.2
        // into another number. The finally restores the culture for the other tests in the
        // process.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            ScoutShotHits(ShootingScout()); // the tables' decimals, such as the armour's 0.2, read as written
            Assert.Equal((36, 100), (Mech.ShieldValue, Mech.StructValue));
            NoErrors();
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = machine;
        }
    }

    [Fact]
    public void TheBossBlowKnocksTheMechBackWhichCantMoveUntilItsHitBackBuffEnds()
    {
        BossSwings(); // its blow meets the mech
        Assert.True(Mech.CanMove);
        HitsTheMech(Game.EnermyProjectilePool.GetComponentsInChildren<RobGorillaMeleePro>().Single());
        Assert.Single(Mech.BehavLimitDebuffList);
        Wait(0.05f);
        // The knock-back speed is bounded on both sides, so a missing or runaway push fails.
        Assert.InRange(Mech.GetComponent<Rigidbody>().velocity.magnitude, 1f, 6f);
        Assert.False(Mech.CanMove);
        Wait(0.5f);
        Assert.Empty(Mech.BehavLimitDebuffList);
        Assert.True(Mech.CanMove);
        NoErrors();
    }

    [Fact]
    public void FParriesAScoutsShotOnlyWhileTheArmoursClipHoldsTheParryOpen()
    {
        var scout = ShootingScout();
        var gun = Mech.CurrentWeapon;
        ScoutAttacks(scout);
        Shot();
        var parry = Mech.ArmorMode.MyActiveAbility;
        var clip = Mech.ArmorMode.MySprite.GetComponent<BodyEquipAnimEvent>();
        Press(KeyCode.F);
        Assert.True(Mech.ArmorMode.EquipmentAnim.GetCurrentAnimatorStateInfo(0).IsName("Parry"));
        clip.ExeAbActByIndex(0); // the clip opens the parry
        ScoutShotHits(scout);
        Assert.Equal((40, 100), (Mech.ShieldValue, Mech.StructValue));
        // The parried hit also clears the 5 heat of the shot fired before it.
        Assert.Equal(0f, gun.CurHeatValue); // the parry clears the gun's heat
        // With the parry closed, the next shot hits: 40 → 36.
        clip.FailAbActByIndex(0); // and closes it
        clip.OnEndSkillAnim();
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.NotWorking, parry.SkillReleaseState);
        ScoutShotHits(scout);
        Assert.Equal((36, 100), (Mech.ShieldValue, Mech.StructValue));
        NoErrors();
    }
}
