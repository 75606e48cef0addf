/*
 * Drives a separately animated sprite part that is attached to a BodyEquipment. TheOriginalInit
 * binds the part to its equipment. ReadyToWork then caches the player and engine and moves the
 * part from Inactive to Idle. Weapon-attack or heat-dissipation triggers play a named work state
 * only while the part is not Working, and EndWorkAnim returns to the idle state chosen by
 * SwitchAnimState. The switch-animation enter and exit callbacks flip WorkState and
 * SwitchAnimState. Each frame, Update caches the state info that the tag checks read, and
 * LateUpdate keeps the sprite drawn one order above the equipment sprite.
 */
using DG.Tweening;
using Pixeye.Unity;
using UnityEngine;

//Equip部位的独立行为动画播放及特殊行为控制
public class IndependentPartComp : MonoBehaviour
{
    //装载在它身上的装备
    public BodyEquipment RelativeBE;
    //装载它的装备的玩家
    protected Player RelativeP;
    //装载它的装备的玩家的引擎
    [HideInInspector]
    public BasicEngine RelativeEngine;

    /// <summary>
    /// Inactive after unload; Idle after ReadyToWork, after EndWorkAnim or when a switch animation
    /// exits; Working during a work animation or a switch animation.
    /// </summary>
    public enum StateOfWork { Inactive , Idle , Working}
    public StateOfWork WorkState;

    [Tooltip("需控制的主体部分")]
    public GameObject MainPartObj;

    public Animator MyAnimator;
    [HideInInspector]
    public AnimatorStateInfo AnimInfo;

    public SpriteRenderer MySpriteRenderer;
    [HideInInspector]
    public SpriteCustomRender SpriteCR;
    [HideInInspector]
    public EquipIndePartAnimEvent EIndePartAnimEvent;

    public BasicBEActiveAb.StateOfSwitchAnim SwitchAnimState;

    [Foldout("被玩家操作触发的 动画", true)]
    [Tooltip("玩家武器攻击操作触发的")]
    public string WorkAnimNameTriByWeaponAtk;
    [Foldout("被玩家操作触发的 动画", false)]
    [Tooltip("玩家主动散热操作触发的")]
    public string WorkAnimNameTriByDissHeat;

    //当前执行的部位独立工作动画（用于切换渲染Layer时中断，避免Exit方法无法执行）
    [HideInInspector]
    public string SNameOnWorkExecute;

    [Tooltip("需要同步的挂点")]
    public Transform FixedPoint;

    //当前朝向
    [HideInInspector]
    public Vector3 CurTowardVec = Vector3.right;

    /// <summary>
    /// The calls below address the Animator by these strings, so each one must match a parameter or
    /// state name in the part's controller.
    /// </summary>
    protected string EnterTransAnimBoolName = "Transform";
    protected string FireBoolName = "Fire";
    protected string FireRateParaName = "FireSpdRate";
    protected string IdleAnimSName = "Idle";
    protected string SwithedIdleAnimSName = "SwitchedIdle";
    protected string IdleAnimStateTag = "Idle";

    public virtual void TheOriginalInit(BodyEquipment be)
    {
        RelativeBE = be;
        // The part's sort order is one above the equipment sprite, so equipment at order 5 draws
        // the part at 6. LateUpdate reapplies this every frame.
        UpdateRenderSort(RelativeBE.MySpriteRender.sortingOrder + 1);

        SpriteCR = MySpriteRenderer.gameObject.GetComponent<SpriteCustomRender>();

        // Both components are looked up on the sprite renderer's GameObject, not on this
        // component's own GameObject.
        EIndePartAnimEvent = MySpriteRenderer.gameObject.GetComponent<EquipIndePartAnimEvent>();
        EIndePartAnimEvent.InitAnimEvent(be);

        UpdateRenderSort(RelativeBE.MySpriteRender.sortingOrder + 1);
    }

    public virtual void SetLockedState()
    {

    }

    public virtual void ReadyToWork()
    {
        WorkState = StateOfWork.Idle;
        // RelativeP and RelativeEngine are only filled here, so code that uses them depends on
        // ReadyToWork having been called first.
        RelativeP = RelativeBE.RelativePlayer;
        RelativeEngine = RelativeP.EngineMode;
        MyAnimator.SetFloat(FireRateParaName, 1);
    }

    public virtual void OnMyBEUnloaded()
    {
        WorkState = StateOfWork.Inactive;
    }

    public virtual void ToggleShow(bool toggle)
    {
        MainPartObj.SetActive(toggle);
    }

    protected virtual void Start()
    {
        
    }

    public virtual void OnFlipBody(BasicAvatar.CharacterToward toward)
    {
        switch (toward)
        {
            case BasicAvatar.CharacterToward.Left:
                {
                    // Only Left and Right change the vector. Any other facing keeps the previous
                    // value.
                    CurTowardVec = Vector3.left;
                }
                break;
            case BasicAvatar.CharacterToward.Right:
                {
                    CurTowardVec = Vector3.right;
                }
                break;
        }
    }

    protected virtual void Update()
    {
        // While the equipment is Locked, AnimInfo is not refreshed, so tag checks keep reading the
        // last cached state.
        if (RelativeBE.TotalState == Equipment.EquipmentState.Locked)
        {
            return;
        }

        if (MyAnimator.isActiveAndEnabled)
        {
            // Only layer 0 is sampled.
            AnimInfo = MyAnimator.GetCurrentAnimatorStateInfo(0);
        }
    }

