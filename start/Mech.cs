using UnityEngine;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The player's mech as its prefabs hold it: the robot's frame, the gear (guns, armours, engines, cores) and their parts.
    public static class Mech
    {
        // The gear in use, which LootManager finds under Resources/Equipment/InUse: the origin armour and engine, the
        // rookie guns, the genre table's gear.
        public static void RegisterInUse()
        {
            foreach (Equipment gear in new Equipment[] { Gear<BasicArmor>(20000), Gear<BasicEngine>(30000), Gun(10102), Gun(10103), Gun(10301) })
                Resources.Register("Equipment/InUse/" + gear.name, gear.gameObject);
        }

        // An equipment prefab: its data come from its ID's rows of the equipment tables.
        public static T Gear<T>(int id) where T : Equipment
        {
            T gear = Inactive<T>("Gear" + id);
            gear.EquipmentID = id;
            Wire(gear, 6, "IndiePartObj");
            gear.MySprite.AddComponent<SpriteRenderer>();
            gear.MySprite.AddComponent<SpriteCustomRender>();
            gear.MySprite.AddComponent<BodyEquipAnimEvent>();
            gear.EquipmentAnim = gear.MySprite.AddComponent<Animator>();
            return gear;
        }

        public static Weapon.BasicWeapon Gun(int id)
        {
            var gun = Gear<Weapon.BasicWeapon>(id);
            gun.DefFirePosition.gameObject.AddComponent<FirePositionDetect>();
            gun.MySprite.AddComponent<WeaponAnimEvent>();
            // its animator controller: the states that the scripts play and the tags that they check
            gun.EquipmentAnim.runtimeAnimatorController = new RuntimeAnimatorController { DefaultState = "Idle" };
            foreach (string state in new[] { "Idle", "Fire" }) gun.EquipmentAnim.runtimeAnimatorController.StateTags[state] = state;
            return gun;
        }

        // A bullet whose hit on an avatar hurts it (ProActHurtHittedAva), with the damage its inspector sets.
        public static Projectile.BasicProjectile Bullet(int dmg)
        {
            var pro = Inactive<Projectile.BasicProjectile>("Bullet");
            Wire(pro, 0);
            pro.ProjCollList.Add(pro.gameObject.AddComponent<SphereCollider>());
            pro.TriggerByHitTargetLayerList.Add(pro.gameObject.AddComponent<Projectile.ProActHurtHittedAva>());
            pro.ExtraOriDmg = dmg;
            pro.ExtraOriProSpd = 10f;
            pro.ExtraOriProLifeTime = 2f;
            pro.DisappearAnim = false;
            return pro;
        }

        // The player's robot (PlayerRobotFrame), with the parts the avatar and its gear find by name, on the player layer.
        public static Player PlayerFrame()
        {
            var player = Inactive<Player>("PlayerRobotFrame");
            player.gameObject.AddComponent<Rigidbody>();
            Wire(player);
            foreach (string n in new[] { "EnginePos", "ArmorPos", "CorePos", "BuffGroup", "AbilityInstGroup", "EquipmentLocPAbGroup" }) Child(n, player.transform);
            player.MyRadar.SearchCollider = player.MyRadar.gameObject.AddComponent<SphereCollider>();
            player.LogicCollider.AddComponent<AvaSelfCollDetecter>();
            player.BasePoint.gameObject.AddComponent<AvaSelfCollDetecter>();
            player.LogicCollider.AddComponent<BoxCollider>();
            player.gameObject.layer = player.LogicCollider.layer = 10;
            player.BaseSprite.gameObject.AddComponent<Animator>();
            player.DeathEffect01 = player.DeathEffect02 = Wire(Inactive<EffectAnimObj>("DeathBoom")).gameObject;
            return player;
        }
    }
}
