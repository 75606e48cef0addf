/*
 * Air-strike marker. GetRelativeData supplies the ability, landing point and side. StartToStrike
 * then places the marker up and to one side of the target, faces it toward the target and eases it
 * down with DOTween. On landing it explodes at once or after DelayExpTime, counted in Update.
 * Exploding plays "Explode" and zeroes rotations; the melee projectile is started and ended
 * through StartMeleePro and EndMeleePro.
 */
using UnityEngine;
using DG.Tweening;

//空袭引导
public class GizAirStrike : BasicGizmos
{
    protected float ActualLandTime;
    protected Vector3 StrikeStartPos;
    protected Vector3 TargetLandPos;
    /// <summary>
    /// Only 0 flips the offset left; any other value goes right.
    /// </summary>
    protected int FlyTowardIndex;       //0= Left ,1 = Right
    [HideInInspector]
    public StateOfStrike StrikeState;
    [Tooltip("落地爆炸方式")]
    public TypeOfLandExplosion LandExplosionType;
    protected float PassedDelayTime;


    protected AbActSpawnAirStrikeGiz MyAbAct;
    [Tooltip("产生爆炸Pro的PAb")]
    public BasicPassiveAbility MyLaunchProPAb;
    protected AbActLaunchSinglePro ActSinglePro;



    [Header("空袭物")]
    [Tooltip("降落基础时间")]
    public float LandBaseTime = 0.8f;
    [Tooltip("开始基准高度")]
    public float StartBaseHeight = 10;
    [Tooltip("初始位置偏移角度区间01")]
    public float OffsetAngle01 = 45F;
    [Tooltip("初始位置偏移角度区间02")]
    public float OffsetAngle02 = 25F;
    [Tooltip("延迟爆炸时间")]
    public float DelayExpTime = 2;


    /// <summary>
    /// Restores the sprite's 90° local rotation that StartExplode zeroed.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();

        //调整旋转的正常化
        BaseSprite.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f ,90f));
    }

    protected override void InitialGizOnSpawned()
    {
        base.InitialGizOnSpawned();

        MyAnimEvent.GetComponent<AirStrikeGizAnimEvent>().MyAS = this;
    }

    public override void InitGizOnGetRelatedObj(BasicAvatar owner)
    {
        base.InitGizOnGetRelatedObj(owner);
        MyLaunchProPAb.AssignRelativeObj<BasicAvatar>(MyOwner);

        ActSinglePro = MyLaunchProPAb.MainAction.GetComponent<AbActLaunchSinglePro>();
        // ActSinglePro lives on MainAction, so StartMeleePro can read the projectile it spawned.
        ActSinglePro.TotalInitAbAction(MyLaunchProPAb);
    }
    /// <summary>
    /// 获得该引导物的自带信息
    /// </summary>
    public void GetRelativeData(AbActSpawnAirStrikeGiz abAct, Vector3 landPos, int towardIndex)
    {
        MyAbAct = abAct;
        TargetLandPos = landPos;
        FlyTowardIndex = towardIndex;
    }

    public void StartToStrike()
    {
        //初始高度
        float OffsetHeight = StartBaseHeight + Random.Range(-StartBaseHeight * 0.12f,StartBaseHeight * 0.2f);
        //确定初始位置
        StrikeStartPos = TargetLandPos + new Vector3(0f, OffsetHeight, 0f);
        //确定左右偏移角度区间
        float ArcAngle = Random.Range(OffsetAngle02,OffsetAngle01);
        //计算初始位置
        float OffsetX = OffsetHeight * Mathf.Tan(ArcAngle * Mathf.Deg2Rad);
        //如果是向左飞行 则取负
        if(FlyTowardIndex == 0)
        {
            OffsetX *= -1f;
        }
        StrikeStartPos += new Vector3(OffsetX, 0, 0);

        //计算降落用时
        ActualLandTime = LandBaseTime * (ArcAngle / 25f);
        if(ActualLandTime < 0.3f)
        {
            ActualLandTime = 0.3f;
        }
        else if (ActualLandTime > 1.5f)
        {
            ActualLandTime = 1.5f;
        }

        //移动到起始位置
        transform.position = StrikeStartPos;

        //描述朝向
        Vector3 flyToward = (TargetLandPos - transform.position).normalized;
        AssignTowardVec(flyToward);

        //开始移动
        FlyToTheDesitnation();
    }

    protected void FlyToTheDesitnation()
    {
        StrikeState = StateOfStrike.Flying;
        // InSine starts slow and speeds up toward the ground.
        transform.DOMove(TargetLandPos, ActualLandTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            //Tween完成后满足条件
            OnLand();
        });
    }

    protected void OnLand()
    {
        StrikeState = StateOfStrike.Landed;
        switch (LandExplosionType)
        {
            case TypeOfLandExplosion.Immediate:
                StartExplode();
                break;
            // Stays in Landed; Update counts the delay.
            case TypeOfLandExplosion.DelayByTime:
                break;
        }
    }

    protected void StartExplode()
    {
        StrikeState = StateOfStrike.Exploding;
        GizAnimator.SetTrigger("Explode");

        // Zeroed so the explosion animation plays upright.
        BaseSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
        transform.rotation = Quaternion.Euler(Vector3.zero);

    }

    protected override void Update()
    {
        base.Update();
        switch (StrikeState)
        {
            case StateOfStrike.Landed:
                switch (LandExplosionType)
                {
                    case TypeOfLandExplosion.Immediate:
                        break;
                    case TypeOfLandExplosion.DelayByTime:
                        // Reset on explosion so the next landing counts from zero.
                        PassedDelayTime += Time.deltaTime;

                        if(PassedDelayTime >= DelayExpTime)
                        {
                            PassedDelayTime = 0f;
                            StartExplode();
                        }
                        break;
                }
                break;
        }
    }

    public void StartMeleePro()
    {
        MyLaunchProPAb.MainAction.ReadyToExeAction();
        // Records the projectile only if one was spawned.
        if(ActSinglePro.SpawnedPro)
        {
            MyAbAct.RecordBombSpawnedMeleePro(ActSinglePro.SpawnedPro);
        }
    }

    public void EndMeleePro()
    {
        if (ActSinglePro.SpawnedPro)
        {
            ActSinglePro.SpawnedPro.EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
            MyAbAct.IgnoreBombSpawnedMeleePro(ActSinglePro.SpawnedPro);
        }
    }

    public enum StateOfStrike
    {
        Null,
        Flying,
        Landed,
        Exploding
    }

    public enum TypeOfLandExplosion
    {
        Immediate,
        DelayByTime
    }
}
