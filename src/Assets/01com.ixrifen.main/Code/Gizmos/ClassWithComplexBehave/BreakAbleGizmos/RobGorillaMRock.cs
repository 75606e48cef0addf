/*
 * Mid-sized rock owned by a gorilla: each time it is spawned it flies by a DOTween move to a
 * random point around where it started, then turns Static and registers itself with the gorilla
 * through OnGetNewReadyMRock. Only while it is Static, a hit from one of the gorilla's melee
 * projectiles (layer 8) picks launch directions from the melee type. It then fires one launch
 * through the first general action for each direction and breaks. Start must have run before any
 * hit or EndLife, because it fills m_Gorilla, SwingAb and LaunchLRockAbAct.
 */
using DG.Tweening;
using Projectile;
using System.Collections.Generic;
using UnityEngine;

//机械大猩猩的中型岩石
public class RobGorillaMRock : BreakAbleGizmos
{
    /// <summary>
    /// Read from MyOwner in Start; StopAndGetReady and EndLife report to it.
    /// </summary>
    protected RobGorilla m_Gorilla;
    protected RobGorillaMeleePro TheMeleePro;
    protected AbActEnemyLaunchPro LaunchLRockAbAct;
    /// <summary>
    /// Supplies the dash vectors that aim the fragments from a Swing01 or Swing02 hit.
    /// </summary>
    protected EnemyAbility.DoubleSwingDash SwingAb;
    [HideInInspector]
    public StateOfMRock MRockState;
    protected Vector3 TargetLandPos;
    /// <summary>
    /// Kept so a later spawn or an early stop can pause the running move.
    /// </summary>
    protected Tweener FlyTw;
    [Tooltip("粒子特效物体")]
    public GameObject ParticleObj;

    [Tooltip("分裂特效Prefab")]
    public GameObject SplitedEffectPre;
    protected EffectAnimObj SplitEffect;


    [Header("机械大猩猩的中型岩石")]
    [Tooltip("")]
    public float MinFlyRadius = 5;
    [Tooltip("")]
    public float MaxFlyRadius = 8;

    [Tooltip("扑倒攻击触发的碎石个数")]
    public int SwoopTriggerNum = 5;
    [Tooltip("挥击触发碎石个数")]
    public int SwingTriggerNum = 3;
    [Tooltip("旋转触发碎石个数")]
    public int RotateTriggerNum = 4;

    //待发射的向量列表
    protected List<Vector3> LaunchVecList = new List<Vector3>();
    [Tooltip("挥击触发的碎石射出的角度范围上限")]
    public float MaxAngleForSwingTrigger = 120F;


    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Reset on every spawn so a pooled rock starts moving again rather than already static.
        MRockState = StateOfMRock.Flying;//飞行状态
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    protected override void Start()
    {
        base.Start();
        m_Gorilla = MyOwner.GetComponent<RobGorilla>();
        SwingAb = m_Gorilla.EnemyAnimEvent.GetComponent<RobGorillaAnimEvent>().DoubleSwingDashAb;

        // The first entry of GeneralActionList is expected to carry the launch action.
        LaunchLRockAbAct = GeneralActionList[0].GetComponent<AbActEnemyLaunchPro>();
    }

    public override void FirstFuncAfterSpawned()
    {
        base.FirstFuncAfterSpawned();

        // Stops a move tween still held from an earlier life before a new one starts.
        if (FlyTw != null)
            FlyTw.Pause();

        //尾迹粒子开始
        ParticleObj.SetActive(true);

        //生成一个偏移量
        Vector3 OffsetNum = new Vector3(UnityEngine.Random.insideUnitCircle.x, UnityEngine.Random.insideUnitCircle.y, 0);

        //选择随机半径
        float FlyRadius = Random.Range(MinFlyRadius, MaxFlyRadius);

        //落点坐标
        TargetLandPos = transform.position + (OffsetNum * FlyRadius);

        // Duration is FlyRadius / MinFlyRadius seconds. On completion, the landed local position
        // becomes the stored origin.
        FlyTw = transform.DOMove(TargetLandPos, 1.0F * (FlyRadius / MinFlyRadius)).OnComplete(() =>
        {
            //tween完成后更新
            m_oriLocPos = transform.localPosition;

            StopAndGetReady();
        });
    }

