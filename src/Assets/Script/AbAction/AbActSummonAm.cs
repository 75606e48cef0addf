/*
 * Summons automata for the player, either one per run or several in a row separated by
 * SummonBreakTime, until a target count or a cap on living summons is reached. Each summon goes
 * through SummonOneAm, which spawns via the player's automaton manager and records the result in a
 * per-run list and a list of living summons. It then raises EachAmSummonedEvent, adjusts rotation,
 * may add weapon heat, and plays the effect and sound. OnSpawnedAmDespawn shrinks the living list,
 * which frees room under MaxNumOfThisAm. The repeated mode sets its own running state and calls
 * CompleteAction when its coroutine ends, while failure or suspension stops it without completing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class AbActSummonAm : BasicAbAction
{
    public delegate void OnEachAmSummoned();
    public event OnEachAmSummoned EachAmSummonedEvent;



    public enum TypeOfSummon
    {
        JustOne,
        OneByOneUntilNum,
    }
    public enum TypeOfDefDirection
    {
        Default,
        SameAsBornPos,
        Custom,
    }

    [Header("召唤无人机")]
    [Tooltip("召唤方式")]
    public TypeOfSummon SummonType;

    [Tooltip("要召唤的无人机预制体")]
    public GameObject TheAmPrefab;
    [Tooltip("是否重新指定出生位置")]
    public bool IfReplaceBornPlace;
    [Tooltip("指定的出生位置")]
    public Transform AssignedBornPos;

    [Tooltip("无人机朝向修正方式")]
    public TypeOfDefDirection DirectionType;

    [Tooltip("自定义朝向")]
    public Vector3 CustomDirection;

    [Tooltip("是否始终保持Y轴处于1/4象限")]
    public bool AlwaysKepYAixUp;

    [Tooltip("是否有个数限制")]
    public bool IfLimitNum;
    [Tooltip("同时间存在的该种无人机数量限制")]
    public int MaxNumOfThisAm=3;
    /// <summary>
    /// Loop flag for KeepSummonUntilNum, recomputed by CheckCanContinSummon before the loop starts
    /// and after each summon.
    /// </summary>
    protected bool CanContinSummonAm;

    [HideInInspector]
    public Automata SpawnedAMThisTime;

    [Header("特效相关")]
    [Tooltip("召唤特效预制体")]
    public GameObject SummonEffectPre;
    [Tooltip("特效层级")]
    public TypeOfEffectRenderSort RenderSortType=TypeOfEffectRenderSort.CoverOwner;
    [Tooltip("特效生成位置")]
    public Transform EffectPos;
    [Tooltip("特效朝向是否需要与生成位置相同")]
    public bool EffectRotToPosDir;

    [Tooltip("是否需要保持特效Y轴朝向1/4象限")]
    public bool AlwaysKeepEffectYUp;

    [Header("音效相关")]
    [Tooltip("召唤音效Prefab")]
    public GameObject SummonSFXPre;
    protected SoundEffectObj SummonSFX;

    /// <summary>
    /// //以下三个参数是多次召唤的
    /// 目标召唤总数
    /// </summary>
    [Tooltip("目标召唤个数")]
    public int TargetSummonNum=1;
    //召唤间隔时间
    [Tooltip("召唤间隔时间")]
    public float SummonBreakTime=0.2f;
    /// <summary>
    /// Automata spawned in the current run; cleared at the start of every ExecuteAction and
    /// compared against TargetSummonNum.
    /// </summary>
    [HideInInspector]
    public List<Automata> SpawnedAmListThisTime = new List<Automata>();
    /// <summary>
    /// Kept across runs; entries leave only through OnSpawnedAmDespawn, so this is what the cap in
    /// CheckSpecificExtraCond and CheckCanContinSummon counts.
    /// </summary>
    [HideInInspector]
    public List<Automata> SummonedAndAliveAmList = new List<Automata>();//在活的被召唤的无人机

    protected override void OnDespawned()
    {
        base.OnDespawned();

        // Drops every subscriber so none stays attached after despawn.
        EachAmSummonedEvent = null;
    }
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnSummonAM;
    }

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();


        if (SummonType== TypeOfSummon.OneByOneUntilNum)
        {
            if (IfLimitNum)
            {//限制生成数量
                // Raises the cap to at least the target so that one run can reach its count; for
                // example, cap 3 and target 5 makes the cap 5.
                if (MaxNumOfThisAm < TargetSummonNum)
                {
                    MaxNumOfThisAm = TargetSummonNum;
                }
            }

        }

    }

    protected override bool CheckSpecificExtraCond()
    {

        bool hasProb = false;
        if (MyPlayer&& TheAmPrefab)
        {//有玩家持有者

            if (IfLimitNum)
            {//启用数量限制

                // Counts living summons from earlier runs too, so once the cap is reached the
                // action cannot start until one of them despawns.
                if (SummonedAndAliveAmList.Count < MaxNumOfThisAm)
                {//当前生成的数量小于发射目标数量
                    hasProb = true;
                }



            }
            else
            {//不限数量
                hasProb = true;
            }

        }

        return hasProb;
    }

    protected override void ExecuteAction()
    {
        SpawnedAMThisTime = null;
        SpawnedAmListThisTime.Clear();

        switch (SummonType)
        {
            case TypeOfSummon.JustOne:
                SummonOneAm();
                break;

            case TypeOfSummon.OneByOneUntilNum:
                //CompleteAction()是人工执行的
                //在运行异步函数前就先执行在（在异步函数外）状态标识为Running更为安全
                CheckCanContinSummon();
                // The flag must already be set here, since the loop tests it before its first
                // summon.
                StartCoroutine(KeepSummonUntilNum());
                break;

            default:break;
        }
    }

    protected void SummonOneAm()
    {
        SpawnedAMThisTime = MyPlayer.AMManager.SpawnTheAutomata<AbActSummonAm>(TheAmPrefab, this);
        // The position is replaced only when both the flag and AssignedBornPos are set; otherwise
        // the automaton stays where the manager spawned it.
        if (IfReplaceBornPlace)
        {
            if (AssignedBornPos)
            {
                SpawnedAMThisTime.transform.position = AssignedBornPos.position;
            }
        }

        SpawnedAmListThisTime.Add(SpawnedAMThisTime);
        SummonedAndAliveAmList.Add(SpawnedAMThisTime);

        //触发召唤委托
        if (EachAmSummonedEvent != null)
        {
            EachAmSummonedEvent();
        }

        if (SpawnedAMThisTime)
        {//生成的无人机存在

            //修改朝向
            switch (DirectionType)
            {
                case TypeOfDefDirection.Default:
                    break;

                case TypeOfDefDirection.SameAsBornPos:
                    SpawnedAMThisTime.transform.rotation = AssignedBornPos.rotation;
                    break;

                case TypeOfDefDirection.Custom:
                    SpawnedAMThisTime.transform.rotation = Quaternion.Euler(CustomDirection);
                    break;

                default:break;
            }

            if (AlwaysKepYAixUp)
            {
                // A negative up.y means the automaton is upside down; turning 180 degrees about
                // its own x axis flips up the other way, so its y becomes positive.
                if (SpawnedAMThisTime.transform.up.y < 0)
                {
                    SpawnedAMThisTime.transform.Rotate(new Vector3(180.0f, 0.0f, 0.0f));//绕x轴旋转180°
                }
            }



            //修改武器热量
            if (RelativeAb)
            {
                if (RelativeAb.AbilityTotalType == BasicAbility.TotalTypeOfAbility.WeaponFireAb)
                {
                    BasicWeaponFireAb b = this.RelativeAb as BasicWeaponFireAb;
                    if (b)
                    {
                        // Heat rises only when the owning ability is a weapon fire ability whose
                        // current fire action is this one.
                        if (b.CurrentFireAct == this)
                        {
                            if (RelativeWeapon)
                            {
                                RelativeWeapon.IncreaseHeat();
                            }
                        }
                    }
                }
            }



            //召唤特效
            if (SummonEffectPre)
            {

                if (EffectPos)
                {
                    SpawnEffectAtSpecPos(SummonEffectPre, EffectPos, RenderSortType);

                    if (EffectRotToPosDir)
                    {
                        m_SpawnedEffectObj.transform.rotation = EffectPos.rotation;
                        if (AlwaysKeepEffectYUp)
                        {
                            if (m_SpawnedEffectObj.transform.up.y < 0)
                            {
                                m_SpawnedEffectObj.transform.Rotate(new Vector3(180.0f, 0.0f, 0.0f));//绕x轴旋转180°
                            }
                        }

                    }

                }
                else
                {
                    // Without EffectPos the effect spawns at the new automaton's transform, and
                    // the rotation options above are not applied.
                    SpawnEffectAtSpecPos(SummonEffectPre, SpawnedAMThisTime.transform, RenderSortType);
                }


            }

            if (SummonSFXPre)
            {
                SummonSFX = AudioManager.PlaySoundEffect(SummonSFXPre, SpawnedAMThisTime.transform.position);
                SummonSFX.AssignPlayType(SoundEffectObj.TypeOfPlay.Once);
            }




        }
    }

    protected IEnumerator KeepSummonUntilNum()
    {
       AbActionState= StateOfAbAction.Running;
        while (CanContinSummonAm)
        {
            SummonOneAm();
            CheckCanContinSummon();
            // The wait also follows the final summon; with target 3 and a 0.2 second break,
            // completion comes about 0.6 seconds after the first summon.
            yield return new WaitForSeconds(SummonBreakTime);
        }
        AbActionState = StateOfAbAction.ReadyOrFinished;
        CompleteAction();
    }

    protected void CheckCanContinSummon()
    {
        CanContinSummonAm = false;

        // Continues while this run is short of TargetSummonNum and, when capped, living summons
        // stay under MaxNumOfThisAm; for example, target 3, cap 5 and 4 already alive stops after
        // one summon.
        if (SpawnedAmListThisTime.Count < TargetSummonNum)
        {
            CanContinSummonAm = true;

            if (IfLimitNum)
            {//有数量限制
                if (SummonedAndAliveAmList.Count < MaxNumOfThisAm)
                {//还能召唤新的无人机
                    CanContinSummonAm = true;
                }
                else
                {
                    CanContinSummonAm = false;
                }
            }
        }
    }

    public override void FailureAction()
    {
        // StopAllCoroutines ends the summoning loop early, so CompleteAction is not called on this
        // path.
        StopAllCoroutines();
        AbActionState = StateOfAbAction.ReadyOrFinished;
    }

    public override void SuspendAction()
    {
        StopAllCoroutines();
        AbActionState = StateOfAbAction.ReadyOrFinished;
    }

    /// <summary>
    /// Removing an entry frees a slot under MaxNumOfThisAm; an automaton not in the list is
    /// ignored.
    /// </summary>
    public void OnSpawnedAmDespawn(Automata am)
    {
        if (SummonedAndAliveAmList.Contains(am))
        {
            SummonedAndAliveAmList.Remove(am);
        }
    }




}
