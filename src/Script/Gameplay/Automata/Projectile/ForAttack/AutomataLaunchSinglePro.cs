/*
 * Attack that fires either one projectile or a chain of laser ray segments when the base class
 * calls ExecuteAttack. LaunchPro gets the prefab through GetProPre, which falls back to
 * RelativePro and sets m_useDefPreThisTime when the chosen source yields nothing. A normal
 * projectile is spawned from ProPool, given data according to its source, then placed and turned
 * toward AssignedProToward. A laser prefab goes instead to LaunchLaserRayPro, where each segment
 * starts at the previous segment's end position and direction. Segments keep coming until SetRay
 * returns false or the bounce limit is reached. ChangeProOriginPosAndRot must run before either
 * path, since both read OriginProPos and AssignedProToward.
 */
using System.Collections.Generic;
using Pixeye.Unity;
using UnityEngine;

public class AutomataLaunchSinglePro : BasicAutomataAtkAction
{
    public enum SourceOfLaunchPro
    {
        FromSelfProList,
        FromPlayerWeapon
    }

    public enum TypeOfOriProToward
    {
        AimToCurosr, //自动朝向当前光标方向
        Custom, //自动指定朝向（在ExecuteAttack()函数之前设定AssignedProTowards即可
        OwnerAmFirePosDir,//与无人机的开火口朝向
        Default //始终朝右
    }


    [Header("SinglePro相关")]
    [Tooltip("攻击所发射的Pro的来源")]
    public SourceOfLaunchPro LaunchProSource;

    #region -----------------------面向属性

    [HideInInspector]
    public Vector3 OriginProPos;

    [Tooltip("发射物初始朝向及位置")]
    public TypeOfOriProToward OriProTowardType;

    [Tooltip("指定的发射物朝向")]
    public Vector3 AssignedProToward;
    #endregion

    [HideInInspector]
    public Projectile.BasicProjectile ProToLaunchThisTime;


    #region ---------------------弹射物通用
    [Foldout("发射物基础特性设定", true)]
    [Tooltip("可否穿透")]
    public bool CanThroughTarget;
    [Tooltip("可否弹跳(laserRay型若要弹跳，需要此处开启)")]
    public bool CanBounce;

    [Tooltip("重新指定最大可弹跳次数")]
    [Foldout("发射物基础特性设定", false)]
    public int MaxBounceTimes=1;
    #endregion

    #region ----------------------------激光相关
    [Foldout("激光发射物相关",true)]
    [Tooltip("射线最大长度")]
    public float RayMaxDistance=200;

    [Tooltip("射线判定宽度")]
    public float RayWidth=0.25f;

    [Tooltip("激光表现图片宽度")]
    public float RayImageWidth=0.5f;

    protected Projectile.LaserRayPro m_LaserRayPreSc;

    [Foldout("激光发射物相关", false)]
    [HideInInspector]
    public int m_RayBouncedTime;

    protected Projectile.LaserRayPro.ImpactInfor m_impactInfor;
    #endregion

    #region -----------------音频---------------------
    [Header("音效相关")]
    [Tooltip("")]
    public GameObject AtkSFXPre;
    #endregion

    /// <summary>
    /// Set only by the fallback in GetProPre and cleared at the end of LaunchPro, so it affects a
    /// single launch.
    /// </summary>
    private bool m_useDefPreThisTime;

    public override void OnInitFunction() {
        base.OnInitFunction();

        // For example, 0 or a negative value becomes 1.
        if (MaxBounceTimes<1) {
            MaxBounceTimes = 1;
        }
    }

    public override void ExecuteAttack() {
        base.ExecuteAttack();
        LaunchPro();
    }

    //获取相关ProPrefab
    protected void GetProPre() {
        // With FromSelfProList and no RelativePro, this returns early and leaves
        // ProToLaunchThisTime unchanged.
        switch (LaunchProSource) {
            case SourceOfLaunchPro.FromSelfProList:
                if (RelativePro) {
                    ProToLaunchThisTime = RelativePro.GetComponent<Projectile.BasicProjectile>();
                }
                else {
                    return;
                }
                
                break;
            case SourceOfLaunchPro.FromPlayerWeapon:
                ProToLaunchThisTime = RelativeAutomata.GetProPreFromPlayerWeapon();
                break;
        }

        //如果未取到，从本地原始的取
        if (ProToLaunchThisTime==null) {
            // Reached when the player weapon yields no projectile; the automata's own prefab is
            // used and initialized with weapon data below.
            m_useDefPreThisTime = true;
            ProToLaunchThisTime = RelativePro.GetComponent<Projectile.BasicProjectile>();
        }
    }

