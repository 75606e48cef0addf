using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using EnemyAbility;
using Projectile;
using UnityEngine;
using Xunit;
using static SceneKit;

// Jobs that rest on the gameplay classes written for issue 5, run through the game's own code.
// Their objects stay inactive (not awoken): they need no running game manager.
public class GameplayTests
{
    [Fact]
    public void EnemyAbilityRunByTheTreeTaskEndsWithTheStatusItsCallbacksGive()
    {
        UnityHost.Reset();
        var enemy = Inactive<Enemy>("enemy");
        var ability = Inactive<BasicEnemyAbility>("ability");
        ability.TargetBodyAnimStateName = string.Empty;
        ability.TargetIndiWeaponAnimStateName = string.Empty;
        ability.NeedStopMoving = false;
        ability.OriCDTime = ability.CurCDTime = 2f;
        ability.MyEnemyOwner = enemy;
        enemy.MyAbilityList = new List<BasicEnemyAbility> { ability };

        var task = new ExeEnemyAbility { MyEnemy = enemy, EnemyAbIndex = 0 };
        task.OnStart();
        Assert.Equal(TaskStatus.Running, task.OnUpdate());
        Assert.True(ability.IsInCD);
        ability.EndAbility();
        Assert.Equal(TaskStatus.Success, task.OnUpdate());

        ability.FinishCoolDown();
        task.OnStart();
        ability.SuspendAbility();
        Assert.Equal(TaskStatus.Failure, task.OnUpdate());
    }

    [Fact]
    public void RobGorillaLeavesStage01OnceItsTimeThereHasPassed()
    {
        UnityHost.Reset();
        var boss = Inactive<RobGorilla>("boss");
        boss.MyBT = boss.gameObject.AddComponent<BehaviorTree>();
        UnityHost.Step(1f); // one-second frames for the stage timer

        boss.ConvertToStage01();
        Assert.Equal(BasicBoss.StageOfBoss.Stage01, boss.BossStage);
        for (int i = 0; i < 16; i++) boss.DecideWhichStage(); // longer than MaxStage1Time (15 s)

        Assert.Equal(BasicBoss.StageOfBoss.Stage02, boss.BossStage);
    }

    [Fact]
    public void PlayerProjectileHittingABreakableDamagesIt()
    {
        UnityHost.Reset();
        var breakable = Inactive<BreakAbleGizmos>("grass");
        breakable.gameObject.layer = 20;
        breakable.GizmosTotalType = BasicGizmos.TotalTypeOfGiz.BreakableVirtual;
        breakable.DmgSourceLim = BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer;
        breakable.DamageTakingType = BreakAbleGizmos.TypeOfDamageTaking.ActualValue;
        breakable.MaxHP = breakable.CurHP = 30;
        var collider = breakable.gameObject.AddComponent<BoxCollider>();

        var pro = Inactive<BasicProjectile>("bullet");
        pro.ProjectileCamp = BasicProjectile.CampOfProjectile.PlayerPro;
        pro.RelativeAvatar = Inactive<Player>("shooter");
        pro.CurProDmg = 12;
        pro.OnTriggerEnter(collider);

        Assert.Equal(18, breakable.CurHP);
    }

    [Fact]
    public void SuperDefendHelperParriesAProjectileOnlyWhileJudging()
    {
        UnityHost.Reset();
        var player = Inactive<Player>("player");
        var helper = Inactive<SuperDefendHelper>("sdh");
        var pro = Inactive<BasicProjectile>("bullet");
        pro.transform.position = new Vector3(3f, 0f, 0f);
        var parried = new List<Vector3>();

        helper.StartSuperDefendJudge(player);
        helper.SuperDefendEvent += (fromVec, hitPos) => parried.Add(hitPos);
        player.CheckAndExeSuperDefend(pro);
        Assert.True(player.IfSuccessSDThisHit);
        Assert.Equal(new[] { new Vector3(3f, 0f, 0f) }, parried);

        helper.StopSuperDefendJudge();
        player.CheckAndExeSuperDefend(pro);
        Assert.False(player.IfSuccessSDThisHit);
    }
}
