/*
 * Receives animation events for a piece of body equipment. InitAnimEvent binds the BodyEquipment
 * and casts it to engine and armor views. Skill-release events and positive or negative switch
 * events go to that equipment's active ability, actions from an inspector list are readied or
 * failed by index, and step sounds play by index.
 */
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;

public class BodyEquipAnimEvent : MonoBehaviour
{
    [HideInInspector]
    public BodyEquipment RelativeBE;
    protected BasicEngine MyEngine;
    protected BasicArmor MyArmor;

    //===通用音效===
    [Foldout("通用音效相关", true)]
    [Tooltip("行走脚步音效")]
    public List<GameObject> WalkStepSFXPreList;

    //===在动画事件中要被执行的act===
    [Foldout("动画事件中的act执行相关", true)]
    [Tooltip("在动画事件中要被执行的act")]
    public List<BasicAbAction> ToExeAbActList = new List<BasicAbAction>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void InitAnimEvent(BodyEquipment be)
    {
        RelativeBE = be;
        // Each as cast gives null when the equipment is not of that type, so subclasses must check
        // the field before use.
        MyEngine = RelativeBE as BasicEngine;
        MyArmor = RelativeBE as BasicArmor;
    }

    //技能施放结束
    public void OnEndSkillAnim()
    {
        // InitAnimEvent must run before any clip event, since every forwarding handler reads
        // RelativeBE.
        RelativeBE.MyActiveAbility.OnEndSkillReleaseAnim();
    }

    //有内外状态时进入正极动画
    public virtual void OnEnterPositiveSwitch()
    {
        RelativeBE.MyActiveAbility.OnEnterPositiveSwitchAnim();
    }

    //正极动画结束
    public virtual void OnExitPositiveSwitch()
    {
        RelativeBE.MyActiveAbility.OnExitPositiveSwitchAnim();
    }

    //有内外状态时进入负极动画
    public virtual void OnEnterNegativeSwitch()
    {
        RelativeBE.MyActiveAbility.OnEnterNegativeSwitchAnim();
    }

    //负极动画结束
    public virtual void OnExitNegativeSwitch()
    {
        RelativeBE.MyActiveAbility.OnExitNegativeSwitchAnim();
    }

    //根据index调取动画事件中act
    public void ExeAbActByIndex(int sortIndex)
    {
        //确保index值在abActList范围内
        if (ToExeAbActList.Count < sortIndex + 1)
            return;

        // The action is readied directly, not through its ability; with 2 entries, index 1 runs
        // and index 2 returned above.
        ToExeAbActList[sortIndex].ReadyToExeAction();
    }

    //根据index调取执行失败的动画事件act
    public void FailAbActByIndex(int sortIndex)
    {
        //确保index值在abActList范围内
        if (ToExeAbActList.Count < sortIndex + 1)
            return;

        ToExeAbActList[sortIndex].FailureAction();
    }

    //===通用音效===
    public void PlayStepSFXByIndex(int stepSFXIndex)
    {
        if (WalkStepSFXPreList.Count == 0)
            return;
        if (stepSFXIndex > (WalkStepSFXPreList.Count - 1))
            return;

        AudioManager.PlaySoundEffect(WalkStepSFXPreList[stepSFXIndex],
            transform.position);
    }
}
