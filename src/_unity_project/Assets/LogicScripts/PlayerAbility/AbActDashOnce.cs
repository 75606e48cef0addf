/*
 * Runs a one-shot dash for an avatar. A precondition check picks the dash direction, then
 * ExecuteAction turns the avatar, starts the displacement, and spawns the optional trail and
 * sound. StartDashDisplace launches the DoCurveSpdDisplace coroutine, which tweens DashVelocity in
 * two stages. While BeingDashFlag is set, FixedUpdate writes DashVec * DashVelocity to the owner's
 * rigidbody every physics step. Normal completion and StopDashMovingOnce clean up the same shared
 * state: the movement ban, the unstoppable buff and the trail effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;
public class AbActDashOnce : BasicAbAction
{
    public enum VecTypeOfDash//表示dash direction类型的枚举类型
    {
        OwnerCurAimVec,//角色当前所瞄准的方向
        CursorVec,//角色到当前鼠标位置的方向
        CustomAssigned,//单独设置一个方向值
        ByOutside,//是由外部手动设置的方向
        SameWithRelateDashAct,//与relateDash act相同的方向
    }
    public enum TypeOfSpawnTrail//表示生成trail effect模式的枚举类型
    {
        AtOwnerSpecPos,//生成在Owner的某个特定位置，根据AttachPos来定
        AtAssignedPos,//生成在指定位置，位置数据在AssignedTrailPos
    }
    public enum AttachPosOfTrailEffect//表示附着effect在角色身上的位置的枚举类型
    {
        AtBottom,AtCenter,
    }
    [Header("单次冲刺行为")]
    [Tooltip("dash方向类型")]
    public VecTypeOfDash DashVecType;
    [Tooltip("dash自定义方向")]
    public Vector3 CustomDashVec;
    [Tooltip("关联的Dash Act")]
    public AbActDashOnce RelatedDashAct;
    [Tooltip("Dash方向是否取反")]
    public bool IfOppositeDashVec;
    [Tooltip("Dash方向是否做偏移")]
    public bool HasOffsetAngle;
    [Tooltip("Dash偏移角度")]
    public float OffsetAngle;
    [Tooltip("dash初速度")]
    public float DashV1;
    [Tooltip("dash v1持续时间")]
    public float DashTime1;
    [Tooltip("dash减速阶段速度")]
    public float DashV2;
    [Tooltip("是否不可阻挡")]
    public bool IsUnstoppable;

    [HideInInspector]
    public GameObject HitBackBehavLimBuffPre;
    [HideInInspector]
    public GameObject UnStoppableBuffPre;
    protected Coroutine m_DashMoveCoro;
    protected Buff m_BehavLimBuffByDash;
    protected Buff m_UnStoppableBuffByDash;
    /// <summary>
    /// Raw direction picked by CheckSpecificExtraCond or set from outside; the direction actually
    /// driven each physics step is the normalized copy in DashVec.
    /// </summary>
    [HideInInspector]
    public Vector3 TheDashVec;
    /// <summary>
    /// True from the start of DoCurveSpdDisplace until the dash ends or is stopped; FixedUpdate and
    /// StopDashMovingOnce both read it.
    /// </summary>
    [HideInInspector]
    public bool BeingDashFlag;
    [HideInInspector]
    public bool NeedFaceToDashVec;
    protected Vector3 DashVec;
    /// <summary>
    /// Current speed, overwritten by the stage tweens; FixedUpdate multiplies DashVec by it.
    /// </summary>
    protected float DashVelocity = 8f;
    protected Tweener DashTwStage1;//阶段1的twener
    /// <summary>
    /// Target speed at the end of stage 1; StartDashDisplace sets it per dash and normal completion
    /// resets it to 3.
    /// </summary>
    protected float DashStage2V = 3f;
    protected float DashStage2Time = 0.3f;
    protected Tweener DashTwStage2;//阶段2的twener
    
    [Header("尾迹特效相关")]
    [Tooltip("尾迹特效")]
    public GameObject TrailEffectPre;
    [Tooltip("尾迹特效是否朝向dash方向")]
    public bool IfTrailTowardDashVec = true;
    protected EffectAnimObj TrailEffect;//当前生成的effect
    public TypeOfSpawnTrail SpawnTrailType;
    [Tooltip("在Owner特定位置")]
    public AttachPosOfTrailEffect AttachPosType;
    [Tooltip("指定的尾迹位置")]
    public Transform AssignedTrailPos;

    [Header("音效相关")]
    [Tooltip("dash一次性音效Pre")]
    public GameObject DashSFXPre;
    protected SoundEffectObj DashSFX;//当前生成的sound effect
    
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        // CursorVec can only be read from a player, so that mode additionally requires a player
        // owner.
        IfNeedAvaOwner = true;
        if(DashVecType == VecTypeOfDash.CursorVec)
        {
            IfNeedPlayerOwner = true;
        }
        HitBackBehavLimBuffPre = BuffPrefabBase.Instance.HitBackBehavLimBuffPre;
        UnStoppableBuffPre = BuffPrefabBase.Instance.UnStoppableBuffPre;
    }
    //播放者可以选择自己设置想要做dash的方向数据
    public void AssignTheDashVec(Vector3 vec)
    {
        TheDashVec = vec;
    }
    public Vector3 GetDashVecThisTime()
    {
        return TheDashVec;
    }
    protected override bool CheckSpecificExtraCond()
    {
        bool result = true;
        //决定dash方向
        switch (DashVecType)
        {
            case VecTypeOfDash.OwnerCurAimVec:
                if(MyPlayer)
                {
                    TheDashVec = MyPlayer.WeaponAimDir;
                }
                else if(MyEnemy)
                {
                    TheDashVec = MyEnemy.CurAimVec;
                }
            break;
            case VecTypeOfDash.CursorVec:
                if(MyPlayer)
                {
                    TheDashVec = MyPlayer.AimTargetDir;
                }
                else
                {
                    result = false;
                }
            break;
            case VecTypeOfDash.CustomAssigned:
                TheDashVec = CustomDashVec;
            break;
            case VecTypeOfDash.ByOutside:
            break;
            case VecTypeOfDash.SameWithRelateDashAct:
            {
                if(RelatedDashAct)
                {
                    TheDashVec = RelatedDashAct.TheDashVec;
                }
                else
                {
                    result = false;
                }
            }
            break;
        }
        //dash方向取反
        if(IfOppositeDashVec)
        {
            TheDashVec *= -1;
        }
        //dash方向是否给予偏移量
        if(HasOffsetAngle)
        {
            float anOffset = UnityEngine.Random.Range(-OffsetAngle,OffsetAngle);
            TheDashVec = Quaternion.AngleAxis(anOffset,Vector3.back) * TheDashVec;
        }
        return result;
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        MyAvaOwner.StopMoving();
        //决定角色朝向
        if(NeedFaceToDashVec)
        {
            // A positive x component faces Right; zero or negative x faces Left, so a purely
            // vertical dash turns the avatar Left.
            float calJudgement = Vector3.Dot(TheDashVec,Vector3.right);
            if(calJudgement > 0)
            {
                MyAvaOwner.AssignAvaToward(BasicAvatar.CharacterToward.Right);
            }
            else
            {
                MyAvaOwner.AssignAvaToward(BasicAvatar.CharacterToward.Left);
            }
        }
        //以特定疾驰方向做冲刺
        StartDashDisplace(this,TheDashVec.normalized,DashV1,DashTime1,DashV2,IsUnstoppable);
        //生成trail effect
        if(TrailEffectPre)
        {
            switch (SpawnTrailType)
            {
                case TypeOfSpawnTrail.AtOwnerSpecPos:
                    // Attach index 2 is used for AtBottom and any other value; only AtCenter maps
                    // to 1.
                    int attachInt = 2;//default 2 at the bottom
                    switch (AttachPosType)
                    {
                        case AttachPosOfTrailEffect.AtCenter:
                        attachInt = 1;
                        break;
                    }
                    TrailEffect = SpawnEffectAttachtoAvaPos(TrailEffectPre,MyAvaOwner,attachInt,TypeOfEffectRenderSort.CoverOwner);
                break;
                case TypeOfSpawnTrail.AtAssignedPos:
                    TrailEffect = SpawnEffectAtSpecPos(TrailEffectPre,AssignedTrailPos,TypeOfEffectRenderSort.CoverOwner);
                    // Parenting makes the trail follow the assigned transform while the dash runs.
                    TrailEffect.transform.SetParent(AssignedTrailPos);
                break;
            }
            TrailEffect.SyncRenderSortWithAnObj(MyAvaOwner,EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
            if(IfTrailTowardDashVec)
            {
                TrailEffect.SetEffectToward(DashVec);
            }
        }
        if(DashSFXPre)
        {
            AudioManager.PlaySoundEffect(DashSFXPre,MyAvaOwner.transform.position);
        }
    }
    protected override void Update()
    {
        base.Update();
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        
        // Velocity is re-applied every physics step, so the tweened DashVelocity takes effect
        // continuously until the flag clears.
        if(BeingDashFlag)
        {
            MyAvaOwner.AssignRigiVelocity(DashVec * DashVelocity);
        }
    }
    /// <summary>
    /// Failure or suspension ends any running dash immediately rather than letting the tweens
    /// finish.
    /// </summary>
    public override void FailureAction()
    {
        base.FailureAction();
        StopDashMovingOnce();
    }
    public override void SuspendAction()
    {
        base.SuspendAction();
        StopDashMovingOnce();
    }
    //制定方向做 dash 的方法
    public virtual void StartDashDisplace<T>(T sourceObj,Vector3 vec,float velocity,float dashTime,float velocity02,bool ifUnstoppable)//用 源对象作为Buff目击者 
    {
        StopDashMovingOnce();
        // The movement ban is keyed by this GameObject and is lifted by RecoverCanMoveByGo in both
        // ending paths.
        MyAvaOwner.BanCanMoveByGo(gameObject);
        if(ifUnstoppable)
        {
            Buff hitBackBuff = MyAvaOwner.SpawnAndAssignBuff(UnStoppableBuffPre,sourceObj,SpecialStateBuff.TypeOfSpecialState.UnStoppable);
            MyAvaOwner.CheckBuffAndAdd(hitBackBuff);
            m_UnStoppableBuffByDash = hitBackBuff;
        }

        // Clamps the stage-2 speed into [3, velocity]. With velocity 10, an input of 1 becomes 3
        // and an input of 15 becomes 10. When velocity itself is below 3, DoCurveSpdDisplace
        // lowers it again to velocity.
        if(velocity02 < 3f)
        {
            velocity02 = 3f;
        }
        else if(velocity02 > velocity)
        {
            velocity02 = velocity;
        }
        DashStage2V = velocity02;
        m_DashMoveCoro = StartCoroutine(DoCurveSpdDisplace(vec.normalized,velocity,dashTime));
    }
    /// <summary>
    /// Stage 1 eases from velocity down to DashStage2V over time; stage 2 eases to 0 over
    /// DashStage2Time. For example, velocity 12, time 0.2 and stage-2 speed 5 give 12→5 in 0.2 s,
    /// then 5→0 in 0.3 s, for a 0.5 s dash.
    /// </summary>
    public virtual IEnumerator DoCurveSpdDisplace(Vector3 vec,float velocity,float time)
    {
        BeingDashFlag = true;
        DashVec = vec;
        DashVelocity = velocity;
        if(DashVelocity < DashStage2V)
        {
            DashStage2V = DashVelocity;
        }
        //stage 1 of dash 
        DashTwStage1 = DOTween.To(() => DashVelocity,x => DashVelocity = x,DashStage2V,time).SetEase(Ease.InSine);
        yield return new WaitForSeconds(time);
        //stage 2 of dash
        DashTwStage2 = DOTween.To(() => DashVelocity,x => DashVelocity = x,0f,DashStage2Time).SetEase(Ease.InSine);
        yield return new WaitForSeconds(DashStage2Time);
        
        // Zeroes the rigidbody so no leftover speed carries past the dash, then restores the
        // defaults for the next dash.
        MyAvaOwner.AssignRigiVelocity(Vector3.zero);
        BeingDashFlag = false;
        DashStage2V = 3f;
        DashStage2Time = 0.3f;
        MyAvaOwner.RecoverCanMoveByGo(gameObject);
        if(m_UnStoppableBuffByDash)
        {
            MyAvaOwner.RemoveBuffByIns(m_UnStoppableBuffByDash,Buff.TypeOfEnding.BeSuspended);
            m_UnStoppableBuffByDash = null;
        }
        // Cleared so StopDashMovingOnce does not try to stop a coroutine that has already
        // finished.
        m_DashMoveCoro = null;

        //降低Trail Effect的alpha值，过一会后消失
        if(TrailEffect)
        {
            TrailEffect.DisappearSelf();
            TrailEffect = null;
        }
    }
    public virtual void StopDashMovingOnce()
    {
        // Returns early when no dash is running, so repeated failure or suspend calls are harmless
        // no-ops.
        if(!BeingDashFlag)
        {
            return;
        }
        MyAvaOwner.StopMoving();
        // Kill(false) stops the tweens where they are without jumping DashVelocity to the end
        // values.
        DashTwStage1.Kill(false);
        DashTwStage2.Kill(false);
        BeingDashFlag = false;
        
        if(m_DashMoveCoro != null)
        {
            StopCoroutine(m_DashMoveCoro);
            m_DashMoveCoro = null;
        }
        MyAvaOwner.RecoverCanMoveByGo(gameObject);
        if(m_UnStoppableBuffByDash)
        {
            MyAvaOwner.RemoveBuffByIns(m_UnStoppableBuffByDash,Buff.TypeOfEnding.BeSuspended);
            m_UnStoppableBuffByDash = null;
        }

        //降低Trail Effect的alpha值，过一会后消失
        if(TrailEffect)
        {
            TrailEffect.DisappearSelf();
            TrailEffect = null;
        }
        if(DashSFX)
        {
            DashSFX.StopAndDespawnSFX();
            DashSFX = null;
        }
    }
}
