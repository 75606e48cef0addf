/*
 * Aims a character's independently rotating weapon at a target and flips the body when the aim
 * crosses into the other facing's zone. Each CheckDirection call builds the target vector from the
 * weapon mount, classifies it with CheckAimDir, and turns WeaponAimDir toward it by a
 * speed-limited step. ChangeCharaToward then classifies BodyAimDir and calls FlipBodyAction. Any
 * GameObject can lock weapon rotation through LimitWeaponRotGoList, which keeps its own list of
 * lockers. Two weapon slots are swapped by ExchangeWeapon under a cooldown that Update counts.
 * Most stat buffs go to the current weapon when the character is a player.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Weapon;
//该子类中，AVA有两个武器，两种武器各自的kmase
public class AvaWithIndeWeapon : BasicAvatar
{
    /// <summary>
    /// ExchangeWeapon sets Exchange just before closing the current weapon, so the purpose is on
    /// record before the transform starts.
    /// </summary>
    public enum PurposeOfWTransform
    {
        Null,
        Exchange,
        Open,
        Close
    }
    /// <summary>
    /// Base turn rate, used as radians per second by Vector3.RotateTowards. EffectOnWRotSpeed
    /// multiplies it by GlobalWRotateSpeedRate and clamps the result into [WRotSpeedLowerLim,
    /// WRotSpeedUpperLim] to produce CurWRotateSpeed.
    /// </summary>
    [HideInInspector]
    public float OriWRotateSpeed = 2.5f;
    /// <summary>
    /// Base exchange rate. EffectOnWExchangeSpd adds GlobalWExchangeSpdRate to it rather than
    /// multiplying, so a global value of 0 leaves the rate unchanged.
    /// </summary>
    [HideInInspector]
    public float OriWExchangeSpdRate = 1.0f;
    [HideInInspector]
    public float CurWRotateSpeed = 2.5f;
    [HideInInspector]
    public float CurWExchangeSpdRate = 1.0f;
    protected float tempWRotSpd;
    protected float tempWExchangeSpdRate;
    [HideInInspector]
    public float GlobalWRotateSpeedRate;
    [HideInInspector]
    public float GlobalWExchangeSpdRate;
    [HideInInspector]
    public float WRotSpeedUpperLim = 10f;
    [HideInInspector]
    public float WExchangeSpdUpperLim = 3f;
    [HideInInspector]
    public float WRotSpeedLowerLim = 0.5f;
    [HideInInspector]
    public float WExchangeSpdLowerLim = 0.33f;
    [Header("独立武器Ava相关")]
    public BasicWeapon CurrentWeapon;
    [HideInInspector]
    public BasicWeapon UnuseWeapon;
    protected SpriteRenderer WeaponSprite;
    [Tooltip("当前武器安放位置点")]
    public Transform WeaponInstallPos;
    /// <summary>
    /// Origin of every aim vector. InitAvatar sets it to WeaponInstallPos, or to this transform
    /// when no mount point is assigned.
    /// </summary>
    protected Transform m_CurrentWeaponPos;
    [HideInInspector]
    public Vector3 WeaponAimDir;
    [HideInInspector]
    public Vector3 AimTargetDir;
    protected List<Vector3> LaunchPAimDir = new List<Vector3>();
    [HideInInspector]
    public Vector3 BodyAimDir;
    /// <summary>
    /// Quadrant and angles of the target direction, filled by CheckAimDir.
    /// </summary>
    protected float dotResult_h_Aim;
    protected float dotResult_v_Aim;
    protected float angle_up_Aim;
    protected float angle_down_Aim;
    protected int quadrant_Aim = 1;
    public enum TowardOfAimDir
    {   
        Right,
        Left
    }
    [HideInInspector]
    public TowardOfAimDir AimDirToward;
    /// <summary>
    /// The same measurements for BodyAimDir, filled by ChangeCharaToward. These decide the actual
    /// flips.
    /// </summary>
    protected float dotResult_h;
    protected float dotResult_v;
    protected float angle_up;
    protected float angle_down;
    protected int quadrant = 1;
    [HideInInspector]
    public bool HasAimedLockedArea;
    [HideInInspector]
    public bool HasWEnterLockedArea;//玩家武器进入可主动改变角色朝向的区域

    protected float AimSpdWhenNonWeapon = 10f;
    /// <summary>
    /// Seconds counted since the exchange cooldown began. Update clears it once it reaches
    /// ExchangeWeaponCD.
    /// </summary>
    protected float m_WChangeTime;
    [HideInInspector]
    public bool IsExchangeCD;
    protected float ExchangeWeaponCD = 0.5f;


    [HideInInspector]
    public int CurrentWeaponIndex = 1; //目前激活的武器下标，左武器下标为1
    public BasicWeapon Weapon01;
    public BasicWeapon Weapon02;
    [HideInInspector]
    public PurposeOfWTransform WTransPurpose;
    [HideInInspector]
    public Animator MyWeaponAnim;

    /// <summary>
    /// Derived from CanRotateWeaponByGo by JudgeCanRotW, so setting it directly is overwritten on
    /// the next lock or unlock.
    /// </summary>
    public bool CanRotateWeapon = true;
    [HideInInspector]
    public bool CanRotateWeaponByGo = true;
    [HideInInspector]
    public List<GameObject> LimitWeaponRotGoList = new List<GameObject>();
    protected override void OnSpawned()
    {
        base.OnSpawned();
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // Leaves the despawned character facing right, with its aim vectors, quadrant and lock
        // flags reset.
        AssignAvaToward(BasicAvatar.CharacterToward.Right);//先回正
    }
    public override void PreInitPropertyData()
    {
        base.PreInitPropertyData();

        GlobalWRotateSpeedRate = 1f;
        // Zero is the neutral value here because this rate is added, whereas the rotation rate is
        // multiplied.
        GlobalWExchangeSpdRate = 0f;

        WRotSpeedUpperLim = 10f;
        WExchangeSpdUpperLim = 3f;
        WRotSpeedLowerLim = 0.5f;
        WExchangeSpdLowerLim = 0.33f;

        //一般生成角色时需先调用一次
        EffectOnWRotSpeed();
    }
    public override void InitAvatar()
    {
        WeaponAimDir = transform.right;//默认人物朝向就是初始武器朝向
        BodyAimDir = transform.right;

        //判定武器安放点是否存在
        if(WeaponInstallPos == null)
        {
            WeaponInstallPos = transform;//当没有时，武器的旋转基于自己
        }
        m_CurrentWeaponPos = WeaponInstallPos;

        base.InitAvatar();
    }
    public override void AssignAvaToward(CharacterToward toward)
    {
        base.AssignAvaToward(toward);

        // Both aim vectors, the quadrant and the lock flags are set to match the new facing before
        // the body is flipped. The weapon is then posed at -45° or 225°. That call also rewrites
        // WeaponAimDir from the angle, so on the right a rotatable weapon aims at about (0.707,
        // -0.707) rather than straight right. FlipBodyAction(2) means right and FlipBodyAction(1)
        // means left throughout this class.
        switch (toward)
        {
            case CharacterToward.Right:
                WeaponAimDir = Vector3.right;
                BodyAimDir = Vector3.right;
                AimDirToward = TowardOfAimDir.Right;
                CharaToward = CharacterToward.Right;
                quadrant = 1;

                HasWEnterLockedArea = false;
                HasAimedLockedArea = false;

                FlipBodyAction(2);
                AssignCurWeaponRotation(new Vector3(0, 0, -45));
                break;
            case CharacterToward.Left:
                WeaponAimDir = Vector3.left;
                BodyAimDir = Vector3.left;
                AimDirToward = TowardOfAimDir.Left;
                CharaToward = CharacterToward.Left;
                quadrant = 2;

                HasWEnterLockedArea = false;
                HasAimedLockedArea = false;

                FlipBodyAction(1);
                AssignCurWeaponRotation(new Vector3(0, 0, 225));
                break;
        }
    }
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (IsExchangeCD)
        {
            // The frame on which the timer reaches 0.5 s still adds time. The flag clears on the
            // next frame and resets the timer for the next exchange.
            if (m_WChangeTime < ExchangeWeaponCD)
            {
                m_WChangeTime += Time.deltaTime;
            }
            else
            {
                IsExchangeCD = false;
                m_WChangeTime = 0f;
            }
        }
    }
    public virtual void BanCanRotWByGo(GameObject go)
    {
        LimitWeaponRotGoList.Add(go);
        CanRotateWeaponByGo = false;
        JudgeCanRotW();
    }
    public virtual void RecoverRotWByGo(GameObject go)
    {
        if (LimitWeaponRotGoList.Contains(go))
        {
            LimitWeaponRotGoList.Remove(go);
        }
        // Rotation returns only after the last locker is removed. Removing an object that was
        // never added has no effect on the list.
        if(LimitWeaponRotGoList.Count == 0)
        {
            CanRotateWeaponByGo = true;
        }
        JudgeCanRotW();
    }
    public virtual void JudgeCanRotW()
    {
        if (CanRotateWeaponByGo)
        {
            CanRotateWeapon = true;
        }
        else
        {
            CanRotateWeapon = false;
        }
    }
    public override void BanAllBehaviourByBuff(Buff b)
    {
        base.BanAllBehaviourByBuff(b);
        // The buff's own GameObject is the locker, so recovering rotation needs RecoverRotWByGo
        // with that same object.
        BanCanRotWByGo(b.gameObject);
    }


    public override void CheckDirection(Vector3 targetPos)
    {
        // Measured from the weapon mount, not the body centre, so the offset of the mount changes
        // the aim angle.
        AimTargetDir = targetPos - m_CurrentWeaponPos.position;
        Debug.DrawRay(m_CurrentWeaponPos.position, AimTargetDir, Color.green);
        // Runs before the rotation lock check, so AimDirToward stays current even while the weapon
        // and body are frozen.
        CheckAimDir();//当前位置与目标位置计算象限
        if (!CanRotateWeapon)//当有建筑/玩家/npc/敌人限制住玩家瞄准方向时
        {
            return;
        }
        // Both flags together mean the target and the body line sit in the other facing's zone
        // while the body cannot flip. The weapon holds still instead of sweeping past.
        if (HasAimedLockedArea && HasWEnterLockedArea)//当武器瞄准方向处于能固定人物朝向的区间
        {
            //武器旋转停止
        }
        else
        {
            // Per-frame limit in radians. At 2.5 rad/s and 60 fps the step is about 0.042 rad,
            // roughly 2.4°.
            float fAngle = CurWRotateSpeed * Time.deltaTime;
            if (CurrentWeapon == null)
            {
                fAngle = AimSpdWhenNonWeapon * Time.deltaTime;
            }
            // A magnitude delta of 0 keeps the vector's length and changes only its direction.
            WeaponAimDir = Vector3.RotateTowards(WeaponAimDir, AimTargetDir, fAngle, 0);
        }
        Debug.DrawRay(m_CurrentWeaponPos.position, WeaponAimDir, Color.blue);
        //朝向判别准线受武器影响
        BodyAimDir = Vector3.RotateTowards(WeaponAimDir, AimTargetDir, CurWRotateSpeed * Time.deltaTime, 0);
        if (CurrentWeapon)
        {
            WeaponTransCorrect();
            
        }
        ChangeCharaToward();
    }
    public override void CheckAimDir()
    {
        HasAimedLockedArea = false;
        // Quadrants come from dot products with the local right and up axes, with zero counted as
        // positive. Straight up is quadrant 1, and straight left (h < 0, v = 0) is quadrant 2.
        dotResult_h_Aim = Vector3.Dot(AimTargetDir.normalized, transform.right);
        dotResult_v_Aim = Vector3.Dot(AimTargetDir.normalized, transform.up);
        angle_up_Aim = Vector3.Angle(AimTargetDir.normalized, transform.up);
        angle_down_Aim = Vector3.Angle(AimTargetDir.normalized, -transform.up);
        if (dotResult_h_Aim < 0f && dotResult_v_Aim >= 0f)
        {
            quadrant_Aim = 2;
            AimDirToward = TowardOfAimDir.Left;
        }
        else if (dotResult_h_Aim < 0f && dotResult_v_Aim < 0f)
        {
            quadrant_Aim = 3;
            AimDirToward = TowardOfAimDir.Left;
        }
        else if (dotResult_h_Aim >= 0f && dotResult_v_Aim >= 0f)
        {
            quadrant_Aim = 1;
            AimDirToward = TowardOfAimDir.Right;
        }
        else if (dotResult_h_Aim >= 0f && dotResult_v_Aim < 0f)
        {
            quadrant_Aim = 4;
            AimDirToward = TowardOfAimDir.Right;
        }
        // Facing left, the flip zone runs clockwise from 22.5° right of up to 22.5° left of down.
        // Facing right, it runs the other way between the same two points. The two zones split the
        // circle along a line tilted 22.5° from vertical, so each facing keeps the near-vertical
        // slice on its own side.
        switch (CharaToward)
        {
            case CharacterToward.Left:
                switch (quadrant_Aim)
                {
                    case 1:
                    case 4:
                        if (angle_up_Aim > 22.5f)//22.5+22.5=45
                        {
                            // The lock flag is raised only when the body cannot flip. A body that
                            // can flip simply flips in ChangeCharaToward.
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                    case 3:
                        if (angle_down_Aim < 22.5f)
                        {
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                }
                break;
            case CharacterToward.Right:
                switch (quadrant_Aim)
                {
                    case 1:
                        if (angle_up_Aim < 22.5f)
                        {
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                    case 2:
                    case 3:
                        if (angle_down_Aim > 22.5f)
                        {
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                }
                break;
        }
    }
    public override void WeaponTransCorrect()
    {
        if(CurrentWeapon == null)
        {
            return;
        }
        if (!CanRotateWeapon)
        {
            return;
        }
        if (!CurrentWeapon.CanRotateNaturally)
        {
            return;
        }
        // The unsigned angle from local right, given a sign by the world-up dot product. For
        // example, (-0.707, -0.707) measures 135° and has a negative dot, giving -135°.
        float fSign = Vector3.Angle(WeaponAimDir, transform.right);
        if (Vector3.Dot(WeaponAimDir, Vector3.up)>0)
        {
            fSign = fSign * 1;
        }else
        {
            fSign = fSign * (-1);
        }
        CurrentWeapon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, fSign));
    }
    public void AssignCurWeaponRotation(Vector3 eulerAngle)
    {
        if(CurrentWeapon == null)
        {
            return;
        }
        if (!CurrentWeapon.CanRotateNaturally)
        {
            return;
        }
        CurrentWeapon.transform.localRotation = Quaternion.Euler(eulerAngle);
        //武器瞄准方向也要记得更新本身朝向焦点
        float x = Mathf.Cos(Mathf.Deg2Rad * eulerAngle.z);
        float y = Mathf.Sin(Mathf.Deg2Rad * eulerAngle.z);
        WeaponAimDir = new Vector3(x, y, 0).normalized;
    }


    /// <summary>
    /// Uses the same zones as CheckAimDir but judges BodyAimDir and actually flips. Facing Left
    /// flips with 2, meaning right, and facing Right flips with 1, meaning left.
    /// </summary>
    public override void ChangeCharaToward()
    {
        HasWEnterLockedArea = false;
        dotResult_h = Vector3.Dot(BodyAimDir.normalized, transform.right);
        dotResult_v = Vector3.Dot(BodyAimDir.normalized, transform.up);
        angle_up = Vector3.Angle(BodyAimDir.normalized, transform.up);
        angle_down = Vector3.Angle(BodyAimDir.normalized, -transform.up);
        if (dotResult_h < 0 && dotResult_v >= 0)
        {
            quadrant = 2;
        }else if(dotResult_h < 0 && dotResult_v < 0)
        {
            quadrant = 3;
        }
        else if (dotResult_h >= 0 && dotResult_v >= 0)
        {
            quadrant = 1;
        }
        else if (dotResult_h >= 0 && dotResult_v < 0)
        {
            quadrant = 4;
        }
        switch (CharaToward)
        {
            case CharacterToward.Left:
                switch (quadrant)
                {
                    case 1:
                    case 4:
                        if (angle_up > 22.5f)//22.5+22.5=45
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction(2);
                        }
                        break;
                    case 3:
                        if (angle_down < 22.5f)
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction(2);
                        }
                        break;
                }
                break;
            case CharacterToward.Right:
                switch (quadrant)
                {
                    case 1:
                        if (angle_up < 22.5f)
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction(1);
                        }
                        break;
                    case 2:
                    case 3:
                        if (angle_down > 22.5f)
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction(1);
                        }
                        break;
                }
                break;
        }
    }
    public override void BodyPartSpriteCorrect(CharacterToward toward)
    {
        if (CurrentWeapon && CurrentWeapon.CanRotateNaturally)
        {
            // Left maps to part index 0 and Right to 1. The weapon's render order is then matched
            // to the body's current sortingOrder.
            switch (toward)
            {
                case CharacterToward.Left:
                    CurrentWeapon.WeaponPartSPriteCorrect(0);
                    break;
                case CharacterToward.Right:
                    CurrentWeapon.WeaponPartSPriteCorrect(1);
                    break;
            }
            CurrentWeapon.UpdateERenderSort(BaseSprite.sortingOrder);
        }
    }
    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        base.UpdateSpriteRenderSort(orderinlayer);
        if (CurrentWeapon)
        {
            // Keeps the weapon in step with every order the manager assigns to the body.
            CurrentWeapon.UpdateERenderSort(orderinlayer);
        }
    }
    public virtual void CorrectWeaponRotation()
    {
        if(CurrentWeapon && CurrentWeapon.CanRotateNaturally)
        {
            CurrentWeapon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
    }
    /// <summary>
    /// WeaponAimDir changes immediately, while the weapon's rotation is tweened over 1 second with
    /// DOTween. Aiming logic therefore runs ahead of the visible weapon during the tween.
    /// </summary>
    public void AutoRotWeaponAndToward(CharacterToward toward)
    {
        Vector3 WeaponRot = Vector3.zero;
        switch (toward)
        {
            case CharacterToward.Left:
                FlipBodyAction(1);
                WeaponAimDir = Vector3.left;
                WeaponRot = new Vector3(0, 0, 180f);
                break;
            case CharacterToward.Right:
                FlipBodyAction(2);
                WeaponAimDir = Vector3.right;
                WeaponRot = new Vector3(0, 0, 0);
                break;
        }
        if (CurrentWeapon && CurrentWeapon.CanRotateNaturally)
        {
            CurrentWeapon.gameObject.transform.DORotate(WeaponRot, 1f);
        }
    }
    public virtual void ExchangeWeapon()
    {
        // Nothing happens when either slot is empty, when either weapon is transforming, or when
        // the current weapon is stored.
        bool b_stop = false;
        if (!IsExchangeCD)
        {
            //如果不能转换的话
            if (CurrentWeapon == null || UnuseWeapon == null)
            {
                b_stop = true;
            }
            else if (CurrentWeapon.WeaponWorkState == BasicWeapon.StateOfWeaponWork.Transforming ||
                    CurrentWeapon.WeaponWorkState == BasicWeapon.StateOfWeaponWork.Stored ||
                    UnuseWeapon.WeaponWorkState == BasicWeapon.StateOfWeaponWork.Transforming)
            {
                b_stop = true;
            }
            if (b_stop)
            {
                return;
            }

            if (CurrentWeapon)
            {
                CurrentWeapon.InterruptFire();
            }
            WTransPurpose = PurposeOfWTransform.Exchange;

            if (Weapon01 != null && Weapon02 != null)
            {
                // The cooldown starts only when both slots are filled. A call during the cooldown
                // goes to WhenExchangeOnCD instead.
                IsExchangeCD = true;
                CurrentWeapon.SwitchToCloseState();
            }
            // Subclass hook that runs after each exchange request that passes the checks.
            WhenExchangeWeapon();
        }
        else
        {
            WhenExchangeOnCD();
        }
    }
    protected virtual void WhenExchangeOnCD()
    {

    }
    /// <summary>
    /// Promotes the other slot when the active slot is empty. For example, with index 1, Weapon01
    /// null and Weapon02 set, Weapon02 is opened, the index becomes 2 and UnuseWeapon is cleared.
    /// </summary>
    public virtual void CheckToOpenTheOnlyWeapon()
    {
        switch (CurrentWeaponIndex)
        {
            case 1:
                if(Weapon01 == null && Weapon02 != null)
                {
                    Weapon02.BeOpenedAsTheOnlyWeapon();
                    CurrentWeapon = Weapon02;
                    CurrentWeaponIndex = 2;
                    UnuseWeapon = null;
                }
                break;
            case 2:
                if (Weapon02 == null && Weapon01 != null)
                {
                    Weapon01.BeOpenedAsTheOnlyWeapon();
                    CurrentWeapon = Weapon01;
                    CurrentWeaponIndex = 1;
                    UnuseWeapon = null;
                }
                break;
        }
        WhenExchangeWeapon();
    }
    protected virtual void WhenExchangeWeapon()
    {

    }
    public void AssignCurrentWeapon(BasicWeapon targetW)
    {
        CurrentWeapon = targetW;
        // UnuseWeapon is the opposite slot from the weapon's InsSort. The ternary turns a
        // destroyed Unity object into a real null.
        switch (targetW.InsSort)
        {
            case BasicWeapon.InstallSort.First:
                UnuseWeapon = Weapon02 ? Weapon02 : null;
                break;
            case BasicWeapon.InstallSort.Second:
                UnuseWeapon = Weapon01 ? Weapon01 : null;
                break;
        }
    }


    //BUFF效果：
    public override void EffectOnPerHitDamage()
    {
        // A player holding a weapon recomputes the stat on the weapon itself. Any other case,
        // including a player without a weapon, uses the body's base stat.
        if (ClassType == TypeOfClass.Player && CurrentWeapon)
        {
            CurrentWeapon.UpdatePerHitDamage();
        }
        else
        {
            base.EffectOnPerHitDamage();
        }
    }
    public override void EffectOnAtkSpeed()
    {
        // Unlike the other stat effects, this one tests BodyStruct rather than ClassType before
        // forwarding to the weapon.
        if (BodyStruct == StructOfBody.WithIndieWeapon && CurrentWeapon)
        {
            CurrentWeapon.UpdateAtkSpeed();
        }
        else
        {
            base.EffectOnAtkSpeed();
        }
    }
    public override void EffectOnProSpeed()
    {
        if (ClassType == TypeOfClass.Player && CurrentWeapon)
        {
            CurrentWeapon.UpdateProSpeed();
        }
        else
        {
            base.EffectOnProSpeed();
        }
    }
    public override void EffectOnCritChance()
    {
        if (ClassType == TypeOfClass.Player && CurrentWeapon)
        {
            CurrentWeapon.UpdateCritChance();
        }
        else
        {
            base.EffectOnCritChance();
        }
    }
    public override void EffectOnCritDmg()
    {
        // Crit damage is never forwarded to the weapon.
        base.EffectOnCritDmg();
    }
    public override void EffectOnAccuracy()
    {
        if (ClassType == TypeOfClass.Player && CurrentWeapon)
        {
            CurrentWeapon.UpdateAccuracy();
        }
        else
        {
            base.EffectOnAccuracy();
        }
    }
    public override void EffectOnHitForce()
    {
        if (ClassType == TypeOfClass.Player && CurrentWeapon)
        {
            CurrentWeapon.UpdateHitForce();
        }
        else
        {
            base.EffectOnHitForce();
        }
    }
    public override void EffectOnHitTime()
    {
        if (ClassType == TypeOfClass.Player && CurrentWeapon)
        {
            CurrentWeapon.UpdateHitTime();
        }
        else
        {
            base.EffectOnHitTime();
        }
    }
    public virtual void EffectOnWRotSpeed()
    {
        // For example, 2.5 × 5 = 12.5 is clamped to 10, and 2.5 × 0.1 = 0.25 is raised to 0.5.
        tempWRotSpd = OriWRotateSpeed * GlobalWRotateSpeedRate;
        if(tempWRotSpd > WRotSpeedUpperLim)
        {
            CurWRotateSpeed = WRotSpeedUpperLim;
        }else if(tempWRotSpd <= WRotSpeedUpperLim && tempWRotSpd >= WRotSpeedLowerLim)
        {
            CurWRotateSpeed = tempWRotSpd;
        }
        else
        {
            CurWRotateSpeed = WRotSpeedLowerLim;
        }
    }
    public virtual void UpdateNewWRotSpd(float newWRotSpd)
    {
        // Replaces the base rate and re-clamps at once, so CurWRotateSpeed never holds a stale
        // value.
        OriWRotateSpeed = newWRotSpd;
        EffectOnWRotSpeed();
    }

    public virtual void EffectOnWExchangeSpd()
    {
        // For example, 1 + 2.5 = 3.5 is capped at 3, and 1 − 0.8 = 0.2 is raised to 0.33. Both
        // bounds are inclusive.
        tempWExchangeSpdRate = OriWExchangeSpdRate + GlobalWExchangeSpdRate;
        if (tempWExchangeSpdRate >= WExchangeSpdUpperLim)
        {
            CurWExchangeSpdRate = WExchangeSpdUpperLim;
        }else if(tempWExchangeSpdRate <= WExchangeSpdLowerLim)
        {
            CurWExchangeSpdRate = WExchangeSpdLowerLim;
        }
        else
        {
            CurWExchangeSpdRate = tempWExchangeSpdRate;
        }
    }

    // End class
}
