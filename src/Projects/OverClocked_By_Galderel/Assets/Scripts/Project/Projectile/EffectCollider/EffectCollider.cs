/*
 * A pooled area effect whose capsule trigger acts on debris pieces. InitEffectCollider sets the
 * radius, the force values and the lifetime. Update adds frame time and despawns the object to the
 * pool it was spawned from once the lifetime passes. Pieces on layer 20 tagged "Untagged" that
 * have a PiecesGizmos get FlyToTheMoon, using a force scaled by their distance from the center.
 */
using UnityEngine;
using PathologicalGames;

namespace Projectile{
    public class EffectCollider:MonoBehaviour{
        //碰撞器
        [Tooltip("效果区域用碰撞器")]
        public CapsuleCollider Collider;
        //生存时间
        protected float LifeTime;

        protected float m_lifeTimer;

        protected SpawnPool m_EffectPool;

        protected PiecesGizmos m_TempPG;

        //实例中心点碎片吸引力  用于控制碎片在边缘和中心的吸引力差距
        protected float ForceInCenter=30;

        //碎片距离中心点靠近  
        protected float RangeParam=0.2f;
        protected virtual void OnSpawned(SpawnPool pool){
            m_EffectPool=pool;
        }

        /// <summary>
        /// LifeTime has no initial value, so without this call it is 0, and the first Update with
        /// positive deltaTime recycles the object.
        /// </summary>
        public void InitEffectCollider(float effectRange,float forceInCenter,float rangeParam,float lifeTime){
            Collider.radius=effectRange;
            ForceInCenter=forceInCenter;
            RangeParam=rangeParam;
            LifeTime=lifeTime;
        }

        protected virtual void Update(){
            m_lifeTimer+=Time.deltaTime;
            if(m_lifeTimer>LifeTime){
                OnRecycle();
            }
        }

        public virtual void OnRecycle(){
            // The timer is cleared before despawning so a reused instance starts its life at zero.
            m_lifeTimer=0f;
            m_EffectPool.Despawn(this.transform);
        }

        public virtual void OnTriggerEnter(Collider other){
            //特效将碎片拽到中心  -》  用力排斥会导致持续不断的碎片flytothemoon 使碎片飞的四分五裂
            if(other.gameObject.layer == 20){

                //不要对tag为light的碎片产生吸引力
                if(other.CompareTag("Untagged")){
                    m_TempPG=other.GetComponent<PiecesGizmos>();
                    if(m_TempPG){
                        // The direction points from this center to the piece. With radius 2,
                        // ForceInCenter 30 and RangeParam 0.2, a piece at distance 1 gets
                        // 30*(0.5+0.2)=21, one at the center gets 6, and one at the edge gets 36.
                        m_TempPG.FlyToTheMoon((other.transform.position-transform.position).normalized,ForceInCenter*(( Vector3.Distance(transform.position,other.transform.position)/Collider.radius)+RangeParam));
                    }
                    
                }
                
            }
                
            
        }
    }
}
