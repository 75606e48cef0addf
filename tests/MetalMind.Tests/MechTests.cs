using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneKit;

// Jobs of the player mech (movement, weapons, armour, engine, abilities, buffs), run through the game's own code
// with the managers the main level holds; the test plays the host's part (input, collisions, animation events).
public class MechTests
{
    MetalMindGameManager MainLevel()
    {
        NewScene();
        var gm = new GameObject("GM").AddComponent<MetalMindGameManager>();
        gm.enabled = false;
        gm.GameState = MetalMindGameManager.GameTotalState.Ongoing;
        gm.GameActionMode = MetalMindGameManager.ActionModeOfGame.FightMode;
        gm.GamePart = MetalMindGameManager.PartOfGame.InDungeon;
        FillPools(gm);
        gm.DespawnedProjectileGrave = new GameObject("Grave");
        // the equipment tables, read as MetalMindGameManager.Start reads them
        ReadEquipmentTable(gm);
        ReadEquipmentDescriptions(gm);
        var ui = Manager<UIManager>();
        ui.WeaponStateBoxMng = Manager<WeaponStateBoxManager>();
        ui.WeaponStateBoxMng.WB01 = HeatBox();
        ui.WeaponStateBoxMng.WB02 = HeatBox();
        ui.AAbStateBoxMng = Manager<BodyEAbBoxManager>();
        ui.AAbStateBoxMng.ArmorAbBox = Manager<BodyEAbBox>();
        ui.AAbStateBoxMng.EngineAbBox = Manager<BodyEAbBox>();
        Manager<MachineLabUI>().ShieldActManager = Manager<ShieldActionManager>();
        MachineLabUI.Instance.ShieldActManager.CustomPlusButton = Manager<BasicSingleButton>();
        Manager<BattleInfoShowMng>().WeaponHUD = Manager<PlayerWeaponBattleHUD>();
        // the overheat debuff: weapon rotation speed down by OHWRotDebuffValue while the gun is overheated
        Manager<BuffPrefabBase>().WRotSpdDebuffPreInOH = BuffPre(PropertyBuff.TypeOfProperty.WRotSpeed, Buff.TotalTypeOfBuff.PropertyDebuff);
        Manager<VirtualCursorManager>();
        Manager<AudioManager>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        return gm;
    }

    // A weapon's heat box on the battle HUD, running as the scene's does (its bar 200 wide, the overheat clip and count-down hidden).
    static WeaponStateBox HeatBox()
    {
        var box = Manager<WeaponStateBox>();
        box.HeatBarImage.rectTransform.sizeDelta = new Vector2(200, 20);
        box.EnterOHAnim.SetActive(false);
        box.OverHeatTimer.enabled = false;
        box.enabled = true;
        return box;
    }

    // A property buff prefab of the given property and kind (its value and time come from whoever adds it).
    static GameObject BuffPre(PropertyBuff.TypeOfProperty property, Buff.TotalTypeOfBuff kind)
    {
        var go = new GameObject(property + "Buff");
        go.SetActive(false);
        var buff = go.AddComponent<PropertyBuff>();
        buff.PropertyType = property;
        buff.BuffTotalType = kind;
        return go;
    }

