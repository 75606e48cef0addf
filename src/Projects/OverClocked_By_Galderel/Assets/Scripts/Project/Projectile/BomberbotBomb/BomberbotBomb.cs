/*
 * A bomb projectile that keeps extra colliders in CrossColliderList. On spawn it turns trigger
 * judging off and disables every listed collider. DisableAllJudgement disables them again after
 * the base call. Nothing here re-enables them.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;


namespace Projectile
{
    //投掷炸弹子弹

    public class BomberbotBomb : BasicProjectile
    {
        [Tooltip("")]
        public List<Collider> CrossColliderList=new List<Collider>();

        protected override void OnSpawned(SpawnPool pool)
        {
            base.OnSpawned(pool);
            CanJudgeTrigger = false;
            for (int i = 0; i < CrossColliderList.Count; i++)
            {
                CrossColliderList[i].enabled = false;
            }
        }

        public override void DisableAllJudgement()
        {
            base.DisableAllJudgement();
            for (int i = 0; i < CrossColliderList.Count; i++)
            {
                CrossColliderList[i].enabled = false;
            }
        }
    }

}
