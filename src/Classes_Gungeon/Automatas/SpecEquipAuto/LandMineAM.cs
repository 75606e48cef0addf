/*
 * Mine automaton. When its move ends it listens for radar targets and starts searching. Finding a
 * target recalls it, and the end of that recall runs its attack action before base cleanup.
 */
using UnityEngine;

public class LandMineAM : Automata
{
    [Header("特性相关")]
    [Tooltip("")]
    public string IdleAnimName;
    [Tooltip("")]
    public GameObject RangePart;

    protected Vector3 m_OnEndOri = new Vector3(0, 0, 0);
    protected override void OnSpawned()
    {
        base.OnSpawned();
        RangePart.gameObject.SetActive(false);
    }

    public void BeginToShowRange()
    {
        RangePart.SetActive(true);
    }

    public void OnMoveEnd()
    {
        transform.eulerAngles = m_OnEndOri;
        // Routes every radar update into target acquisition.
        Radar.UpdateTargetEvent += GetTargetAndStartAim;
        SelfSearchTarget();
        m_AmPassedTime = 0;
        BaseSprite.transform.localEulerAngles = Vector3.zero;
    }

    public override void ActionIfSelfFindTarget()
    {
        AMCalledBack();
    }
    public override void OnCalledBackEnd()
    {
        // Acts only while the instance is still spawned in the automata pool, so an instance
        // already returned performs neither the attack nor the base cleanup.
        if (MetalMindGameManager.GMInstance.AutomataPool.IsSpawned(transform))
        {
            if (AtkAction)
            {
                AtkAction.OnExecute();
            }
            base.OnCalledBackEnd();
        }
    }
}