    // The player's robot, installed as MetalMindGameManager.OriInstallPlayerRobot does, with an engine and an armour.
    Player Mech(MetalMindGameManager gm, Weapon.BasicWeapon weapon = null, Action<BasicEngine> engineParts = null, Action<BasicArmor> armorParts = null)
    {
        var frame = PlayerFrame().gameObject;
        gm.MainCamControl = Manager<CameraController>();
        gm.PlayerAmManager = Manager<AutomataManager>();
        gm.GameState = MetalMindGameManager.GameTotalState.Initialization;
        gm.PlayerObj = gm.PlayerPool.Spawn(frame.transform).gameObject;
        var player = MetalMindGameManager.PlayerSc = gm.PlayerObj.GetComponent<Player>();
        player.PreInitPropertyData();
        MachineLabUI.Instance.MyPlayer = player; // what UIManager.InitAllUIData hands the lab and the battle HUD
        BattleInfoShowMng.BIMInstance.InitExtraData(player);
        var engine = Gear<BasicEngine>(gm, e => { e.MaxSpeed = 6f; e.MinSpeed = 3f; e.MaxCarryWeight = 1000; e.Mass = 100; engineParts?.Invoke(e); });
        var armor = Gear<BasicArmor>(gm, a => { a.CurMaxShieldV = a.OriMaxShieldValue = 40; a.CurMaxStructV = a.OriMaxStructValue = a.currentStructV = 100; a.Mass = 100; armorParts?.Invoke(a); });
        player.OriginEquiping(engine.gameObject);
        player.OriginEquiping(armor.gameObject);
        player.InitAvatar();
        player.GetMyOriginBodyGear(armor, engine);
        player.AddShieldOnce(armor.CurMaxShieldV);
        if (weapon != null)
        {
            weapon.GetMyOwner(gm.PlayerObj);
            weapon.BeEquippedByMechanical(1);
        }
        armor.SpecialInitAction();
        engine.SpecialInitAction();
        if (weapon != null) weapon.SpecialInitAction();
        gm.GameState = MetalMindGameManager.GameTotalState.Ongoing;
        return player;
    }

    [Fact]
    public void PlayerMovesByTheMoveKeysAndStopsWhenReleased()
    {
        var player = Mech(MainLevel());
        var body = player.GetComponent<Rigidbody>();
        Input.SetAxis("Horizontal", -1f);
        UnityHost.Run(2);
        Assert.Equal(Player.StateOfPlayerMove.Walk, player.PlayerMoveState);
        Assert.True(player.EngineMode.CurMoveSpeed > 0f);
        Assert.Equal(Vector3.left * player.EngineMode.CurMoveSpeed, body.velocity);
        Assert.Equal(BasicEngine.TowardOfEngine.Left, player.EngineMode.EngineToward);

        Input.SetAxis("Horizontal", 0f);
        UnityHost.Run(2);
        Assert.Equal(Player.StateOfPlayerMove.Idle, player.PlayerMoveState);
        Assert.Equal(Vector3.zero, body.velocity);
        NoErrors();
    }

    // A turret's bullet of `dmg` that hits the player (the host reports the trigger).
    static Projectile.BasicProjectile EnemyShotHits(MetalMindGameManager gm, Player player, int dmg)
    {
        var turret = new GameObject("Turret");
        turret.SetActive(false);
        var pro = gm.EnermyProjectilePool.Spawn(Bullet(dmg).transform).GetComponent<Projectile.BasicProjectile>();
        pro.InitDataByTrap(Projectile.BasicProjectile.CampOfProjectile.EnermyPro, turret.AddComponent<BasicTrap>(), null);
        pro.OnTriggerEnter(player.LogicCollider.GetComponent<Collider>());
        return pro;
    }

    [Fact]
    public void ArmourShieldTakesAHitBeforeTheStructure()
    {
        var gm = MainLevel();
        var player = Mech(gm);
        Assert.Equal(40, player.ShieldValue);
        var first = EnemyShotHits(gm, player, 30);
        Assert.Equal((10, 100), (player.ShieldValue, player.StructValue));
        Assert.False(gm.EnermyProjectilePool.IsSpawned(first.transform));
        EnemyShotHits(gm, player, 30);
        Assert.Equal((0, 80), (player.ShieldValue, player.StructValue));
        // a health cost (AbActCostHealth: no passive triggered) takes its own amount, not the last hit's
        player.GetHittedJudgement(player, BasicAvatar.TypeOfDmgOrHeal.OnlyStruct, 5, Vector3.zero, false);
        Assert.Equal(75, player.StructValue);
        NoErrors();
    }