    //执行发射
    public virtual void LaunchPro() {

        //一.获取射击物
        if (!m_useDefPreThisTime) {
            // Because the flag is cleared at the end of each launch, the prefab is normally
            // resolved again on every shot.
            GetProPre();
        }

        // With no prefab there is nothing to spawn, and the sound and flag reset below are skipped
        // too.
        if (ProToLaunchThisTime == null) {
            return;
        }

        if (!ProToLaunchThisTime.IsLaserRayPro) {               
            Transform shootPro = ProPool.Spawn(ProToLaunchThisTime.gameObject);
            // Data setup depends on how the prefab was obtained: the fallback and FromPlayerWeapon
            // both use weapon plus automata data, while FromSelfProList uses automata data only.
            SpawnedProThisAtk = shootPro.GetComponent<Projectile.BasicProjectile>();
            //1.发射物属性初始化
            if (m_useDefPreThisTime) {
                //如果使用默认AM自己携带的发射物，就使用AM数值
                SpawnedProThisAtk.InitWProDataByAutomata(RelativeAutomata.RelativePlayer.CurrentWeapon, RelativeAutomata);

            }
            else {
                switch (LaunchProSource) {
                    case SourceOfLaunchPro.FromSelfProList:
                        SpawnedProThisAtk.InitDataByAutomata(RelativeAutomata);
                        break;
                    case SourceOfLaunchPro.FromPlayerWeapon:
                        //发射具体pro时初始化
                        SpawnedProThisAtk.InitWProDataByAutomata(RelativeAutomata.RelativePlayer.CurrentWeapon, RelativeAutomata);
                        break;
                }
            }
            

            //2.将该PRO 开火口为 起点
            if (RelativeAutomata.FirePos) {
                // CorrectProjPosAndRot later sets the position to OriginProPos, which takes the
                // final say.
                shootPro.position = RelativeAutomata.FirePos.position;
            }

            //3.匹配射击物朝向
            ChangeProOriginPosAndRot();

            //4.匹配射击物朝向和位置
            CorrectProjPosAndRot(shootPro);
        }
        else {
            //激光型：
            ChangeProOriginPosAndRot();
            // Laser segments are placed from the freshly computed origin and direction rather than
            // from a spawned transform.
            LaunchLaserRayPro(OriginProPos, AssignedProToward);
        }

        

        // Cleared so the next launch resolves its prefab again.
        m_useDefPreThisTime = false;
        if (AtkSFXPre && ProToLaunchThisTime) {
            AudioManager.PlaySoundEffect(AtkSFXPre, ProToLaunchThisTime.transform.position);
        }
    }

    //根据类型更改pro的原初始位置和朝向
    public virtual void ChangeProOriginPosAndRot() {
        // Custom has no case, so OriginProPos and AssignedProToward keep whatever was set before
        // the call.
        switch (OriProTowardType) {
            case TypeOfOriProToward.AimToCurosr:
                if (RelativeAutomata.FirePos != null) {
                    OriginProPos = RelativeAutomata.FirePos.transform.position;
                }
                // Unit vector from the origin to the cursor; for example, origin (0,0) and cursor
                // (3,4) give (0.6,0.8).
                AssignedProToward = (RelativeAutomata.RelativePlayer.MyCursorWorldPos - OriginProPos).normalized;
                break;
            case TypeOfOriProToward.OwnerAmFirePosDir:
                // This branch reads FirePos directly, so it needs the automata to have one.
                AssignedProToward= RelativeAutomata.FirePos.transform.right;
                OriginProPos = RelativeAutomata.FirePos.transform.position;
                break;
            case TypeOfOriProToward.Default:
                AssignedProToward=Vector3.right;
                if (RelativeAutomata.FirePos != null) {
                    OriginProPos = RelativeAutomata.FirePos.transform.position;
                }
                else {
                    OriginProPos = RelativeAutomata.transform.position;
                }
                break;
        }
    }