    protected void StopAndGetReady()
    {
        // Nulling the tween lets a collision stop the rock in mid-flight without a later spawn
        // pausing a dead tween.
        FlyTw.Pause();
        FlyTw = null;

        MRockState = StateOfMRock.Static;
        GizAnimator.SetBool("Static",true);
        ParticleObj.SetActive(false);

        // Without a gorilla the rock still turns static but is never registered.
        if (!m_Gorilla)
            return;

        m_Gorilla.OnGetNewReadyMRock(this);
    }


    protected override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 11)
        {
            // Contact on layer 11 stops a flying rock, except when the other object is another
            // MRock tagged Bunker. Two flying rocks that touch therefore do not halt each other.
            if(MRockState != StateOfMRock.Static && !(other.gameObject.CompareTag("Bunker") && other.gameObject.GetComponent<RobGorillaMRock>()))
                StopAndGetReady();//无论另一个障碍物是什么，都本身停止
        }


        if (MRockState != StateOfMRock.Static)
            return;

        if (other.gameObject.layer == 8)//碎石被猩猩的拳套打碎
        {

            // Follows the hitting collider to its projectile. A melee projectile that is not the
            // gorilla's returns here and the rock stays intact.
            TheMeleePro = other.GetComponent<ProCollider>().RelativePro.GetComponent<RobGorillaMeleePro>();
            if (TheMeleePro == null)
                return;

            //根据近战Pro种类决定喷出方向

            switch (TheMeleePro.GorillaMeleeType)
            {
                case RobGorillaMeleePro.TypeOfGorillaMelee.Swoop:
                    DecideSmashStoneVec(SwoopTriggerNum);
                    break;
                case RobGorillaMeleePro.TypeOfGorillaMelee.Swing01:
                    DecideSwingStoneVec(1);
                    break;
                case RobGorillaMeleePro.TypeOfGorillaMelee.Swing02:
                    DecideSwingStoneVec(2);
                    break;
                case RobGorillaMeleePro.TypeOfGorillaMelee.RotateDash:
                    DecideSmashStoneVec(RotateTriggerNum);
                    break;
            }

            // The action's position and direction are overwritten on each pass, so each
            // ReadyToExeAction uses the vector set just before it.
            for (int i = 0; i < LaunchVecList.Count; i++)
            {
                LaunchLRockAbAct.AssignedLaunchPos = transform;
                LaunchLRockAbAct.AssignedOriVec = LaunchVecList[i];
                LaunchLRockAbAct.ReadyToExeAction();
            }

            //自毁（播放动画后）
            ActuBrokenOnce();//会调用消散
        }
    }

    /// <summary>
    /// 被扑倒时触发喷射物体
    /// </summary>
    protected void DecideSmashStoneVec(int stoneNum)
    {
        // Cleared so only this hit's directions are launched.
        LaunchVecList.Clear();
        for (int i = 0; i < stoneNum; i++)
        {
            //扑倒时随机360度
            float Angle = 360.0F * Random.value;
            // Rotating right about -Z gives a unit vector in the XY plane; an angle of 90 gives
            // (0, -1, 0).
            Vector3 rotatedVector = Quaternion.AngleAxis(Angle, -Vector3.forward) * Vector3.right;

            LaunchVecList.Add(rotatedVector);
        }
    }

    /// <summary>
    /// 挥动时触发喷射物体
    /// </summary>
    protected void DecideSwingStoneVec(int swingIndex)
    {
        LaunchVecList.Clear();

        //更改Forward为挥击方向
        Vector3 forward = Vector3.right;
        // Any index other than 1 or 2 keeps the plain right vector.
        switch (swingIndex)
        {
            case 1:
                forward = SwingAb.DashAct01.TheDashVec;
                break;
            case 2:
                forward = SwingAb.DashAct02.TheDashVec;
                break;
        }

        for (int i = 0; i < SwingTriggerNum; i++)
        {
            // Spread is ±half the range around the dash direction: 120 gives angles from -60 to
            // +60.
            float Angle = (MaxAngleForSwingTrigger / 2.0F) * Random.Range(-1.0F, 1.0F);
            Vector3 rotatedVector = Quaternion.AngleAxis(Angle, -Vector3.forward) * forward;
            LaunchVecList.Add(rotatedVector);
        }
    }

    protected override void ActuBrokenOnce()
    {
        base.ActuBrokenOnce();
        OnBreakDown();
    }

    public override void EndLife()
    {
        base.EndLife();
        // Lets the gorilla drop this rock from its ready set.
        m_Gorilla.OnConsumeMRock(this);
    }

    public enum StateOfMRock//中型岩石的状态
    {
        Flying,//移动
        Static//停止
    }
}
