/*
 * Turns super-defend judging on until the action is suspended or fails. On each success it briefly
 * slows and then speeds up time, plays the optional effect and sound at EffectPos, and readies
 * ActOnSDSuccess. Execution is allowed only when a player, a helper and a follow-up action are all
 * set, so OnDefendSuccess can call ActOnSDSuccess without a check.
 */
using UnityEngine;

public class AbActToggleSuperDefend : BasicAbAction
{
    [Header("开关盾反判定")]
    [Tooltip("盾反判定协助者")]
    public SuperDefendHelper SDH;
    [Tooltip("盾反成功后执行的act")]
    public BasicAbAction ActOnSDSuccess;
    [Tooltip("盾反成功特效")]
    public GameObject DefendEffect;
    [Tooltip("盾反成功音效")]
    public GameObject DefendSFXPre;
    protected SoundEffectObj DefendSuccSFX;
    [Tooltip("")]
    public Transform EffectPos;
    [Tooltip("时间放缓缩放倍率")]
    public float TimeSlowScaleV = 0.1f;
    [Tooltip("时间放缓持续时间")]
    public float TimeSlowTime = 0.03f;
    [Tooltip("时间加快倍率")]
    public float TimeUpScaleV = 1.5f;
    [Tooltip("时间加快持续时间")]
    public float TimeUpTime = 0.4f;


    protected override bool CheckSpecificExtraCond()
    {
        bool ifPassExecuteCheck = false;

        if (MyPlayer)
        {
            if (SDH)
            {
                if (ActOnSDSuccess)
                {
                    ifPassExecuteCheck = true;
                }
            }
        }
        return ifPassExecuteCheck;
    }

    protected override void ExecuteAction()
    {
        SDH.StartSuperDefendJudge(MyPlayer);
        // There is no timer here, unlike the timed variant; judging continues until SuspendAction
        // or FailureAction stops it.
        SDH.SuperDefendEvent += OnDefendSuccess;
        
    }

    protected virtual void OnDefendSuccess(Vector3 hitFromVec,Vector3 hitPos)
    {
        StartCoroutine(MetalMindGameManager.GMInstance.ControlTimeScale(gameObject, TimeSlowScaleV, TimeSlowTime, TimeUpScaleV, TimeUpTime));
        // Without EffectPos neither the effect nor the sound plays, but the time change and the
        // follow-up action still happen.
        if (EffectPos)
        {
            if (DefendEffect)
            {
                SpawnEffectAtSpecPos(DefendEffect, EffectPos, TypeOfEffectRenderSort.CoverOwner);
            }

            if (DefendSFXPre)
            {
                DefendSuccSFX = AudioManager.PlaySoundEffect(DefendSFXPre, EffectPos.position);
                DefendSuccSFX.AssignPlayType(SoundEffectObj.TypeOfPlay.Once);
            }
        }
        
        ActOnSDSuccess.ReadyToExeAction();
    }

    public override void SuspendAction()
    {
        SDH.StopSuperDefendJudge();
    }

    public override void FailureAction()
    {
        SDH.StopSuperDefendJudge();
    }
}