    #region 弹射物相关辅助计算

    //矫正射击方向
    public virtual void CorrectProjPosAndRot(Transform trans) {
        // Turns the projectile's right axis onto the target direction. For example, right (1,0)
        // toward (0,1) gives 90 with cross z +1, so z plus 90.
        trans.position = OriginProPos;
        float differenceAngle = Vector3.Angle(trans.right, AssignedProToward);
        if (Vector3.Cross(trans.right, AssignedProToward).z > 0)
        {
            trans.rotation = Quaternion.Euler(new Vector3(0, 0, trans.eulerAngles.z + differenceAngle));
        }
        else
        {
            trans.rotation = Quaternion.Euler(new Vector3(0, 0, trans.eulerAngles.z - differenceAngle));
        }
    }


    //发射激光弹射（手动设定原发射理 和朝向
    protected List<Projectile.LaserRayPro> LaunchLaserRayPro(Vector3 rayStartPos, Vector3 towardVec)
    {
        List<Projectile.LaserRayPro> rtList = new List<Projectile.LaserRayPro>();

        // Starting at -1 allows MaxBounceTimes+1 segments: with a limit of 1, the count goes -1,
        // then 0, then 1, and stops after two segments.
        m_RayBouncedTime = -1;
        bool IfRayMiss = true;

        int tempIndex = 0;
        //ray基础设置
        m_impactInfor.EndPosition = rayStartPos;
        m_impactInfor.NextJumpOrient = towardVec;
        m_impactInfor.LastImpactCenter = new Vector3(-1000, -1000, 0);

        // Continues only while the last SetRay returned true and the bounce count is still below
        // the limit.
        while (IfRayMiss == true && m_RayBouncedTime < MaxBounceTimes) {
            //实例化激光射线
            Transform rayI = ProPool.Spawn(ProToLaunchThisTime.gameObject);
            Projectile.LaserRayPro newLaseRay = rayI.GetComponent<Projectile.LaserRayPro>();

            //激光射线属性初始化
            switch (LaunchProSource) {
                case SourceOfLaunchPro.FromSelfProList:
                    newLaseRay.InitDataByAutomata(RelativeAutomata);
                    break;
                case SourceOfLaunchPro.FromPlayerWeapon:
                    newLaseRay.InitWProDataByAutomata(RelativeAutomata.RelativePlayer.CurrentWeapon, RelativeAutomata);
                    break;
            }

            

            rtList.Add(newLaseRay);
            SpawnedProThisAtk = newLaseRay;

            if (CanThroughTarget==true) {
                SpawnedProThisAtk.CanThrough = true;
            }
            if (CanBounce==true) {
                SpawnedProThisAtk.CanBounce = true;
                SpawnedProThisAtk.AssginBounceEffect(MaxBounceTimes);
            }

            newLaseRay.SetRaySizeProperty(RayMaxDistance, RayWidth, RayImageWidth, 1);

            //设置射线位置和朝向/宽度
            rtList[tempIndex].RayWidth = RayWidth;
            // Each segment starts at the previous impact's end position and heads along its next
            // direction; the first uses the values set above.
            IfRayMiss=rtList[tempIndex].SetRay(m_impactInfor.EndPosition, m_impactInfor.NextJumpOrient, m_impactInfor.LastImpactCenter);
            //记录下一条射线的起始位置和朝向

            m_impactInfor = rtList[tempIndex].CurrentImpactInfor;
            //将该射线一部分属性传递给弹射得到的下一条射线
            if (tempIndex == 0) {
                // The first segment becomes the head, and every later segment is registered on it
                // as a derived bounce ray.
                rtList[0].AssignAsHeadRay();
            }
            else {
                rtList[0].GetMyDerivedBounceRay(rtList[tempIndex]);
            }

            //只有激光弹射物才会走到这里。不用检查弹射boolean
            tempIndex++;
            // Without bouncing, exactly one segment is fired.
            if (CanBounce == false) {
                break;//不可弹射则单线
            }

            m_RayBouncedTime++;
        }

        return rtList;
    }
    #endregion


}
