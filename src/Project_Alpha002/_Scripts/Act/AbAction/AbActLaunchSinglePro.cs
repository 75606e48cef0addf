/*
 * Fires one projectile whose spawn point and direction come either from the context of the passive
 * ability that triggered it or from values set in the inspector. CheckSpecificExtraCond accepts
 * the action only when the chosen passive mode fits the passive's trigger type and has the data it
 * needs, and then defers to the base check. ExecuteAction runs the base step, resolves LaunchPos
 * and LaunchTowardVec, launches the projectile and calls AfterAllProLaunched. It then optionally
 * turns the projectile by a random angle, makes it follow the owner and flips it to match the
 * owner's facing.
 */
using UnityEngine;

public class AbActLaunchSinglePro : AbActLaunchProjectile
{
    [Header("发射单个发射物 行为")]
    [Tooltip("决定发射物点位和朝向的方式")]
    public TypeOfLaunchPosAndVec LaunchPosAndVecType;
    public enum TypeOfLaunchPosAndVec
    {
        ByPassiveWay,
        ByCustom,
    }

    [Tooltip("若是被动触发的发射物，初始朝向类型")]
    public TypeOfProLaunchVec PAbProLaunchVecType;
    public enum TypeOfProLaunchVec
    {
        DefaultAtOwnerPos,
        FromOwnerToAtker,
        FromOwnerToHittedAva,
        DefaultAtProHitPos,
        FromFirePosToAtkVec,
        AtPAbPosition,
        AtPosOfEnemyInDot,
        AtPosOfTriggerAm,
        AtWeaponFirePos,
        AtKilledEnemyPos,
    }

    [Tooltip("指定的发射点位")]
    public Transform AssignedLaunchPos;
    [Tooltip("指定的发射朝向")]
    public Vector3 AssignedLaunchVec;
    [Tooltip("是否額外加上隨機偏移角度")]
    public bool IfOffsetAngle;
    [Tooltip("偏移角度上限")]
    public float MaxOffsetAngle = 20f;
    [Tooltip("发射物是否需要跟随主人")]
    public bool IfNeedProFollowOwner;
    [Tooltip("发射物是否要根据主人面向翻转")]
    public bool IfNeedFlipByOwnerToward;
    [Tooltip("生成后是否按指定角度朝向")]
    public bool NeedCustomVec;                

