/*
 * A body part that turns MainPartObj to follow either the player's aim direction or the engine's
 * vertical input, keeping its aim inside a cone around the facing direction. Each unlocked Update
 * advances CurTowardVec, sets the part's z rotation from it, and then CheckTowardVec recomputes
 * the quadrant and limit flags. The next frame's rotation step reads those flags, so the limit
 * takes effect one frame late. A facing flip mirrors the vector's x, and locking tweens the part
 * to a fixed angle over half a second.
 */
using UnityEngine;
using DG.Tweening;

public class IndeWeaponLikePart : IndependentPartComp
{
    [Tooltip("旋转操作类型")]
    public TypeOfRotateAction RotateActionType;

    [Tooltip("瞄准方向旋转角速度")]
    public float AimRotateAngleSpd = 90f;
    /// <summary>
    /// Overwritten in ReadyToWork from the degree speed: 90 degrees per second gives π/2, about
    /// 1.571; 2.5 holds only before that call.
    /// </summary>
    protected float AimRotateRadianSpd = 2.5f;

    //【零件构装信息】=============================
    [HideInInspector]
    public float UpperLimAngle = 45f;
    [HideInInspector]
    public int UpperLimQuadrant = 1;

    [HideInInspector]
    public float LowerLimAngle = 45f;
    [HideInInspector]
    public int LowerLimQuadrant = 4;

    /// <summary>
    /// Half-angle of the allowed cone. A right-facing part is measured from world right, a
    /// left-facing one from world left as 180 minus this value.
    /// </summary>
    [Tooltip("与正右方向最大夹角限制(当人物朝向为右)")]
    public float MaxAngleLimWithRightV = 45f;
    //【零件构装信息】=============================

    //【计算用变量】===============================
    protected float CurRotateSpd;
    protected Vector3 InputVec;

    /// <summary>
    /// Set by CheckTowardVec from the signs of the dot products with the part's own right and up
    /// axes; a dot of exactly 0 counts as the positive side.
    /// </summary>
    public int quadrant = 1;

    [HideInInspector]
    public TypeOfRotate RotateType;
    /// <summary>
    /// Reset and recomputed on every CheckTowardVec call; the upper or lower flag is set only
    /// together with HasEnterLimArea.
    /// </summary>
    protected bool HasEnterUpperLimArea;
    protected bool HasEnterLowerLimArea;
    protected bool HasEnterLimArea;

    protected float dotResult_h;
    protected float dotResult_v;
    protected float angle_up;
    protected float angle_down;
    protected float angle_right;
    //【计算用变量】===============================


