/*
 * Drives a stationary turret that turns its barrel toward a target at a limited angular speed,
 * then fires once it is aligned or a time limit runs out. Update chooses the aim each frame: in
 * self-search mode it tracks MyTargetObj and triggers attacks through AimTargetAndTriggerAtk;
 * otherwise, while idle, it follows the player's cursor without firing. AimTarget rotates
 * TopPartAimVec, sets the barrel rotation from it and flips the barrel sprite vertically depending
 * on the quadrant. The base sprite is hidden on spawn and during call-out, shown when call-out
 * ends, and hidden again on call-back.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixedBattery : Automata
{
    [Header("固定炮台相关")]
    [Tooltip("炮管部分")]
    public GameObject TopPart;
    [Tooltip("底座部分")]
    public GameObject BottomPart;
    public SpriteRenderer BottomSprite;
    [Tooltip("开火特效")]
    public GameObject FireEffectPre;



    protected float m_Timer;
    [Tooltip("炮台旋转速度(弧度)")]
    public float RotateRSpd;
    protected Vector3 TopPartAimVec;
    public Vector3 TargetResetOri = new Vector3(0,0,0);
    [Tooltip("")]
    public bool ResetTopPartWhenRecycle;

    protected float m_CurDeltaAngle;
    /// <summary>
    /// Seconds of aiming after which the turret fires even if it is not yet aligned.
    /// </summary>
    protected float m_MaxAimTime = 3f;
    protected float m_curAimTime;

    protected DungeonRoom relativeRoom;
    protected override void OnSpawned()
    {
        base.OnSpawned();
        BottomSprite.gameObject.SetActive(false);
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // Pooled objects are reused, so the barrel pose is reset here before the next spawn.
        TopPart.transform.localRotation = Quaternion.Euler(Vector3.zero);
        TopPart.transform.localScale = Vector3.one;
    }
    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        base.UpdateSpriteRenderSort(orderinlayer);
        // Keeps the base drawn one step behind BaseSprite; for example, order 10 gives 9.
        BottomSprite.sortingOrder = BaseSprite.sortingOrder - 1;
    }
    public override void InitAutomata<T>(T summoner)
    {
        base.InitAutomata(summoner);
        TopPartAimVec = Vector3.right;
        // The attack interval follows the player's current weapon, and ExecuteAtk refreshes it on
        // every shot.
        CurAtkBreakTime = RelativePlayer.CurrentWeapon.CurAtkSpeed;
    }
    public override void SetSpawnPos()
    {
        // Places the turret 0.1 units below the player's BasePoint.
        transform.position = RelativePlayer.BasePoint.position + new Vector3(0,-.1f,0);
    }

    public override void GetTargetAndStartAim(List<GameObject> targetList, List<float> targetDistanceList)
    {
        base.GetTargetAndStartAim(targetList, targetDistanceList);
        if (TargetList.Count != 0)
        {
            // The direction is measured from the barrel's position, not from the turret root.
            m_ToTargetVec = (CurTargetEnermy.transform.position - TopPart.transform.position).normalized;
        }
    }
    public void ChangeProOriginPosAndRot()
    {
        m_OriginProPos = FirePos.position;
        m_OriginProToward = TopPartAimVec;
    }

    public void AimTarget(Vector3 targetAimVec)
    {
        // Maximum turn this frame, in radians; for example, RotateRSpd 6 at 0.016 s allows about
        // 0.1 rad. RotateTowards never overshoots targetAimVec.
        float AimVecAngle = RotateRSpd * Time.deltaTime;
        TopPartAimVec = Vector3.RotateTowards(TopPartAimVec, targetAimVec, AimVecAngle, 0);

        float rotAngle = Vector3.Angle(TopPartAimVec, Vector3.right);
        // Vector3.Angle is unsigned, so the sign comes from which side of transform.up the aim
        // lies on: with an unrotated turret, aim (0,1,0) gives +90 and aim (0,-1,0) gives -90.
        if (Vector3.Dot(TopPartAimVec, transform.up)>0f)
        {
            rotAngle *= 1;
        }
        else
        {
            rotAngle *= -1;
        }
        TopPart.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotAngle));

        // Remaining misalignment after this frame's turn; AimTargetAndTriggerAtk fires when it
        // drops to 1 degree or less.
        m_CurDeltaAngle = Vector3.Angle(TopPart.transform.right, targetAimVec);


        float CheckCos = Vector3.Dot(TopPart.transform.right, Vector3.right);
        float CheckUporDown = Vector3.Dot(TopPart.transform.right, Vector3.up);

        // Mirrors the barrel sprite by quadrant. In the up-right quadrant it is flipped on Y only
        // within 22.5 degrees of straight up, so an aim at 80 degrees is flipped. In the down-left
        // quadrant it is flipped unless it is within 22.5 degrees of straight down. On the axes
        // and in the other two quadrants the scale stays as it was.
        if (CheckCos > 0f && CheckUporDown > 0f)
        {
            float upOrderDownAngle = Vector3.Angle(TopPart.transform.right, Vector3.up);
            if (upOrderDownAngle <= 22.5f)
            {
                TopPart.transform.localScale = new Vector3(1, -1, 1);
            }
            else
            {
                TopPart.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        else if (CheckCos < 0f && CheckUporDown < 0f)
        {
            float upOrderDownAngle = Vector3.Angle(TopPart.transform.right, Vector3.down);
            if (upOrderDownAngle <= 22.5f)
            {
                TopPart.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                TopPart.transform.localScale = new Vector3(1, -1, 1);
            }
        }

    }

    public void AimTargetAndTriggerAtk(Vector3 targetAimVec)
    {
        // Aims only after a search has flagged a target; clearing the flag when firing means each
        // search yields at most one shot.
        if (!SearchedTargetFlag)
        {
            return;
        }

        AimTarget(targetAimVec);
        m_curAimTime += Time.deltaTime;
        // Fires when aiming has lasted longer than m_MaxAimTime seconds or the barrel is within 1
        // degree of the target; both paths reset the timer and the flag.
        if (m_curAimTime > m_MaxAimTime)
        {
            m_curAimTime = 0;
            SearchedTargetFlag = false;
            TriggerAttack();
        }
        else if (m_CurDeltaAngle <= 1f)
        {
            m_curAimTime = 0;
            SearchedTargetFlag = false;
            TriggerAttack();
        }
    }

    public override void ExecuteAtk()
    {
        CurAtkBreakTime = RelativePlayer.CurrentWeapon.CurAtkSpeed;
        base.ExecuteAtk();
        // The muzzle effect spawns at FirePos along the barrel's current facing.
        SpawnEffectAnim(FireEffectPre, FirePos.position, TopPart.transform.right,TypeOfEffectRSort.CoverAm);
    }

    public override void ActionIfSelfFindTarget()
    {
        // In self-search mode the base reaction is skipped, because Update handles aiming and
        // firing instead.
        if (IfSearchTargetBySelf)
            return;

        base.ActionIfSelfFindTarget();
    }

    protected override void Update()
    {
        base.Update();

        if (IfSearchTargetBySelf)
        {
            if(MyTargetObj != null && AMTotalState == TotalStateOfAM.Idle)
                AimTargetAndTriggerAtk(MyTargetObj.transform.position - FirePos.position);
        }
        else if (AMTotalState == TotalStateOfAM.Idle && AmAnimStateInfo.IsTag("Idle"))
        {
            // Cursor tracking only turns the barrel; this branch never triggers an attack.
            m_ToTargetVec = (RelativePlayer.MyCursorWorldPos - transform.position).normalized;
            AimTarget(m_ToTargetVec);
        }
    }

    public override void AMCalledOut()
    {
        base.AMCalledOut();
        BottomSprite.gameObject.SetActive(false);
    }

    public override void OnCalledOutEnd()
    {
        base.OnCalledOutEnd();
        BottomSprite.gameObject.SetActive(true);
    }
    public override void AMCalledBack()
    {
        base.AMCalledBack();
        // Optionally restores the barrel to TargetResetOri, applied as a world rotation, with
        // unflipped scale.
        if (ResetTopPartWhenRecycle)
        {
            TopPart.transform.localScale = Vector3.one;
            TopPart.transform.rotation = Quaternion.Euler(TargetResetOri);
        }
        BottomSprite.gameObject.SetActive(false);
    }

    public override void OnOwnerEnterNewRoom()
    {
        base.OnOwnerEnterNewRoom();
    }
}
