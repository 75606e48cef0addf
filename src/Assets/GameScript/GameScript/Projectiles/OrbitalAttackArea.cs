/*
 * Drives an orbital strike area that follows a target, explodes with camera shake and smoke, then
 * ends in one of two ways. While IsWorking, TrackingTraget moves it toward a given position.
 * ExecuteExplode spawns pooled smoke that follows it. EndOrbitalLaser stops tracking and either
 * fades out or plays the bloom and leaves a ground mark; in both cases the smoke is dismissed.
 * AnimList and SpriteRenderList are used as paired lists by index.
 */
namespace Projectile
{
    using UnityEngine;
    using System.Collections.Generic;
    using DG.Tweening;

    public class OrbitalAttackArea : BasicProjectile
    {
        [Header("发射物相关")]
        [Tooltip("攻击区域动画状态机")]
        public List<Animator> AnimList = new List<Animator>();
        [Tooltip("攻击区域SpriteRenerder")]
        public List<SpriteRenderer> SpriteRenderList = new List<SpriteRenderer>();
        [Tooltip("攻击区域扬尘特效")]
        public List<GameObject> SmokeEffectList = new List<GameObject>();
        /// <summary>
        /// Smoke effects spawned by SpawnSmokeEffect, kept so they can be dismissed together.
        /// </summary>
        protected List<EffectAnimObj> m_OnlineSmokeEffectList = new List<EffectAnimObj>();
        [Tooltip("攻击结束后地面被攻击效果 ")]
        public GameObject GroundRemin;
        [HideInInspector]
        public List<BasicAvatar> TargetList = new List<BasicAvatar>();
        protected override void OnSpawned(PathologicalGames.SpawnPool pool)
        {
            // Restores full opacity that an earlier fade-out may have left; SpriteRenderList needs
            // at least as many entries as AnimList.
            for (int i = 0; i < AnimList.Count; i++)
            {
                SpriteRenderList[i].color = new Color(1, 1, 1, 1);
            }
            base.OnSpawned(pool);
            // Collider 0 starts off on each spawn and is turned off again on despawn.
            ProjCollList[0].enabled = false;
        }
        protected override void OnDespawned()
        {
            base.OnDespawned();
            ProjCollList[0].enabled = false;
        }

        /// <summary>
        /// 持续追踪目标位置
        /// </summary>
        /// <param name="targetPosition"></param>
        public void TrackingTraget(Vector3 targetPosition)
        {
            if (IsWorking)
                if(Vector3.Distance(this.transform.position,targetPosition)>0.1f)
                {
                    // Steps toward the target by CurProSpd × dt each call, e.g. 5 × 0.02 = 0.1
                    // units; it stops moving once within 0.1 units.
                    Vector3 m_TempDirect = this.transform.position - targetPosition;
                    m_TempDirect = m_TempDirect.normalized;
                    this.transform.position = this.transform.position - m_TempDirect * Time.deltaTime * CurProSpd;
                }
        }

        public void ExecuteExplode()
        {
            m_CameraController.DoCameraShake(Vector3.one, ShakeSpeed, ShakeRange, ShakeTime);
            // The third sprite is resized to 3 by 20 for the explosion.
            this.SpriteRenderList[2].size = new Vector2(3, 20);
            SpawnSmokeEffect();
        }
        protected void SpawnSmokeEffect()
        {
            // Existing smoke is dismissed first, so repeated calls never stack effects.
            DespawnSmokeEffect();
            for (int i = 0; i < this.SmokeEffectList.Count; i++)
            {
                EffectAnimObj m_TempEffectObj =  m_EffectPool.Spawn(SmokeEffectList[i]).GetComponent<EffectAnimObj>();
                m_TempEffectObj.transform.position = this.transform.position;
                m_TempEffectObj.StarttoFollowTrans(this.transform);
                m_OnlineSmokeEffectList.Add(m_TempEffectObj);
            }
        }
        protected void DespawnSmokeEffect()
        {
            for (int i = 0; i < m_OnlineSmokeEffectList.Count; i++)
            {
                m_OnlineSmokeEffectList[i].DisappearSelf();
            }
            m_OnlineSmokeEffectList.Clear();
        }
        public  void EndOrbitalLaser()
        {
            IsWorking = false;
            // If the second animator is still in a Start-tagged state, every animation is frozen
            // and every sprite faded over 0.7 s, with each fade's completion ending the projectile
            // naturally. Otherwise the bloom plays and a ground remnant is left at this position.
            if (AnimList[1].GetCurrentAnimatorStateInfo(0).IsTag("Start"))
            {
                for (int i = 0; i < AnimList.Count; i++)
                {
                    AnimList[i].SetFloat("PlaySpeed", 0);
                    SpriteRenderList[i].DOFade(0, 0.7f).OnComplete(delegate ()
                    {
                        EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                    });
                }
            }
            else
            {
                for (int i = 0; i < AnimList.Count; i++)
                {
                    AnimList[i].SetBool("Bloom",true);
                }
                Transform m_tempGroundRemin =  m_EffectPool.Spawn(GroundRemin);
                m_tempGroundRemin.localScale = Vector3.one;
                m_tempGroundRemin.position = this.transform.position;
            }
            // Smoke is dismissed on both paths.
            DespawnSmokeEffect();
        }
    }
}
