/*
 * Bomb stuck to an avatar. It idles while Attaching, counts up to DelayTime once EnterWaitingState
 * is called, then plays "Explode" and reports to the spawning ability. Each frame it draws just
 * above the avatar it is stuck to. If that avatar dies, the ability is suspended and the explosion
 * animation plays. GetRelativeData must be called before Update needs MyAbAct.
 */
using UnityEngine;

public class GizDragonBomb : BasicGizmos
{
    [Header("龙杭弹")]
    [Tooltip("延迟爆炸时间")]
    public float DelayTime;
    protected float passedTime;

    [Tooltip("产生爆炸范围Pro的PAb")]
    public BasicPassiveAbility MyLaunchProPAb;
    protected AbActLaunchSinglePro ActSinglePro;

    public StateOfBomb BombState;
    protected AbActSpawnAttachedBomb MyAbAct;


    protected override void InitialGizOnSpawned()
    {
        // Set before the base call so base initialisation already sees that the gizmo has an
        // animator.
        IfHasAnim = true;
        base.InitialGizOnSpawned();
        // Gives the animation event component a back reference to this bomb.
        MyAnimEvent.GetComponent<DragonBombAnimEvent>().MyDragonBomb = this;
    }

    public override void InitGizOnGetRelatedObj(BasicAvatar owner)
    {
        base.InitGizOnGetRelatedObj(owner);
        // The owner-bound passive ability provides the single-projectile launch used in
        // SpawnMeleePro.
        MyLaunchProPAb.InitByLocPrefab<BasicAvatar>(MyOwner);

        ActSinglePro = MyLaunchProPAb.MainAction.GetComponent<AbActLaunchSinglePro>();

        // Resets the countdown for each new use of the pooled bomb.
        passedTime = 0f;
    }

    /// <summary>
    /// 获取相关参数
    /// </summary>
    public void GetRelativeData(AbActSpawnAttachedBomb abAct, BasicAvatar targetAva)
    {
        MyAbAct = abAct;

        AttachedAva = targetAva;
    }

    protected override void Update()
    {
        base.Update();

        switch (BombState)
        {
            case StateOfBomb.Attaching:
                break;
            case StateOfBomb.Waiting:
                // Time counts only in Waiting. With DelayTime 2, the first frame at which the
                // total reaches 2 explodes it.
                passedTime += Time.deltaTime;
                if(passedTime >= DelayTime)
                {
                    passedTime = 0;
                    DragonBombExplore();
                }
                break;
        }

        if (AttachedAva)
        {
            // One above the avatar's order keeps the bomb drawn on top of it.
            UpdateSpriteRenderSort(AttachedAva.BaseSprite.sortingOrder + 1);

            // This path suspends the ability and plays the animation, but does not set Explode or
            // call OnTheBombExplored.
            if (AttachedAva.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
            {
                MyAbAct.SuspendAction();
                GizAnimator.SetTrigger("Explode");
            }
        }
    }

    protected void DragonBombExplore()
    {
        BombState = StateOfBomb.Explode;
        GizAnimator.SetTrigger("Explode");

        MyAbAct.OnTheBombExplored(this);
    }

    public void EnterWaitingState()
    {
        BombState = StateOfBomb.Waiting;
    }

    public void SpawnMeleePro()
    {
        ActSinglePro.ReadyToExeAction();

        if (ActSinglePro.SpawnedPro)
        {
            // The projectile points along the bomb's own right axis.
            ActSinglePro.SpawnedPro.SetTowardVec(transform.right);

            MyAbAct.RecordBombSpawnedMeleePro(ActSinglePro.SpawnedPro);
        }
    }

    public void EndMeleePro()
    {
        // No-op if no projectile was spawned. Otherwise it ends naturally and the ability stops
        // tracking it.
        if (ActSinglePro.SpawnedPro)
        {
            ActSinglePro.SpawnedPro.EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
            MyAbAct.IgnoreBombSpawnedMeleePro(ActSinglePro.SpawnedPro);
        }
    }

    public enum StateOfBomb
    {
        Attaching,
        Waiting,
        Explode
    }

    public override void DetachFromTargetAva()
    {
        // Detaching counts as an explosion.
        DragonBombExplore();
    }
}
