/*
 * Manages a placed pillar that can link to another pillar through a projectile stretched between
 * them. It spawns at the ability's ordered target position. LinkTheWp sets both sides of the link
 * and fires the linking projectile from the midpoint, and CancelTheLink removes the projectiles
 * and references on both sides. The ability is notified at call-out end, to check links, and on
 * call-back; an EMP may also fire at call-out end.
 */
using UnityEngine;

public class WardenPillar : Automata
{
    [Header("WardenPillar")]
    [Tooltip("")]
    public AutomataLaunchSinglePro EMPAct;

    [HideInInspector]
    public BodyEqAAb.AAb_Warden WardenAAb;
    [HideInInspector]
    public WardenPillar WpWhichILink;
    [HideInInspector]
    public WardenPillar WpWhichLinkMe;
    protected Vector3 m_SpawnPos;

    protected float relativeDis;
    protected Vector3 relativeVec;
    [HideInInspector]
    public Projectile.BasicProjectile RelativeCurrentPro;

    protected AmAtkAction_WardenPillar WPAtkAction;

    #region Methods
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // Clears the link references so a pooled instance starts unlinked.
        WpWhichILink = null;
        WpWhichLinkMe = null;
    }
    public override void InitAutomata<T>(T summoner)
    {
        base.InitAutomata(summoner);
        WardenAAb = RelativeBEAAb.GetComponent<BodyEqAAb.AAb_Warden>();
        m_SpawnPos = WardenAAb.SkillOrderedTargetPos;
        if (AtkAction)
        {
            AtkAction.OnInitFunction();
            WPAtkAction = AtkAction as AmAtkAction_WardenPillar;
        }
        EMPAct.OnInitFunction();
    }

    public override void SetSpawnPos()
    {
        transform.position = m_SpawnPos;
    }

    public void LinkTheWp(WardenPillar targetWP, float distance)
    {
        WpWhichILink = targetWP;
        WpWhichILink.WpWhichLinkMe = this;
        relativeDis = distance;
        relativeVec = targetWP.transform.position - transform.position;
        CurrentProjIndex = 0;
        WPAtkAction.RelativeDis = relativeDis;
        WPAtkAction.AssignedProToward = relativeVec;
        // The projectile starts at the midpoint with z 0 and points at the other pillar: pillars
        // at (0,0,0) and (4,2,0) give origin (2,1,0) and direction (4,2,0).
        WPAtkAction.OriginProPos = new Vector3((transform.position.x + WpWhichILink.transform.position.x) / 2
                    , (transform.position.y + WpWhichILink.transform.position.y) / 2, 0);
        if (AtkAction)
        {
            AtkAction.OnExecute();
        }
    }

    public void CancelTheLink()
    {
        if (WpWhichILink)
        {
            // Each pillar despawns the projectile it holds, so cancelling clears both its own link
            // and the one made to it.
            DespawnCurrentPro();   
            WpWhichILink = null;
        }
        if (WpWhichLinkMe)
        {
            WpWhichLinkMe.DespawnCurrentPro();
            WpWhichLinkMe.WpWhichILink = null;
            WpWhichLinkMe = null;
        }
    }

    public void DespawnCurrentPro()
    {
        if (RelativeCurrentPro)
        {
            RelativeCurrentPro.EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
            RelativeCurrentPro = null;
        }
    }

    public override void AMCalledBack()
    {
        // Links are cut before the ability is notified and before the base recall runs.
        CancelTheLink();
        WardenAAb.WhenPillarCallBackFunc(this);
        base.AMCalledBack();
    }

    protected override void Update()
    {
        base.Update();
        if (RelativeCurrentPro)
        {
            // Keeps the link projectile drawn just above this pillar's sprite.
            RelativeCurrentPro.ChangeRenderSortIndex( MySprite.sortingOrder + 1);
        }
    }

    public override void OnCalledOutEnd()
    {
        base.OnCalledOutEnd();
        WardenAAb.CheckPillarLinkAfterCallOut(this);
        if (WardenAAb.DealEMPOnPlacedFlag)
        {
            EMPAct.OnExecute();
        }

    }
    #endregion
}