    // A gun (the Blaster row of the equipment table) that fires one bullet per shot through its fire ability.
    static Weapon.BasicWeapon Gun(MetalMindGameManager gm, Projectile.BasicProjectile bullet)
    {
        return Gear<Weapon.BasicWeapon>(gm, w =>
        {
            w.DefFirePosition = Part<FirePositionDetect>(w, "FirePos").transform;
            w.MySprite.AddComponent<WeaponAnimEvent>();
            w.MyFireAb = Part<BasicWeaponFireAb>(w, "FireAb");
            var launch = Part<AbActWeaponLaunchPro>(w.MyFireAb, "Launch");
            launch.TheProPre = bullet.gameObject;
            launch.LaunchPosOnWeapon = w.DefFirePosition;
            w.MyFireAb.AllAbActList = new List<BasicAbAction> { launch };
            w.EquipmentID = 10301;
            w.EquipmentAnim.runtimeAnimatorController = new RuntimeAnimatorController { DefaultState = "Idle" };
            w.EquipmentAnim.runtimeAnimatorController.StateTags["Idle"] = "Idle";
            w.EquipmentAnim.runtimeAnimatorController.StateTags["Fire"] = "Fire";
        });
    }

    [Fact]
    public void HoldingFireShootsAPooledBulletWithTheGunsDamageAndHeatsTheGun()
    {
        var gm = MainLevel();
        var bullet = Bullet(12);
        bullet.ExtraOriHeatIncreaseV = 20f; // the loaded bullet sets the gun's damage and heat per shot
        var gun = Gun(gm, bullet);
        Mech(gm, gun);
        Input.SetKey(KeyCode.Mouse0, true);
        UnityHost.Run(2);
        Assert.True(gun.EquipmentAnim.GetCurrentAnimatorStateInfo(0).IsTag("Fire"));
        gun.MySprite.GetComponent<WeaponAnimEvent>().ExecuteFireAct(); // the fire clip's event
        var launch = (AbActWeaponLaunchPro)gun.MyFireAb.CurrentFireAct;
        var shot = launch.SpawnedPro;
        Assert.True(gm.PlayerProjectilePool.IsSpawned(shot.transform));
        Assert.Equal(20f, gun.CurHeatValue);
        var box = UIManager.UIMInstance.WeaponStateBoxMng.WB01; // the first gun's box shows its heat
        Assert.Equal(gun.CurHeatRate, box.HeatBarImage.fillAmount, 3);
        Assert.True(gun.CurHeatRate > 0f);
        Assert.Equal((12, Projectile.BasicProjectile.CampOfProjectile.PlayerPro), (shot.CurProDmg, shot.ProjectileCamp));
        gun.MySprite.GetComponent<WeaponAnimEvent>().EndFire();
        Assert.Equal(BasicWeaponFireAb.WorkStateOfFire.NotWorking, gun.MyFireAb.FireWorkState);
        Input.SetKey(KeyCode.Mouse0, false);
        UnityHost.Run(10, 0.1f); // out of the fire state the gun cools down
        Assert.InRange(gun.CurHeatValue, 0f, 19f);
        Assert.Equal(gun.CurHeatRate, box.HeatBarImage.fillAmount, 3);
        NoErrors();
    }

    // An enemy of the table's row `id` at `pos`, spawned as a room does, with the parts BehavAvatar finds by name.
    static Enemy Foe(MetalMindGameManager gm, int id, Vector3 pos)
    {
        gm.ActivedEnemies = new List<BasicAvatar>();
        Manager<MMDungeonGenerator>();
        ReadEnemyTable(gm);
        var enemy = gm.GenerateEnermyByPrefab(EnemyPrefab<Enemy>(id).gameObject, pos);
        enemy.ActiveAndGetReady();
        return enemy;
    }

    [Fact]
    public void PlayerBulletHitsAnEnemyShieldFirstLessItsShieldVoidRate()
    {
        var gm = MainLevel();
        var gun = Gun(gm, Bullet(12));
        var player = Mech(gm, gun);
        var enemy = Foe(gm, 1002, new Vector3(5, 0, 0));
        BattleInfoShowMng.BIMInstance.IfShowBattleInforBySetting = false; // damage numbers: the HUD's job
        UnityHost.Run(2);
        Input.SetKey(KeyCode.Mouse0, true);
        UnityHost.Run(2);
        gun.MySprite.GetComponent<WeaponAnimEvent>().ExecuteFireAct();
        var shot = ((AbActWeaponLaunchPro)gun.MyFireAb.CurrentFireAct).SpawnedPro;
        shot.OnTriggerEnter(player.LogicCollider.GetComponent<Collider>()); // passing through its own mech: no harm
        Assert.Equal(40, player.ShieldValue);
        shot.OnTriggerEnter(enemy.LogicCollider.GetComponent<Collider>());
        Assert.Equal((10, 50), (enemy.ShieldValue, enemy.StructValue)); // 12 less 20%
        Assert.False(gm.PlayerProjectilePool.IsSpawned(shot.transform));
        NoErrors();
    }

