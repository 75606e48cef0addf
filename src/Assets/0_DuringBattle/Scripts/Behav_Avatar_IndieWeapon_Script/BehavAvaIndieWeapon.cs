/*
 * Runs a separate weapon sprite that belongs to an avatar. It mirrors the owner's idle, walk and
 * rigidity animation through Animator parameters, forwards hit, shutdown and unstoppable flashes
 * to a SpriteCustomRender, and shows an aim laser and muzzle flashes. InitBehavAvaIW must run
 * first, because it caches the custom renderer, the owner and the laser start point that nearly
 * every other method reads. During an attack, OnNormalAtkStart only raises the OnLaser flag.
 * FixedUpdate then spawns the laser from the owner's effect pool and stretches it each physics
 * step while the owner is in normal work and visible. OnNormalAtkEnd despawns it.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using DG.Tweening;

public class BehavAvaIndieWeapon : MonoBehaviour
{
    [TooltipAttribute("主体部分")]
    public GameObject MainPart;
    [TooltipAttribute("主图片")]
    public SpriteRenderer MainSpriteRender;
    [TooltipAttribute("Animator")]
    public Animator MyAnimator;

    /// <summary>
    /// Fetched in InitBehavAvaIW from the MainSpriteRender object. The flash toggles, EnterWork and
    /// HideWhenDeath dereference it, so they cannot run before initialization.
    /// </summary>
    protected SpriteCustomRender m_CR;

    [HideInInspector]
    public BehavAvatar MyBehavAva;
    /// <summary>
    /// Only fetched and initialised when the owner's ClassType is Enemy; it stays null for Automata
    /// owners.
    /// </summary>
    protected EnemyAnimEvent m_EnemyAnimEvent;

    [TooltipAttribute("开火点位")]
    public Transform FirePos;
    /// <summary>
    /// Fetched in InitBehavAvaIW only when FirePos is assigned.
    /// </summary>
    protected FirePositionDetect FirePosDetect;

    [TooltipAttribute("是否默认隐藏该武器主体")]
    public bool IfHideMainPartNaturally;

    [TooltipAttribute("是否随Enemy待机/走路动画")]
    public bool IfBaseAnimWithEnemy;
    [TooltipAttribute("是否会随Enemy做出僵直动画")]
    public bool IfRigidityWithEnemy;

    /// <summary>
    /// These strings must match parameter and state names in the weapon's Animator controller;
    /// SetBool and Play look them up by name.
    /// </summary>
    [HideInInspector]
    public string IdleStateAnimName = "Idle";
    protected string LockedTransName = "Locked";
    protected string WalkTransName = "Walk";
    protected string RigidityAnimStateName = "RigidityState";
    protected string ExitRigidityTransName = "RecoverRigidity";

    [HeaderAttribute("开火特效相关")]
    [TooltipAttribute("开火特效物体")]
    public GameObject FireEffectObj;
    [TooltipAttribute("开火特效生成点")]
    public Transform FireEffectPos;
    [TooltipAttribute("开火特效是否跟随")]
    public bool IfGunFlameFollow;

    [TooltipAttribute("在enemy瞄准时是否随着转动")]
    public bool IfRotateWithEnemyAim = true;

    /// <summary>
    /// AimLaser
    /// </summary>
    [HeaderAttribute("AimLaser")]
    [TooltipAttribute("攻击前是否显示瞄准线")]
    public bool HaveAimLaser;
    [TooltipAttribute("瞄准线预制体")]
    public GameObject AimLaserPrefab;
    /// <summary>
    /// Holds the pooled laser instance while one is showing and is null otherwise.
    /// UpdateAimLaserEndPos creates it on demand, and CancleAimLaser returns it to a pool and
    /// clears it.
    /// </summary>
    public Effect_AimLaser MyAimLaserEffect;
    [TooltipAttribute("瞄准线起始位置（空则默认FirePos）")]
    public Transform LaserStartPoint;
    [TooltipAttribute("瞄准线宽度")]
    public float LaserWidth;
    [TooltipAttribute("")]
    public LayerMask EndPointHitLayer;

    /// <summary>
    /// Request flag for the laser. StartAimLaser sets it and CancleAimLaser clears it; the spawn
    /// itself waits for the next FixedUpdate.
    /// </summary>
    [HideInInspector]
    public bool OnLaser;
    /// <summary>
    /// Cleared together with StopAllCoroutines in CancleAimLaser.
    /// </summary>
    protected Coroutine m_timer;

    private void Awake()
    {

    }

    /// <summary>
    /// The laser is recomputed every physics step, so it follows the owner's current aim vector.
    /// </summary>
    public void FixedUpdate()
    {
        UpdateAimLaserEndPos();
    }

    public void InitBehavAvaIW(BehavAvatar bAva)
    {
       if (FirePos)
        {
            FirePosDetect = FirePos.GetComponent<FirePositionDetect>();
        }

        m_CR = MainSpriteRender.gameObject.GetComponent<SpriteCustomRender>();

        // When the laser is enabled but no start point is set, the laser starts at FirePos; if
        // FirePos is also unset, the start point stays null.
        if (HaveAimLaser && !LaserStartPoint)
        {
            LaserStartPoint = FirePos;
        }

        MyBehavAva = bAva;
        switch (MyBehavAva.ClassType)
        {
            case BasicAvatar.TypeOfClass.Enemy:
                // Enemy owners need an EnemyAnimEvent on the main sprite object, bound to the
                // owner's Enemy component. Automata owners need nothing extra.
                m_EnemyAnimEvent = MainSpriteRender.gameObject.GetComponent<EnemyAnimEvent>();
                m_EnemyAnimEvent.Init(MyBehavAva.GetComponent<Enemy>());
                break;
            case BasicAvatar.TypeOfClass.Automata:
                break;
        }

        // Weapons that are hidden by default also stop turning with the enemy's aim.
        // HideIndieWeapon calls StopHittedFlash, which uses m_CR, so this block must stay after
        // m_CR is fetched.
        if (IfHideMainPartNaturally)
        {
            IfRotateWithEnemyAim = false;
            HideIndieWeapon();
        }
    }

    public void UpdateRenderSort(int sortNum)
    {
        MainSpriteRender.sortingOrder = sortNum;
    }

    /// <summary>
    /// Sets MainPart's visibility from IfHideMainPartNaturally and keeps the animator off until
    /// EnterWork turns it back on.
    /// </summary>
    public virtual void GetPreparation()
    {
        if (IfHideMainPartNaturally) 
        { 
            if (MainPart)
            {
                MainPart.SetActive(false);
            }
        }
        else if (MainPart)
        {
            MainPart.SetActive(true);
        }

        MyAnimator.enabled = false;
    }

    /// <summary>
    /// Turns the animator on, clears the Locked bool and re-enables the custom renderer so the
    /// weapon can animate and flash.
    /// </summary>
    public virtual void EnterWork()
    {
        MyAnimator.enabled = true;
        MyAnimator.SetBool(LockedTransName, false);
        m_CR.enabled = true;
    }

    /// <summary>
    /// Stops any hit flash before it deactivates the main part and the animator.
    /// </summary>
    public virtual void HideIndieWeapon()
    {
        StopHittedFlash();

        if (MainPart)
        {
            MainPart.SetActive(false);
        }

        MyAnimator.enabled = false;
    }

    public virtual void ShowIndieWeapon()
    {
        if (MainPart)
        {
            MainPart.SetActive(true);
        }

        MyAnimator.enabled = true;

        // After being reactivated, the owner corrects the weapon's transform and facing so the
        // weapon appears in the right pose.
        MyBehavAva.WeaponTransCorrect();
        MyBehavAva.ChangeCharaToward();
    }

    public void FlashWhenHitted()
    {
        m_CR.Z_StartFlashColorByHitted();
    }

    public void StopHittedFlash()
    {
        m_CR.Z_StopFlashHittedColor();
    }

    /// <summary>
    /// true starts a continuous shutdown flash on the custom renderer; false stops it.
    /// </summary>
    public void ToggleShutDownEffect(bool toggle)
    {
        if (toggle)
        {
            m_CR.Z_StartContinueShutDownFlash();
        }
        else
        {
            m_CR.Z_StopShutDownFlash();
        }
    }

    public void ToggleUnstoppableEffect(bool toggle)
    {
        if (toggle)
        {
            m_CR.Z_StartUnstoppableOLFlash();
        }
        else
        {
            m_CR.Z_StopUnstoppableOLFlash();
        }
    }

    /// <summary>
    /// Returns the laser to the game manager's effect pool, then stops every coroutine on this
    /// component, not only m_timer.
    /// </summary>
    public void CancleAimLaser()
    {
        OnLaser = false;

        if (MyAimLaserEffect)
        {
            MetalMindGameManager.GMInstance.EffectPool.Despawn(MyAimLaserEffect.transform);
            MyAimLaserEffect = null;
        }

        StopAllCoroutines();
        m_timer = null;
    }

    /// <summary>
    /// Does nothing without a prefab. Otherwise the laser appears on the next FixedUpdate, provided
    /// the owner is in NormalWork and not invisible.
    /// </summary>
    public void StartAimLaser()
    {
        if (AimLaserPrefab)
        {
            OnLaser = true;
        }
    }

    /// <summary>
    /// 若传入参数无修改意图则传入-1或null
    /// </summary>
    /// <param name="laserObj"></param>
    /// <param name="laserStartPoint"></param>
    /// <param name="laserWidth"></param>
    /// <param name="atkDely"></param>
    public void ResetAimLaserParam(GameObject laserObj, Transform laserStartPoint, float laserWidth, float atkDely)
    {
        if (laserObj)
        {
            AimLaserPrefab = laserObj;
        }

        // A null start point keeps the current one.
        if (laserStartPoint) 
        {
            LaserStartPoint = laserStartPoint;
        }

        // -1 is the marker for keeping the current width; any other value, 0 included, replaces
        // it. A laser that is already spawned keeps its prefab until CancleAimLaser despawns it,
        // and only then does a new prefab take effect.
        if (laserWidth != -1)
        {
            LaserWidth = laserWidth;
        }
    }

    /// <summary>
    /// Only works while a prefab is set, OnLaser is true, the owner is in NormalWork and the owner
    /// is not invisible. When any of these fails, an existing laser stays as it was until it is
    /// cancelled.
    /// </summary>
    protected void UpdateAimLaserEndPos()
    {
        if (AimLaserPrefab && OnLaser && MyBehavAva.BehavAvaWorkState == BehavAvatar.WorkStateOfBehavAva.NormalWork && !MyBehavAva.IsInvisible)
        {
            if (!MyAimLaserEffect)
            {
                // Spawned as a child of LaserStartPoint with zero local position and rotation, so
                // it starts exactly at that point and moves with it.
                MyAimLaserEffect = MyBehavAva.EffectPool.Spawn(AimLaserPrefab, LaserStartPoint).GetComponent<Effect_AimLaser>();
                MyAimLaserEffect.transform.localPosition = Vector3.zero;
                MyAimLaserEffect.transform.localRotation = Defination.ConstValue.ZeronQuaternion;
            }

            // When the small box at the start point overlaps the Player or Obstacle layers, the
            // laser is shrunk to length 0.01 so it barely shows, for example when the muzzle sits
            // inside a wall.
            if (Physics.CheckBox(LaserStartPoint.position, Defination.ConstValue.ZZPO, Defination.ConstValue.ZeronQuaternion, 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Obstacle")))
            {
                MyAimLaserEffect.SetMySpriteSize(0.01f, LaserWidth);
            }
            else
            {
                Debug.DrawRay(LaserStartPoint.position, MyBehavAva.CurAimVec * 100f);

                RaycastHit hit;
                // Casts up to 100 units along the owner's CurAimVec on EndPointHitLayer. A hit 6
                // units away gives a sprite 6 long and LaserWidth wide. With no hit, the size from
                // the previous step stays. Vector2.Distance ignores depth.
                if(Physics.Raycast(LaserStartPoint.transform.position, MyBehavAva.CurAimVec, out hit, 100f, EndPointHitLayer))
                {
                    MyAimLaserEffect.SetMySpriteSize(Vector2.Distance(hit.point, LaserStartPoint.transform.position), LaserWidth);
                    // Copies the Y scale of the owner's IndieWeaponPart, so the laser takes on any
                    // flip of the weapon part.
                    MyAimLaserEffect.transform.localScale = new Vector3(1f, MyBehavAva.IndieWeaponPart.localScale.y, 1f);
                }
            }

            // Drawn one sorting order below the weapon sprite, so it appears behind it.
            MyAimLaserEffect.AssignSpriteRenderSort(MainSpriteRender.sortingOrder - 1);
        }
    }

    public void OnNormalAtkStart()
    {
        if (HaveAimLaser)
        {
            StartAimLaser();
        }
    }

    public void OnNormalAtkEnd()
    {
        CancleAimLaser();
    }

    /// <summary>
    /// Idle is reached only by clearing the Walk bool, and only when the weapon follows the enemy's
    /// base animation.
    /// </summary>
    public void PlayIdleAnim()
    {
        if (!IfBaseAnimWithEnemy)
            return;

        MyAnimator.SetBool(WalkTransName, false);
    }

    public void PlayWalkAnim()
    {
        if (!IfBaseAnimWithEnemy)
            return;

        MyAnimator.SetBool(WalkTransName, true);
    }

    public void PlayRigidityAnim()
    {
        if (!IfRigidityWithEnemy)
            return;

        MyAnimator.SetBool(ExitRigidityTransName, false);
        // Playing on layer 0 from normalized time 0 restarts the rigidity state even if the weapon
        // is already in it.
        MyAnimator.Play(RigidityAnimStateName,0,0f);
    }

    public void ExitRigidityAnim()
    {
        // Guarded only by whether the animator is active, not by IfRigidityWithEnemy.
        if (!MyAnimator.isActiveAndEnabled)
            return;
        MyAnimator.SetBool(ExitRigidityTransName, true);
    }

    public void PlayAssignedAnim(string transName)
    {
        // An empty name is skipped.
        if (transName == string.Empty)
        {
            return;
        }

        if (IfBaseAnimWithEnemy)
        {
            // Walk is cleared first so the walk transition does not compete with the assigned one.
            // This method never sets the assigned bool back to false.
            MyAnimator.SetBool(WalkTransName, false);
        }
        MyAnimator.SetBool(transName, true);
    }

    /// <summary>
    /// Stops all three flash effects before it disables the custom renderer. MainPart must be
    /// assigned here, because this method uses it without a check.
    /// </summary>
    public void HideWhenDeath()
    {
        StopHittedFlash();
        ToggleShutDownEffect(false);
        ToggleUnstoppableEffect(false);
        m_CR.enabled = false;
        MainPart.SetActive(false);
        MyAnimator.SetBool(WalkTransName, false);
        MyAnimator.enabled = false;
    }

    public void SpawnGunFlameEffect()
    {
        Transform gameFlame = MyBehavAva.EffectPool.Spawn(FireEffectObj);
        // The flash spawns at FireEffectPos, or at FirePos when FireEffectPos is unset. It faces
        // the weapon's right vector and is sorted one order above the weapon sprite.
        Transform PosForPos = FireEffectPos ? FireEffectPos : FirePos;
        gameFlame.position = PosForPos.position;
        var egObj = gameFlame.GetComponent<EffectAnimObj>();
        egObj.SetEffectToward(transform.right);
        egObj.AssignSpriteRenderSort(MainSpriteRender.sortingOrder + 1);
        // A following flash is parented to the spawn point with unit local scale, so it moves with
        // the muzzle.
        if (IfGunFlameFollow)
        {
            egObj.StarttoFollowTrans(PosForPos);
            gameFlame.SetParent(PosForPos);
            gameFlame.localScale = Vector3.one;
        }      
    }
}