    protected virtual void LateUpdate()
    {
        UpdateRenderSort(RelativeBE.MySpriteRender.sortingOrder + 1);
    }

    public virtual void SyncWithFixedPoint()
    {
        transform.localPosition = FixedPoint.localPosition;
    }

    public virtual void UpdateRenderSort(int index)
    {
        MySpriteRenderer.sortingOrder = index;
    }

    //检查当前动画是否是#的tag的状态
    public bool CheckAnimIsInTag(string tagName)
    {
        // The result comes from AnimInfo cached in Update, not from a fresh animator query, so it
        // reflects the state as of this frame's Update.
        if (!MyAnimator)
        {
            return false;
        }
        bool result = false;
        if (AnimInfo.IsTag(tagName))
        {
            result = true;
        }

        return result;
    }

    //检查动画处于Idle状态
    public bool CheckAnimIsIdleTag()
    {
        return CheckAnimIsInTag(IdleAnimStateTag);
    }

    //播放状态动画
    public virtual void PlayTargetStateAnim(string sName, float process)
    {
        if (MyAnimator == null)
        {
            return;
        }
        if (sName == string.Empty)
        {
            return;
        }

        // process is normalized time. 0 starts the state from its first frame and 0.5 starts it
        // halfway through.
        MyAnimator.Play(sName, 0, process);
    }

    //切换动画过渡状态
    public virtual void PlayTargetAnimBoolCondit(string bName, bool toggle)
    {
        if (MyAnimator == null)
        {
            return;
        }
        if (bName == string.Empty)
        {
            return;
        }

        MyAnimator.SetBool(bName, toggle);
    }

    public virtual void TriggerWorkAnimByWeaponAtk()
    {
        // A trigger that arrives while Working is ignored, so a running work animation is not
        // restarted.
        if (WorkState == StateOfWork.Working)
        {
            return;
        }
        ExecuteWorkByAnim(WorkAnimNameTriByWeaponAtk);
    }
    public virtual void TriggerWorkAnimByDissHeat()
    {
        if (WorkState == StateOfWork.Working)
        {
            return;
        }
        ExecuteWorkByAnim(WorkAnimNameTriByDissHeat);
    }

    public virtual void ExecuteWorkByAnim(string sName)
    {
        if (MyAnimator == null)
        {
            return;
        }

        // EndWorkAnim does nothing unless the part is Working. When ExecuteWorkByAnim is called
        // directly during work, the part first drops back to idle and then the new state plays.
        EndWorkAnim();
        WorkState = StateOfWork.Working;
        PlayTargetStateAnim(sName, 0); 
        SNameOnWorkExecute = sName;

    }

    protected void BackToIdleAnim()
    {
        // In PositiveSwitch or NegativeSwitch no idle state is played, so the transition animation
        // keeps running.
        switch (SwitchAnimState)
        {
            case BasicBEActiveAb.StateOfSwitchAnim.Origin:
                {
                    PlayTargetStateAnim(IdleAnimSName, 0);
                }
                break;
            case BasicBEActiveAb.StateOfSwitchAnim.SwitchedState:
                {
                    PlayTargetStateAnim(SwithedIdleAnimSName, 0);
                }
                break;
        }
    }



    public virtual void EndWorkAnim()
    {
        if (WorkState != StateOfWork.Working)
        {
            return;
        }

        WorkState = StateOfWork.Idle;
        BackToIdleAnim();

    }

    public virtual void OnEnterPositiveSwitchAnim()
    {
        // Setting Working here makes the trigger methods ignore input during the transition.
        WorkState = StateOfWork.Working;
        SwitchAnimState = BasicBEActiveAb.StateOfSwitchAnim.PositiveSwitch;
    }
    public virtual void OnExitPositiveSwitchAnim()
    {
        WorkState = StateOfWork.Idle;
        // After a positive switch, BackToIdleAnim plays "SwitchedIdle". After a negative switch,
        // it plays "Idle" again.
        SwitchAnimState = BasicBEActiveAb.StateOfSwitchAnim.SwitchedState;
    }
    public virtual void OnEnterNegativeSwitchAnim()
    {
        WorkState = StateOfWork.Working;
        SwitchAnimState = BasicBEActiveAb.StateOfSwitchAnim.NegativeSwitch;
    }
    public virtual void OnExitNegativeSwitchAnim()
    {
        WorkState = StateOfWork.Idle;
        SwitchAnimState = BasicBEActiveAb.StateOfSwitchAnim.Origin;
    }

    //将BE的主动技能的独立动作触发进行替换
    protected void AssignMyBEAbIndieAnimSName(string sName)
    {
        // If the equipment has no active ability, nothing is replaced.
        if (RelativeBE.MyActiveAbility)
        {
            RelativeBE.MyActiveAbility.ReplaceSkillIndiePAnimSName(sName);
        }
    }

    public virtual void TurnAlpha(float alpha, float time)
    {
        // DOFade tweens the sprite's alpha towards the target value over time seconds.
        MySpriteRenderer.DOFade(alpha, time);
    }
}
