/*
 * Base relay for projectile animation events. Every method forwards to the method with the same
 * name on RelativeProjectile, which must be assigned first. AssignProjectile also caches the
 * projectile's animator.
 */
using UnityEngine;
using Projectile;

public class ProjectileAnimEvent : MonoBehaviour
{
    // 有关联的Projectile
    [HideInInspector]
    public BasicProjectile RelativeProjectile;
    protected Animator ProAnimator;
    //
    public virtual void AssignProjectile(BasicProjectile bp)
    {
        RelativeProjectile = bp;
        // The animator is taken from the projectile, not from this object.
        ProAnimator = RelativeProjectile.ProjectileAnim;
    }
    //
    void Start()
    {
        // This covers a projectile assigned in the inspector without going through
        // AssignProjectile.
        if (RelativeProjectile)
        {
            ProAnimator = RelativeProjectile.ProjectileAnim;
        }
    }
    public void SpecialAction()
    {
        RelativeProjectile.SpecialAction();
    }
    //
    public void OnProjAnimStart()
    {
        RelativeProjectile.OnProjAnimStart();
    }
    //
    public void OnAtkJudgeStart()
    {
        RelativeProjectile.OnAtkJudgeStart();
    }
    //
    public void OnAtkJudgeEnd()
    {
        RelativeProjectile.OnAtkJudgeEnd();
    }
    //
    public void OnProjAnimEnd()
    {
        RelativeProjectile.OnProjAnimEnd();
    }
    //
    public void SpawnIndieEffectAnim()
    {
        RelativeProjectile.SpawnIndieEffectAnim();
    }
    //
    public void DoProShake()
    {
        RelativeProjectile.DoProShake();
    }
}