    [Fact]
    public void FullHeatOverheatsTheGunWhichSlowsItsTurnAndHurtsThePlayerUntilItRecovers()
    {
        var gm = MainLevel();
        var bullet = Bullet(12);
        bullet.ExtraOriHeatIncreaseV = 100f;
        var gun = Gun(gm, bullet);
        var player = Mech(gm, gun);
        float turn = player.CurWRotateSpeed;
        Input.SetKey(KeyCode.Mouse0, true);
        UnityHost.Run(2);
        gun.MySprite.GetComponent<WeaponAnimEvent>().ExecuteFireAct();
        Input.SetKey(KeyCode.Mouse0, false);
        Assert.Equal(Weapon.BasicWeapon.StateOfHeat.OverHeat, gun.HeatState);
        Assert.Equal(turn * 0.65f, player.CurWRotateSpeed, 3);
        var box = UIManager.UIMInstance.WeaponStateBoxMng.WB01; // full bar, the overheat clip, then the count-down
        Assert.Equal((1f, true, false), (box.HeatBarImage.fillAmount, box.EnterOHAnim.activeSelf, box.OverHeatTimer.enabled));
        box.OverHeatAnimComplete(); // the clip's end event
        Assert.Equal((false, true), (box.EnterOHAnim.activeSelf, box.OverHeatTimer.enabled));
        UnityHost.Run(62); // each half second: 1% of shield and structure (40 + 100), rounded up
        Assert.Equal((36, 100), (player.ShieldValue, player.StructValue));
        Assert.InRange(box.OverHeatTimer.fillAmount, 0.01f, 0.99f);
        UnityHost.Run(140); // past the 3 s least overheat time, into the 1.2 s of recovery: the bar drains
        Assert.InRange(box.HeatBarImage.fillAmount, 0.01f, 0.99f);
        UnityHost.Run(60);
        Assert.Equal((Weapon.BasicWeapon.StateOfHeat.Normal, 0f), (gun.HeatState, gun.CurHeatValue));
        Assert.Equal(turn, player.CurWRotateSpeed, 3);
        Assert.Equal((0f, false), (box.HeatBarImage.fillAmount, box.OverHeatTimer.enabled));
        Assert.Empty(player.PropertyDebuffList);
        int shield = player.ShieldValue;
        UnityHost.Run(60);
        Assert.Equal(shield, player.ShieldValue);
        NoErrors();
    }

    // An engine's active ability (Space) whose body animation's event dashes the mech to the right.
    static void DashAbility(BasicEngine e)
    {
        var aab = e.MyActiveAbility = Part<BasicBEActiveAb>(e, "DashAAb");
        aab.SkillBodyAnimStateName = "Dash";
        var dash = Part<AbActDashOnce>(aab, "Dash");
        dash.DashVecType = AbActDashOnce.VecTypeOfDash.CustomAssigned;
        dash.CustomDashVec = Vector3.right;
        (dash.DashV1, dash.DashTime1, dash.DashV2) = (20f, 0.2f, 5f);
        aab.AllAbActList.Add(dash);
        e.MySprite.GetComponent<BodyEquipAnimEvent>().ToExeAbActList.Add(dash);
    }

