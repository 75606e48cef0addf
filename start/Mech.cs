using UnityEngine;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The player's mech as its prefabs hold it: the robot's frame, the gear (guns, armours, engines, cores) and their parts.
    public static class Mech
    {
        // The gear in use, which LootManager finds under Resources/Equipment/InUse: a prefab for each row of the
        // equipment table (the tutorial's gear, the rookie guns, the origin armour and engine, the genre table's gear,
        // of which the drones' genre's engine summons a drone).
        public static void RegisterInUse()
        {
            foreach (Equipment gear in new Equipment[] {
                Gun(10100, 8, 5f), Gun(10101, 8, 5f), Gun(10102, 8, 5f), Gun(10103, 8, 5f), Gun(10301, 12, 6f), Gun(12302, 30, 12f),
                OriginArmor(20000), Gear<BasicArmor>(20100), Gear<BasicArmor>(25201), Gear<BasicArmor>(25202),
                Engine(30000, 0.2f), Engine(30100, 0.2f), SummonEngine(33202),
                Gear<BasicCore>(40001), Gear<BasicCore>(40100), Gear<BasicCore>(44116) })
                Resources.Register("Equipment/InUse/" + gear.name, gear.gameObject);
        }

        // An equipment prefab: its data come from its ID's rows of the equipment tables; its sprite with the animator
        // and its own parts are set before the inspector fills the rest (no extra part, no active ability unless given).
        public static T Gear<T>(int id, System.Action<T> parts = null) where T : Equipment
        {
            T gear = Inactive<T>("Gear" + id);
            gear.EquipmentID = id;
            gear.MySprite = Child("MySprite", gear.transform);
            gear.MySprite.AddComponent<SpriteRenderer>();
            gear.MySprite.AddComponent<SpriteCustomRender>();
            if (gear is BodyEquipment) gear.MySprite.AddComponent<BodyEquipAnimEvent>();
            gear.EquipmentAnim = gear.MySprite.AddComponent<Animator>();
            gear.EquipmentAnim.runtimeAnimatorController = new RuntimeAnimatorController { DefaultState = "Idle" };
            parts?.Invoke(gear);
            Wire(gear, 6, "IndiePartObj", "MyActiveAbility");
            return gear;
        }

        // A gun, which fires bullets of the damage and heat that its table row gives.
        static Weapon.BasicWeapon Gun(int id, int dmg, float heat)
        {
            var gun = Gear<Weapon.BasicWeapon>(id, w =>
            {
                // its fire ability: one launch of its bullet from the fire position per fire clip
                w.DefFirePosition = Child("FirePos", w.transform).transform;
                w.MyFireAb = Add<BasicWeaponFireAb>(Child("FireAb", w.transform));
                var launch = Add<AbActWeaponLaunchPro>(Child("Launch", w.MyFireAb.transform));
                launch.TheProPre = Bullet(dmg, heat).gameObject;
                Resources.RegisterHeld(launch.TheProPre);
                launch.LaunchPosOnWeapon = w.DefFirePosition;
                w.MyFireAb.AllAbActList.Add(launch);
            });
            gun.DefFirePosition.gameObject.AddComponent<FirePositionDetect>();
            gun.MySprite.AddComponent<WeaponAnimEvent>();
            // its animator controller: the states that the scripts play and the tags that they check
            RuntimeAnimatorController controller = gun.EquipmentAnim.runtimeAnimatorController;
            foreach (string state in new[] { "Idle", "Fire" }) controller.StateTags[state] = state;
            // a closed gun opens when it is to, and is idle again once its open clip has played
            controller.Transitions.Add(("TransformClose", "Transform_Open", "TransformOpen"));
            controller.Transitions.Add(("TransformOpen", "", "Idle"));
            controller.StateLengths["TransformOpen"] = 0.5f;
            return gun;
        }

        // The origin armour. Its skill (F): its body clip "Parry" opens the parry at its first event and closes it at its
        // second; a parried bullet does no harm and clears the gun's heat. Its passive: when its shield is hurt, the mech
        // moves 50% faster for 2 s (cool-down 5 s).
        static BasicArmor OriginArmor(int id) => Gear<BasicArmor>(id, a =>
        {
            var aab = a.MyActiveAbility = Add<BasicBEActiveAb>(Child("ParryAAb", a.transform));
            aab.SkillBodyAnimStateName = "Parry";
            var parry = Add<AbActToggleSuperDefend>(Child("Parry", aab.transform));
            parry.SDH = Add<SuperDefendHelper>(Child("SuperDefendHelper", parry.transform));
            parry.ActOnSDSuccess = Add<AbActDissHeat>(Child("ClearHeat", parry.transform));
            aab.AllAbActList.Add(parry);
            aab.AllAbActList.Add(parry.ActOnSDSuccess);
            a.MySprite.GetComponent<BodyEquipAnimEvent>().ToExeAbActList.Add(parry);
            var pab = Add<BasicPassiveAbility>(Child("ShieldHurtPAb", a.transform));
            (pab.PassiveTotalType, pab.TriggerArea) = (BasicPassiveAbility.TotalTypeOfPassive.TriggerType, BasicPassiveAbility.AreaOfTrigger.GlobalTrigger);
            (pab.TriggerActionType, pab.WorkStyleType, pab.OriCDTime) = (BasicPassiveAbility.TypeOfTriggerAction.OnOwnerShieldHurt, BasicPassiveAbility.TypeOfWorkStyle.Once, 5f);
            var add = Add<AbActAddOneBuff>(Child("AddSpeedBuff", pab.transform));
            (add.AddToAvaType, add.AddedBuffType) = (AbActAddOneBuff.TypeOfAddToAva.AddToOwner, AbActAddOneBuff.TypeOfAddedBuff.PropertyNoSup);
            (add.RelativeBuffPre, add.PropertyEffectValue, add.EffectTime) = (BuffPre<PropertyBuff>("MoveSpeedBuff", Buff.TotalTypeOfBuff.PropertyBuff).gameObject, 0.5f, 2f);
            add.RelativeBuffPre.GetComponent<PropertyBuff>().PropertyType = PropertyBuff.TypeOfProperty.MoveSpeed;
            Resources.RegisterHeld(add.RelativeBuffPre);
            pab.MainAction = add;
            a.MyPrefabBindPAbList.Add(pab);
        });

        // An engine with its skill (Space): its body clip "Dash" calls the dash toward the aim, then the fake images of
        // the mech behind it; it costs electricity, and the mech can't be hurt until the clip ends.
        static BasicEngine Engine(int id, float dashTime) => Gear<BasicEngine>(id, e =>
        {
            var aab = e.MyActiveAbility = Add<BasicBEActiveAb>(Child("DashAAb", e.transform));
            aab.SkillBodyAnimStateName = "Dash";
            (aab.IfCostElec, aab.ElecFixedCost, aab.IfInvincWhenSkill) = (true, 20f, true);
            var dash = Add<AbActDashOnce>(Child("Dash", aab.transform));
            dash.DashVecType = AbActDashOnce.VecTypeOfDash.OwnerCurAimVec;
            (dash.DashV1, dash.DashTime1, dash.DashV2) = (20f, dashTime, 5f);
            var shadow = Add<AbActSpawnAvaShadow>(Child("FakeImages", aab.transform));
            (shadow.SpawnType, shadow.FakeImageColor, shadow.FakeImageAlpha) = (AbActSpawnAvaShadow.TypeOfSpawn.OneByOneUntilTimeUp, Color.white, 150);
            (shadow.ContinTime, shadow.BreakTime) = (dashTime, 0.05f);
            aab.AllAbActList.Add(dash);
            aab.AllAbActList.Add(shadow);
            var clip = e.MySprite.GetComponent<BodyEquipAnimEvent>();
            clip.ToExeAbActList.Add(dash);
            clip.ToExeAbActList.Add(shadow);
        });

        // The drones' genre's engine. Its skill (Space, AAb_SamuraiLegacy): its body clip "Summon" ends by summoning a
        // floating katana (one a cast at the first level), which follows the mech and strikes what its radar finds; it
        // costs electricity. The ability holds its slash's launch, whose prefab it sets by level: no clip of this gear plays it.
        static BasicEngine SummonEngine(int id) => Gear<BasicEngine>(id, e =>
        {
            var aab = Add<BodyEqAAb.AAb_SamuraiLegacy>(Child("SamuraiLegacyAAb", e.transform));
            e.MyActiveAbility = aab;
            aab.SkillBodyAnimStateName = "Summon";
            (aab.IfCostElec, aab.ElecFixedCost) = (true, 20f);
            aab.SummonAmAct = Add<AbActSummonAm>(Child("SummonKatana", aab.transform));
            aab.SummonAmAct.TheAmPrefab = Katana(6).gameObject;
            Resources.RegisterHeld(aab.SummonAmAct.TheAmPrefab);
            aab.AllAbActList.Add(aab.SummonAmAct);
            aab.LaunchProAct = Add<AbActBodyEqLaunchPro>(Child("Slash", aab.transform));
        });

        // The floating katana (AM15), a drone of the player's camp: it follows its anchor by the mech, its radar searches
        // the enemies' layer within 12 each half second, and it strikes the one found within 12 (its damage given), with
        // no clip to wait for.
        static FloatingKatana Katana(int dmg)
        {
            var am = Inactive<FloatingKatana>("AM15FloatingKatana");
            am.gameObject.layer = 15;
            am.MySprite = am.BaseSprite = Add<SpriteRenderer>(Child("Sprite", am.transform));
            am.AmAnimator = am.MySprite.gameObject.AddComponent<Animator>();
            am.MySprite.gameObject.AddComponent<AutomataAnimEvent>();
            am.BasePoint = Add<AvaSelfCollDetecter>(Child("BasePoint", am.transform)).transform;
            Child("BuffGroup", am.transform);
            (am.IfHasCallAnim, am.CampTag, am.CallBackType, am.FixedOriAtkDmg) = (false, Automata.TagOfCamp.Player, Automata.TypeOfCallBack.Mechanical, dmg);
            (am.IfSearchTargetBySelf, am.SearchEnerBreakTime) = (true, 0.5f);
            am.Radar = Radar(Add<RadarDetecter>(Child("Radar", am.transform)), 1 << 12, 12f);
            var follow = am.MovementAction = Add<AutomataAttendantFollowAction>(Child("Follow", am.transform));
            follow.WorkOnInit = true;
            var atk = Add<AutomataP2PAtk>(Child("Atk", am.transform));
            (atk.TriggerAtkType, atk.AtkAnimType, atk.MaxDisBtwTarget) = (BasicAutomataAtkAction.TypeOfTriggerAtk.BySelf, BasicAutomataAtkAction.TypeOfAtkAnim.None, 12f);
            follow.RelativeAutomata = atk.RelativeAutomata = am;
            am.AtkAction = atk;
            return am;
        }

        // A bullet whose hit on an avatar hurts it (ProActHurtHittedAva), with the damage and heat its inspector sets.
        public static Projectile.BasicProjectile Bullet(int dmg, float heat = 0f)
        {
            var pro = Inactive<Projectile.BasicProjectile>("Bullet");
            Wire(pro, 0);
            pro.MySprite.AddComponent<SpriteRenderer>();
            pro.MySprite.AddComponent<ProjectileAnimEvent>();
            pro.ProjCollList.Add(pro.gameObject.AddComponent<SphereCollider>());
            pro.TriggerByHitTargetLayerList.Add(pro.gameObject.AddComponent<Projectile.ProActHurtHittedAva>());
            pro.ExtraOriDmg = dmg;
            pro.ExtraOriHeatIncreaseV = heat;
            pro.ExtraOriProSpd = 10f;
            pro.ExtraOriProLifeTime = 2f;
            pro.DisappearAnim = false;
            return pro;
        }

        // A buff prefab of its kind, whose value and time come from whoever adds it.
        public static T BuffPre<T>(string name, Buff.TotalTypeOfBuff kind) where T : Buff
        {
            T buff = Inactive<T>(name);
            buff.BuffTotalType = kind;
            return buff;
        }

        // The buff prefabs of BuffPrefabBase, which the avatars and the overheat spawn.
        public static void Buffs(BuffPrefabBase b)
        {
            b.HitBackBehavLimBuffPre = BuffPre<BehavLimitDebuff>("HitBackBehavLimBuff", Buff.TotalTypeOfBuff.BehavLimit).gameObject;
            b.UnStoppableBuffPre = BuffPre<SpecialStateBuff>("UnStoppableBuff", Buff.TotalTypeOfBuff.SpecialState).gameObject;
            b.InvincibleBuffPre = BuffPre<SpecialStateBuff>("InvincibleBuff", Buff.TotalTypeOfBuff.SpecialState).gameObject;
            b.IgnoreForceMoveBuffPre = BuffPre<SpecialStateBuff>("IgnoreForceMoveBuff", Buff.TotalTypeOfBuff.SpecialState).gameObject;
            var outBattle = BuffPre<PropertyBuff>("OutBattleSpdBuff", Buff.TotalTypeOfBuff.PropertyBuff);
            outBattle.PropertyType = PropertyBuff.TypeOfProperty.MoveSpeed;
            (b.OutBattleSpdBuffPre, b.OutBattleSpdBuffValue) = (outBattle.gameObject, 0.5f);
            var wRot = BuffPre<PropertyBuff>("WRotSpdDebuffInOH", Buff.TotalTypeOfBuff.PropertyDebuff);
            wRot.PropertyType = PropertyBuff.TypeOfProperty.WRotSpeed;
            b.WRotSpdDebuffPreInOH = wRot.gameObject;
            var hurt = BuffPre<PropertyBuff>("HurtExtraRateDebuffInOH", Buff.TotalTypeOfBuff.PropertyDebuff);
            hurt.PropertyType = PropertyBuff.TypeOfProperty.DamageVoidRate;
            b.HurtExtraRateDebuffPreInOH = hurt.gameObject;
            b.PlayerDotPrefab = BuffPre<DurationBuff>("PlayerDot", Buff.TotalTypeOfBuff.DotDebuff).gameObject; // its values set by its manager
        }

        // The battle HUD's boxes of the mech as the main level holds them (the HUD's part of the scene, for BattleUI.Dress):
        // the heat bars 200 wide, the overheat clips and count-downs hidden, the vent's cool-down image hidden, the tips'
        // animators (a refusal's, a cool-down's end) off until the game plays them: each tip's clip (1 s) keys its
        // animator's enabled off at its end, so the next one plays it again.
        public static void HeatBoxes(WeaponStateBoxManager boxes, BodyEAbBoxManager skills)
        {
            foreach (WeaponStateBox box in new[] { boxes.WB01, boxes.WB02 })
            {
                box.HeatBarImage.rectTransform.sizeDelta = new Vector2(200f, 20f);
                box.EnterOHAnim.SetActive(false);
                box.OverHeatTimer.enabled = false;
            }
            boxes.PlayerDissHeatCDImg.enabled = false;
            foreach (Animator tip in new[] { boxes.SWBanTipAnim, boxes.ActiveCoolCompleteTip, boxes.ActiveCoolDisableAnim, skills.ArmorSkillDisAnim,
                skills.EngineSkillDisAnim, skills.ArmorAbBox.CoolCompleteTip, skills.EngineAbBox.CoolCompleteTip })
            {
                var clip = new RuntimeAnimatorController { DefaultState = "Tip" };
                clip.StateLengths["Tip"] = 1f;
                clip.DisabledAtEnd.Add("Tip");
                tip.runtimeAnimatorController = clip;
                tip.enabled = false;
            }
        }

        // The player's robot (PlayerRobotFrame), with the parts the avatar and its gear find by name, on the player layer,
        // its effects, sounds and fake image.
        public static Player PlayerFrame()
        {
            var player = Inactive<Player>("PlayerRobotFrame");
            player.gameObject.AddComponent<Rigidbody>();
            player.DeathEffect01 = player.DeathEffect02 = Effect("DeathBoom");
            (player.DissHeatEffectPre, player.FullElecEffectPre) = (Effect("DissHeatEffect"), Effect("FullElecEffect"));
            (player.WChargeCompleteEffectPre, player.OnceHealEffectPre) = (Effect("ChargeCompleteEffect"), Effect("OnceHealEffect"));
            player.FakePlayerImagePre = Wire(Inactive<FakePlayerImage>("FakePlayerImage")).gameObject;
            player.WeaponTransSoundPreList.Add(Sound());
            (player.OverHeatSoundPre, player.DissHeatSoundPre) = (Sound(), Sound());
            Wire(player);
            foreach (string n in new[] { "EnginePos", "ArmorPos", "CorePos", "BuffGroup", "AbilityInstGroup", "EquipmentLocPAbGroup" }) Child(n, player.transform);
            Radar(player.MyRadar);
            player.LogicCollider.AddComponent<AvaSelfCollDetecter>();
            player.BasePoint.gameObject.AddComponent<AvaSelfCollDetecter>();
            player.LogicCollider.AddComponent<BoxCollider>();
            player.gameObject.layer = player.LogicCollider.layer = 10;
            player.BaseSprite.gameObject.AddComponent<Animator>();
            return player;
        }
    }
}
