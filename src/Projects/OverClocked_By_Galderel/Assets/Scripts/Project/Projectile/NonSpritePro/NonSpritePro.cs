/*
 * A projectile with no sprite. It does not move and does not assign or change a render sort index.
 * Ending its life runs only once per HasEnterTheEndOfPro: it runs the shared end-of-life step,
 * then OnRecycle. OnRecycle resets speed, lifetime, trail, bounce count and every hit list, and
 * stops coroutines. It then despawns the object if it is spawned and moves it under the
 * despawned-projectile holder.
 */
using PathologicalGames;
using UnityEngine;


namespace Projectile
{
    public class NonSpritePro : BasicProjectile
    {
        protected override void ProjectileMovement()
        {
        }

        protected override void AssignRenderSortIndex()
        {
            //无精灵的不分配渲染距离
        }

        public override void ChangeRenderSortIndex(int index)
        {
            //无精灵的不分配渲染距离
        }

        public override void
            EnterTheEndOfPro(BasicProjectile.TypeOfProEndLife endLifeType) //父类方法开头 所有需要回收的子类必须于结尾调用自己的OnRecycle
        {
            if (HasEnterTheEndOfPro)
            {
                return;
            }
            GeneralFuncOnProLifeEnd(endLifeType);
            //执行失效函数 取消所有正在进行的判定，并调用OnRecycle
            this.OnRecycle(endLifeType);
        }

        //子弹被对象池回收的基础函数
        protected override void OnRecycle(BasicProjectile.TypeOfProEndLife endLifeType
            ) //父类方法开头 所有需要回收的子类必须于结尾调用自己的OnRecycle
        {
            //相机震动置为否
            m_isRequCamShake = false;
            //当前速度归0
            CurProSpd = 0f;

            //寿命归0
            m_lifeTimer = 0f;

            //清空拖尾
            if (null != m_trailRenderer)
            {
                // The trail time is zeroed and the trail cleared, so a reused instance does not
                // draw its old path.
                m_trailRenderer.time = 0;
                m_trailRenderer.Clear();
            }

            m_ignoreCollider = null;
            m_currentBounceTimes = 0;
            RepateTarget.Clear();
            m_ImpactList.Clear();
            m_ImpactChar.Clear();
            ColliderList.Clear();
            m_ImpactBunkerList.Clear();

            // Coroutines are stopped so pending ones do not keep acting on an object that is being
            // returned to the pool.
            StopAllCoroutines(); //停止协程的执行

            // Despawn is skipped unless the state is Spawned. The reparenting below happens in
            // both cases.
            if (ProSpawnState == StateOfProSpawn.Spawned)
            {
                m_MySpawnPool.Despawn(transform); //子弹对象池   回收
            }
            transform.parent = MetalMindGameManager.GMInstance.DespawnedProjectileGrave.transform; //恢复挂载

        }

        public void OnTirggerStay(Collider other)
        {
            
        }
    }

}
