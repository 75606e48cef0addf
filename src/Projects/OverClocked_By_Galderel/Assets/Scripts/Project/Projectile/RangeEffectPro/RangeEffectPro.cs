/*
 * An area-of-effect projectile. Awake marks it MeleeRange, spawning lets it pass through targets,
 * and an empty Update skips the base per-frame logic. On trigger entry it finds a BasicAvatar on
 * the collider or its parents. It counts entries per avatar and acts only on that avatar's first
 * entry.
 */
using PathologicalGames;
using UnityEngine;

//特殊 范围作用技能
public class RangeEffectPro : Projectile.BasicProjectile
{
    protected override void Awake()
    {
        base.Awake();
        ProjectileType = TypeOfProjectile.MeleeRange;
    }


    protected override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
        CanThrough = true;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    protected override void Update()
    {
    }


    public override void OnTriggerEnter(Collider other)
    {
        // For layer 8 the mask bit is 1<<8=256. The hit passes only if TargetLayer includes that
        // bit, the collider is not ignored, and judging is enabled.
        int tLayer = 1 << other.gameObject.layer;
        if (((tLayer & TargetLayer.value) == tLayer) && m_ignoreCollider!=other && CanJudgeTrigger)
        {
            BasicAvatar tempAvatar = other.gameObject.GetComponent<BasicAvatar>();
            
            
            if (null == tempAvatar)
                tempAvatar = other.GetComponentInParent<BasicAvatar>();
            if (m_ImpactState.ContainsKey(tempAvatar))
            {
                m_ImpactState[tempAvatar]++;
            }
            else
            {
                // The count is recorded before the Dead check, so a dead avatar is still counted
                // and its later entries only increment the count.
                m_ImpactState.Add(tempAvatar,1);
                if (tempAvatar.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
                    return;
                
                TriggerActionByHitTargetLayer(tempAvatar, Vector3.zero);
            }
            
        }
    }

    
    

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
    }
}