    public override void TheOriginalInit(BodyEquipment be)
    {
        base.TheOriginalInit(be);

        //【特殊初始化】
        MainPartObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public override void ReadyToWork()
    {
        base.ReadyToWork();

        AimRotateRadianSpd = (AimRotateAngleSpd / 180f) * Mathf.PI;

        // Seeds the aim vector along the part's own right axis, negated when the character faces
        // left.
        switch (RelativeP.CharaToward)
        {
            case BasicAvatar.CharacterToward.Right:
                CurTowardVec = transform.right;
                break;
            case BasicAvatar.CharacterToward.Left:
                CurTowardVec = (-transform.right);
                break;
        }
    }
    public override void SetLockedState()
    {
        base.SetLockedState();

        // Both vectors point left, and the tween targets z 180 when facing right and z 0 when
        // facing left.
        CurTowardVec = Vector3.left;
        InputVec = Vector3.left;

        Vector3 targetV3 = new Vector3(0, 0, 0);
        switch (RelativeP.CharaToward)
        {
            case BasicAvatar.CharacterToward.Right:
                targetV3 = new Vector3(0, 0, 180f);
                break;
            case BasicAvatar.CharacterToward.Left:
                targetV3 = new Vector3(0, 0, 0);
                break;
        }
        MainPartObj.transform.DORotate(targetV3, 0.5f);
    }

    protected override void Start()
    {
        base.Start();
    }


    public override void OnFlipBody(BasicAvatar.CharacterToward toward)
    {
        base.OnFlipBody(toward);
        switch (toward)
        {
            case (BasicAvatar.CharacterToward.Left):
                // Keeps the vertical component and forces x to the new facing side, so the aim
                // mirrors rather than snaps; z is zeroed.
                CurTowardVec = new Vector3(-Mathf.Abs(CurTowardVec.x), CurTowardVec.y, 0);
                break;
            case (BasicAvatar.CharacterToward.Right):
                CurTowardVec = new Vector3(Mathf.Abs(CurTowardVec.x), CurTowardVec.y, 0);
                break;
        }
    }

    protected override void Update()
    {
        base.Update();

        // A Locked part keeps the pose that SetLockedState tweened to.
        if (RelativeBE.TotalState == Equipment.EquipmentState.Locked) { return; }

        //【计算当前瞄准朝向】
        switch (RotateActionType)
        {
            case TypeOfRotateAction.ByAimDir:
                RotateByAimDir();
                break;
            case TypeOfRotateAction.ByEngineInput:
                RotateByEInputVec();
                break;
        }
    }

    protected virtual void RotateByAimDir()
    {
        if (RelativeP == null) { return; }
        if (RelativeP.PlayerTotalActPermitState == Player.PlayerTotalActPermit.BanAll) { return; }

        // Turns at most AimRotateRadianSpd × deltaTime per frame (90°/s at 60 fps is 1.5°); the 0
        // magnitude delta keeps the vector's length. When the previous check marked the vector out
        // of the cone, the part's pose freezes while the vector keeps turning, and the part
        // resumes once the vector re-enters the cone.
        CurTowardVec = Vector3.RotateTowards(CurTowardVec, RelativeP.AimTargetDir, AimRotateRadianSpd * Time.deltaTime,0f);

        if (HasEnterLimArea == false)
        {
            RotateSelf();
        }

        CheckTowardVec();
    }

    protected virtual void RotateByEInputVec()
    {
        //【引擎可用前提下，以输入向量旋转】
        if (RelativeEngine == null) { return; }
        if (RelativeP.PlayerTotalActPermitState == Player.PlayerTotalActPermit.BanAll) { return; }


        // Input is read only when the engine allows at least 0.1 real or virtual speed; otherwise
        // the vector is unchanged, but RotateSelf and CheckTowardVec still run. Real input is used
        // when the player can move, virtual input otherwise.
        if (RelativeEngine.m_hvMaxSpeed >= 0.1f || RelativeEngine.virtual_hvMax >= 0.1f)
        {
            //Actual
            if (RelativeP.CanMove)
            {
                InputVec = RelativeEngine.InputMoveVec;
            }

            //Virtual
            else
            {
                InputVec = RelativeEngine.VirtualInputVec;
            }

            //【判断瞄准朝向】
            switch (RelativeP.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    // Facing left, up input gives a positive angle about -forward, which is
                    // clockwise and raises a left-pointing vector. Rotation in the direction
                    // leading deeper into the reached limit is blocked.
                    if (InputVec.y > 0f)
                    {
                        CurRotateSpd = Mathf.Abs(AimRotateAngleSpd);
                        RotateType = TypeOfRotate.Clockwise;

                    }
                    else if (InputVec.y < 0f)
                    {
                        CurRotateSpd = (-Mathf.Abs(AimRotateAngleSpd));
                        RotateType = TypeOfRotate.AntiClockwise;
                    }
                    else
                    {
                        CurRotateSpd = 0f;
                    }

                    if (!((HasEnterUpperLimArea == true && RotateType == TypeOfRotate.Clockwise)
                        || (HasEnterLowerLimArea == true && RotateType == TypeOfRotate.AntiClockwise)))
                    {
                        // Degrees this frame are speed × deltaTime: 90°/s with deltaTime 0.02
                        // turns 1.8°.
                        CurTowardVec = Quaternion.AngleAxis(CurRotateSpd * Time.deltaTime, -Vector3.forward) * CurTowardVec;
                    }
                    break;
                case BasicAvatar.CharacterToward.Right:
                    // Facing right the signs are mirrored: up input is anticlockwise, which raises
                    // a right-pointing vector.
                    if (InputVec.y > 0f)
                    {
                        CurRotateSpd = (-Mathf.Abs(AimRotateAngleSpd));
                        RotateType = TypeOfRotate.AntiClockwise;
                    }
                    else if (InputVec.y < 0f)
                    {
                        CurRotateSpd = Mathf.Abs(AimRotateAngleSpd);
                        RotateType = TypeOfRotate.Clockwise;
                    }
                    else
                    {
                        CurRotateSpd = 0f;
                    }

                    if (!((HasEnterUpperLimArea == true && RotateType == TypeOfRotate.AntiClockwise)
                        || (HasEnterLowerLimArea == true && RotateType == TypeOfRotate.Clockwise)))
                    {
                        CurTowardVec = Quaternion.AngleAxis(CurRotateSpd * Time.deltaTime, -Vector3.forward) * CurTowardVec;
                    }
                    break;
            }

        }
        RotateSelf();
        CheckTowardVec();
    }

    protected virtual void RotateSelf()
    {
        //【零件自身发生旋转】
        float targetAngle = 0f;

        switch (RelativeP.CharaToward)
        {
            case BasicAvatar.CharacterToward.Left:
                // The signed angle from the facing axis becomes the part's absolute world z
                // rotation; facing left, an upward vector gives a negative angle, while facing
                // right it gives a positive one.
                targetAngle = Vector3.Angle(CurTowardVec, -transform.right);
                if (Vector3.Dot(CurTowardVec, transform.up) > 0)
                {
                    targetAngle *= (-1f);
                }
                else
                {
                    targetAngle *= 1f;
                }
                break;
            case BasicAvatar.CharacterToward.Right:

                targetAngle = Vector3.Angle(CurTowardVec, transform.right);
                if (Vector3.Dot(CurTowardVec, transform.up) > 0)
                {
                    targetAngle *= 1f;
                }
                else
                {
                    targetAngle *= (-1f);
                }
                break;

        }

        MainPartObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, targetAngle));
    }

    protected virtual void CheckTowardVec()
    {
        HasEnterUpperLimArea = false;
        HasEnterLowerLimArea = false;
        HasEnterLimArea = false;

        // Quadrant and upper or lower side use the part's own axes, while the cone test uses world
        // right.
        dotResult_h = Vector3.Dot(CurTowardVec.normalized, transform.right);
        dotResult_v = Vector3.Dot(CurTowardVec.normalized, transform.up);

        angle_up = Vector3.Angle(CurTowardVec.normalized, transform.up);
        angle_down = Vector3.Angle(CurTowardVec.normalized, -transform.up);

        angle_right = Vector3.Angle(CurTowardVec.normalized, Vector3.right);

        if (dotResult_h < 0 && dotResult_v >= 0)
        {
            quadrant = 2;
        }
        else if (dotResult_h < 0 && dotResult_v < 0)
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


        switch (RelativeP.CharaToward)
        {
            case BasicAvatar.CharacterToward.Left:
                // Example with a limit of 45: a vector 120° from world right is below 135, so a
                // left-facing part is marked out of the cone.
                if (angle_right < (180f - MaxAngleLimWithRightV))
                {
                    HasEnterLimArea = true;
                }
                break;
            case BasicAvatar.CharacterToward.Right:
                if (angle_right > MaxAngleLimWithRightV)
                {
                    HasEnterLimArea = true;
                }
                break;
        }

        if (HasEnterLimArea)
        {
            // The side is chosen by the sign of the vertical dot product, with 0 counted as upper.
            if (dotResult_v >= 0)
            {
                HasEnterUpperLimArea = true;
            }
            else
            {
                HasEnterLowerLimArea = true;
            }
        }
    }


    public enum TypeOfRotate
    {
        Clockwise,
        AntiClockwise,
    }

    /// <summary>
    /// Selects which rotation path Update runs each frame.
    /// </summary>
    public enum TypeOfRotateAction
    {
        ByAimDir,
        ByEngineInput
    }
}