    protected override bool CheckSpecificExtraCond()
    {
        // Starts true only for ByCustom, so a ByPassiveWay action with no RelativePAb is rejected.
        bool CondFlag = LaunchPosAndVecType == TypeOfLaunchPosAndVec.ByCustom;
        if (LaunchPosAndVecType == TypeOfLaunchPosAndVec.ByPassiveWay && RelativePAb)
        {
            switch (PAbProLaunchVecType)
            {
                case TypeOfProLaunchVec.FromOwnerToAtker:
                    if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerHurt ||
                         RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnBeHitted)
                    {
                        CondFlag = true;
                    }
                    else
                    {
                        CondFlag = false;
                    }
                    break;
                case TypeOfProLaunchVec.FromOwnerToHittedAva:
                    if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva ||
                         RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva)
                    {
                        CondFlag = true;
                    }
                    else
                    {
                        CondFlag = false;
                    }
                    break;
                case TypeOfProLaunchVec.DefaultAtProHitPos:
                    bool ProHitCondition =
                        RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva ||
                        RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO ||
                        RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle ||
                        RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy;
                    if (ProHitCondition)
                    {
                        CondFlag = true;
                    }
                    else
                    {
                        CondFlag = false;
                    }
                    break;
                case TypeOfProLaunchVec.FromFirePosToAtkVec:
                    if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerAtk)
                    {
                        CondFlag = true;
                        // A player with no weapon is rejected because ExecuteAction reads
                        // CurrentWeapon.DefFirePosition in this mode; enemy owners are not checked
                        // here.
                        if (MyPlayer && MyPlayer.CurrentWeapon == null)//没有武器
                        {
                            CondFlag = false;
                        }
                    }
                    else
                    {
                        CondFlag = false;
                    }
                    break;
                case TypeOfProLaunchVec.DefaultAtOwnerPos:
                    if (MyAvaOwner)
                    {
                        CondFlag = true;
                    }
                    else
                    {
                        CondFlag = false;
                    }
                    break;
                case TypeOfProLaunchVec.AtPAbPosition:
                    // RelativePAb is already known to be non-null inside this block, so this case
                    // always passes.
                    if (RelativePAb)
                    {
                        CondFlag = true;
                    }
                    else
                    {
                        CondFlag = false;
                    }
                    break;
                // The cases from here on have no else branch; CondFlag already starts false on
                // this path, so an unmatched trigger is still rejected.
                case TypeOfProLaunchVec.AtPosOfEnemyInDot:
                    if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnFlameDotPerHop ||
                         RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnFlameDotEnd)
                    {
                        CondFlag = true;
                    }
                    break;
                case TypeOfProLaunchVec.AtPosOfTriggerAm:
                    if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnSummonAM ||
                         RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnRecycleAM ||
                         RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnAmDealDmg)
                    {
                        CondFlag = true;
                    }
                    break;
                case TypeOfProLaunchVec.AtWeaponFirePos:
                    if (RelativePAb.MyPlayerOwner && RelativePAb.MyPlayerOwner.CurrentWeapon)
                    {
                        CondFlag = true;
                    }
                    break;
                case TypeOfProLaunchVec.AtKilledEnemyPos:
                    if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy)
                    {
                        CondFlag = true;
                    }
                    break;
            }

        }
        // The && short-circuits, so the base check runs only after this class's own check passes.
        return CondFlag && base.CheckSpecificExtraCond();
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        switch (LaunchPosAndVecType)
        {
            case TypeOfLaunchPosAndVec.ByPassiveWay:
                switch (PAbProLaunchVecType)
                {
                    case TypeOfProLaunchVec.DefaultAtOwnerPos:
                        // Modes that only pick a position default to facing +X.
                        LaunchTowardVec = Vector3.right;
                        LaunchPos = MyAvaOwner.transform.position;
                        break;
                    case TypeOfProLaunchVec.FromOwnerToAtker:
                        LaunchPos = MyAvaOwner.transform.position;
                        // The direction is the raw offset between the two positions, not
                        // normalized: an owner at (0,0) and an attacker at (3,4) give (3,4).
                        LaunchTowardVec = AvaWhoAtkOwner.transform.position - MyAvaOwner.transform.position;
                        break;
                    case TypeOfProLaunchVec.FromOwnerToHittedAva:
                        LaunchPos = MyAvaOwner.transform.position;
                        LaunchTowardVec = AvaOwnerAtked.transform.position - MyAvaOwner.transform.position;
                        break;
                    case TypeOfProLaunchVec.DefaultAtProHitPos:
                        LaunchPos = ProWhichHitTarget.transform.position;
                        LaunchTowardVec = Vector3.right;
                        break;
                    case TypeOfProLaunchVec.FromFirePosToAtkVec:
                        // If the owner is neither a player nor an enemy, neither value is assigned
                        // here and both keep whatever they held before.
                        if (MyPlayer)
                        {
                            LaunchPos = MyPlayer.CurrentWeapon.DefFirePosition.position;
                            LaunchTowardVec = MyPlayer.WeaponAimDir;
                        }
                        else if (MyEnemy)
                        {
                            LaunchPos = MyAvaOwner.transform.position;
                            LaunchTowardVec = MyAvaOwner.GetComponent<Enemy>().CurAimVec;
                        }
                        break;
                    case TypeOfProLaunchVec.AtPAbPosition:
                        LaunchPos = RelativePAb.transform.position;
                        LaunchTowardVec = Vector3.right;
                        break;
                    case TypeOfProLaunchVec.AtPosOfEnemyInDot:
                        LaunchPos = EnemyHurtByDot.transform.position;
                        LaunchTowardVec = Vector3.right;
                        break;
                    case TypeOfProLaunchVec.AtPosOfTriggerAm:
                        LaunchPos = TheTriggerAm.transform.position;
                        LaunchTowardVec = Vector3.right;
                        break;
                    case TypeOfProLaunchVec.AtWeaponFirePos:
                        LaunchPos = MyPlayer.CurrentWeapon.DefFirePosition.position;
                        LaunchTowardVec = Vector3.right;
                        break;
                    case TypeOfProLaunchVec.AtKilledEnemyPos:
                        LaunchPos = EnemyWhoPlayerKilled.transform.position;
                        LaunchTowardVec = Vector3.right;
                        break;
                }
                break;
            case TypeOfLaunchPosAndVec.ByCustom:
                LaunchPos = AssignedLaunchPos.position;
                LaunchTowardVec = AssignedLaunchVec;
                break;
        }
        // Applied after the mode switch so that it overrides the direction from any mode.
        if (NeedCustomVec)
        {
            LaunchTowardVec = AssignedLaunchVec;
        }
        // SpawnedPro, used below, is read after this call.
        LaunchProjectile(LaunchPos, LaunchTowardVec);
        AfterAllProLaunched();                               //发射物生成后执行
        // The offset is applied after the launch. It rotates LaunchTowardVec and re-aims the
        // spawned projectile through AssignProToward, so the direction passed to LaunchProjectile
        // has no offset.
        if (IfOffsetAngle)
        {
            SetOffsetAngle();
        }

        if (IfNeedProFollowOwner)
        {
            // The projectile follows the owner's transform from this point on.
            SpawnedPro.StartFollowTargetTrans(MyAvaOwner.transform);
        }
        if (IfNeedFlipByOwnerToward)
        {
            // Only Left (-1) and Right (1) flip the projectile along the Y axis; no other facing
            // is handled.
            switch (MyAvaOwner.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    SpawnedPro.FlipProByYAxis(-1);
                    break;
                case BasicAvatar.CharacterToward.Right:
                    SpawnedPro.FlipProByYAxis(1);
                    break;
            }
        }
    }

    /// <summary>
    /// 额外设置随机偏转角度
    /// </summary>
    protected virtual void SetOffsetAngle()
    {
        // Random.Range with float arguments can return either bound.
        float OffsetAngle = Random.Range(-MaxOffsetAngle, MaxOffsetAngle);
        // The rotation is about -Z, so the vector stays in the XY plane and a positive angle turns
        // it clockwise as seen looking down +Z: an offset of 90 turns (1,0,0) into (0,-1,0).
        LaunchTowardVec = Quaternion.AngleAxis(OffsetAngle, -Vector3.forward) * LaunchTowardVec;
        AssignProToward(LaunchTowardVec);
    }
}