    [Fact]
    public void EngineSkillKeyDashesTheMechThenTheSkillEndsAndCoolsDown()
    {
        var gm = MainLevel();
        var player = Mech(gm, null, DashAbility);
        var aab = player.EngineMode.MyActiveAbility;
        var body = player.GetComponent<Rigidbody>();
        var animEvent = player.EngineMode.MySprite.GetComponent<BodyEquipAnimEvent>();
        Input.SetKey(KeyCode.Space, true);
        UnityHost.Run(2);
        Input.SetKey(KeyCode.Space, false);
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.InReleasing, aab.SkillReleaseState);
        Assert.True(player.EngineMode.EquipmentAnim.GetCurrentAnimatorStateInfo(0).IsName("Dash"));
        animEvent.ExeAbActByIndex(0); // the dash frame of the clip
        UnityHost.Run(3);
        Assert.True(body.velocity.x > 5f);
        Assert.False(player.CanMove);
        UnityHost.Run(30); // 0.2 s at full speed, 0.3 s slowing down
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.False(player.CanMove); // the skill holds the mech until its clip ends
        animEvent.OnEndSkillAnim();
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.NotWorking, aab.SkillReleaseState);
        Assert.True(aab.IsInCD);
        Assert.True(player.CanMove);
        NoErrors();
    }

    // An armour passive (bound on its prefab): when its shield is hurt, the owner gets +50% move speed for 2 s; cool-down 5 s.
    static void SpeedUpOnShieldHurt(BasicArmor a)
    {
        var pab = Part<BasicPassiveAbility>(a, "ShieldHurtPAb");
        (pab.PassiveTotalType, pab.TriggerArea) = (BasicPassiveAbility.TotalTypeOfPassive.TriggerType, BasicPassiveAbility.AreaOfTrigger.GlobalTrigger);
        (pab.TriggerActionType, pab.WorkStyleType, pab.OriCDTime) = (BasicPassiveAbility.TypeOfTriggerAction.OnOwnerShieldHurt, BasicPassiveAbility.TypeOfWorkStyle.Once, 5f);
        var add = Part<AbActAddOneBuff>(pab, "AddSpeedBuff");
        (add.AddToAvaType, add.AddedBuffType) = (AbActAddOneBuff.TypeOfAddToAva.AddToOwner, AbActAddOneBuff.TypeOfAddedBuff.PropertyNoSup);
        (add.RelativeBuffPre, add.PropertyEffectValue, add.EffectTime) = (BuffPre(PropertyBuff.TypeOfProperty.MoveSpeed, Buff.TotalTypeOfBuff.PropertyBuff), 0.5f, 2f);
        pab.MainAction = add;
        a.MyPrefabBindPAbList.Add(pab);
    }

    [Fact]
    public void ShieldHitTriggersTheArmourPassiveWhoseSpeedBuffWearsOffAfterItsTime()
    {
        var gm = MainLevel();
        var player = Mech(gm, null, null, SpeedUpOnShieldHurt);
        float speed = player.EngineMode.CurMoveSpeed;
        EnemyShotHits(gm, player, 10);
        Assert.Single(player.PropertyBuffList);
        Assert.Equal(speed * 1.5f, player.EngineMode.CurMoveSpeed, 3);
        UnityHost.Run(60);
        EnemyShotHits(gm, player, 10); // in its cool-down the passive neither adds nor refreshes the buff
        Assert.Single(player.PropertyBuffList);
        UnityHost.Run(65); // 2 s from the first hit
        Assert.Empty(player.PropertyBuffList);
        Assert.Equal(speed, player.EngineMode.CurMoveSpeed, 3);
        NoErrors();
    }

    [Fact]
    public void EngineSkillCostsItsElectricityAndIsRefusedWhenTooLittleIsLeft()
    {
        var gm = MainLevel();
        var player = Mech(gm, null, DashAbility);
        var aab = player.EngineMode.MyActiveAbility;
        (aab.IfCostElec, aab.ElecFixedCost) = (true, 20f);
        void PressSpace() { Input.SetKey(KeyCode.Space, true); UnityHost.Run(2); Input.SetKey(KeyCode.Space, false); UnityHost.Run(1); }
        PressSpace();
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.InReleasing, aab.SkillReleaseState);
        Assert.InRange(player.ElectricityValue, 5f, 5.1f); // 25 less 20, and a little recovered
        player.EngineMode.MySprite.GetComponent<BodyEquipAnimEvent>().OnEndSkillAnim();
        UnityHost.Run(30); // out of the cool-down
        Assert.False(aab.IsInCD);
        var tip = UIManager.UIMInstance.AAbStateBoxMng.EngineSkillDisAnim;
        tip.enabled = false;
        PressSpace();
        Assert.Equal(BasicBEActiveAb.StateOfSkillRelease.NotWorking, aab.SkillReleaseState);
        Assert.True(tip.enabled); // the "not available" tip plays
        NoErrors();
    }
}
