/*
 * Enemy with two forms. It starts as BigGuy. When its shield is fully broken, its behaviour is
 * suspended, it becomes invincible and it plays a switch animation. CompleteSwitchToLittle then
 * makes it LittleGuy, restores its behaviour tree permission, removes the invincibility and grants
 * a move-speed buff. CompleteSelfArms returns it to BigGuy and removes that buff.
 * ReduceHealRateAfterArms lowers the heal rate used by the self-arms heal action, down to a floor,
 * after each self-arming.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class TheLittleOne : Enemy
{
    public enum StateOfTLO
    {
        BigGuy = 1,
        LittleGuy,
    }

    [HeaderAttribute("LittleOne相关")]
    [TooltipAttribute("")]
    public Collider LittleGuyLogicColl;

    public StateOfTLO TLOState;
    /// <summary>
    /// Non-null from the shield break until CompleteSwitchToLittle or SuspendAllBehaviour removes
    /// it. While BigGuy, it marks that the switch is in progress.
    /// </summary>
    protected Buff InvinciBuffWhenSwitch;
    [TooltipAttribute("自我武装中对应的恢复Act")]
    public AbActGetHealed SelfArmsHealAct;
    /// <summary>
    /// Number of heal-rate reductions applied so far; it is capped at MaxFallCount.
    /// </summary>
    protected int CurArmsSelfCount;
    protected float CurHealRate;
    protected Buff MoveSpdBuff;

    protected string BigGuyRigiAnimName = "RigidityBigGuy";
    protected string LittleGuyRigiAnimName = "RigidityLittleGuy";
    protected string BigGuyDeathAnimName = "DeathBigGuy";
    protected string LittleGuyDeathAnimName = "DeathLittleGuy";
    protected string SwitchToLittleAnimName = "SwitchToLittle";
    [TooltipAttribute("总生命值恢复 初始比率")]
    public float HealOriRate = 0.8f;
    [TooltipAttribute("每次恢复比率 递减量")]
    public float HealRateReduceValue = 0.2f;
    [TooltipAttribute("最低恢复比率")]
    public float MinHealRate = 0.3f;
    protected int MaxFallCount = 3;

    protected override void InitEnemyData()
    {
        base.InitEnemyData();

        TLOState = StateOfTLO.BigGuy;
        CurArmsSelfCount = 0;
        // Each initialisation restores the starting form and the full starting heal rate.
        CurHealRate = HealOriRate;

        SelfArmsHealAct.TotalHPHealRate = CurHealRate;
    }

    protected override void PlayRigidityAnim()
    {
        MyAnim.SetBool(ExitRigStateBoolName, false);
        switch (TLOState)
        {
            case StateOfTLO.BigGuy:
                // While the switch is in progress, the state is still BigGuy but the LittleGuy
                // rigidity animation plays.
                if (!InvinciBuffWhenSwitch)
                {
                    MyAnim.Play(BigGuyRigiAnimName, 0, 0f);
                }
                else
                {
                    MyAnim.Play(LittleGuyRigiAnimName, 0, 0f);
                }
                break;
            case StateOfTLO.LittleGuy:
                MyAnim.Play(LittleGuyRigiAnimName, 0, 0f);
                break;
        }
    }

    protected override void PlayDeathAnim()
    {
        switch (TLOState)
        {
            case StateOfTLO.BigGuy:
                MyAnim.Play(BigGuyDeathAnimName, 0, 0f);
                break;
            case StateOfTLO.LittleGuy:
                MyAnim.Play(LittleGuyDeathAnimName, 0, 0f);
                break;
        }
    }

    protected override void OnShieldTotallyBroken()
    {
        base.OnShieldTotallyBroken();

        // SuspendAllBehaviour must run before the new buff is stored, because its override removes
        // InvinciBuffWhenSwitch. Reversing the order would remove the buff that was just granted.
        SuspendAllBehaviour();
        ToggleExeBTMainPartPermission(false, gameObject);
        InvinciBuffWhenSwitch = BecameInvincibleByMech();
        MyAnim.Play(SwitchToLittleAnimName, 0, 0f);
    }

    public void ReduceHealRateAfterArms()
    {
        if(CurArmsSelfCount + 1 <= MaxFallCount)
        {
            CurArmsSelfCount ++;
            // With the defaults, the first call gives 0.8 - 0.2 = 0.6 and the second gives 0.4.
            // The third gives 0.2, which is clamped to 0.3. Later calls change nothing, because
            // the count stays at 3.
            CurHealRate = HealOriRate - HealRateReduceValue * CurArmsSelfCount;
            if(CurHealRate < MinHealRate)
            {
                CurHealRate = MinHealRate;
            }
            SelfArmsHealAct.TotalHPHealRate = CurHealRate;
        }
    }

    public override bool CheckSpecificStateByIndex(int index)
    {
        // Compares against the enum values, where BigGuy is 1 and LittleGuy is 2.
        if ((int)TLOState == index)
        {
            return true;
        }
        return false;
    }

    public void CompleteSwitchToLittle()
    {
        TLOState = StateOfTLO.LittleGuy;
        ToggleExeBTMainPartPermission(true, gameObject);

        if (InvinciBuffWhenSwitch)
        {
            RemoveBuffByIns(InvinciBuffWhenSwitch, Buff.TypeOfEnding.NaturalEnding);
            InvinciBuffWhenSwitch = null;
        }

        // The buff is granted only if none is held. It relies on action 0 of ability 2 being an
        // AbActAddTimelessBuff and records the buff it spawned.
        if (MoveSpdBuff == null)
        {
            MyAbilityList[2].EnemyAbActionList[0].ReadyToExeAction();
            MoveSpdBuff = MyAbilityList[2].EnemyAbActionList[0].GetComponent<AbActAddTimelessBuff>().SpawnedBuffThisTime;
        }
    }

    public void CompleteSelfArms()
    {
        TLOState = StateOfTLO.BigGuy;

        if (MoveSpdBuff)
        {
            RemoveBuffByIns(MoveSpdBuff, Buff.TypeOfEnding.NaturalEnding);
            MoveSpdBuff = null;
        }
    }

    /// <summary>
    /// Also drops the switch invincibility, so a suspension never leaves it active.
    /// </summary>
    public override void SuspendAllBehaviour()
    {
        base.SuspendAllBehaviour();
        if (InvinciBuffWhenSwitch)
        {
            RemoveBuffByIns(InvinciBuffWhenSwitch, Buff.TypeOfEnding.NaturalEnding);
            InvinciBuffWhenSwitch = null;
        }
    }
}
