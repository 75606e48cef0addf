/*
 * Tracks whether a skill can be used and runs its cooldown from Update. StartSkill clears the
 * ready flag. The timer only counts while both the ready flag and IsCdTimeOver are false, so the
 * countdown starts only once IsCdTimeOver is set false through its setter or by a subclass. When
 * the time is up, both flags are restored, the timer is zeroed and the virtual Reset runs. Start
 * looks up the "Bullet" pool.
 */
using PathologicalGames;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Projectile;

namespace Spell
{
    public class BasicSP : MonoBehaviour
    {

        protected SpawnPool m_spawnPool;
        /// <summary>
        /// 技能CD
        /// </summary>
        [Tooltip("弹幕冷却时间")]
        public float CDTime;

        protected float m_cdTimer;

        protected bool m_isSkillReady = true;

        protected bool m_isCDEnd = true;


        protected virtual void OnSpawned()
        {
            m_isSkillReady = true;
        }

        protected virtual void Start()
        {
            m_spawnPool = PathologicalGames.PoolManager.Pools["Bullet"];
        }

        protected virtual void Update()
        {
            if (!m_isSkillReady && !m_isCDEnd)
            {
                // With CDTime 2 at 60 frames per second, the timer grows by about 0.0167 per
                // frame. The reset happens on the first frame the timer reaches 2, and that frame
                // adds no time.
                if (m_cdTimer >= CDTime)
                {
                    m_isSkillReady = true;
                    m_isCDEnd = true;
                    m_cdTimer = 0;
                    // Reset is virtual, so an override runs its own reset after the flags are
                    // already restored.
                    Reset();
                    return;
                }
                m_cdTimer += Time.deltaTime;
            }
        }

        public virtual void StartSkill()
        {
            if (IsSkillReady)
            {
                m_isSkillReady = false;
            }
        }

        public virtual void Reset()
        {
            m_isSkillReady = true;
        }


        public bool IsSkillReady
        {
            get { return m_isSkillReady; }
        }

        public bool IsCdTimeOver
        {
            get => m_isCDEnd;
            set => m_isCDEnd = value;
        }

        
    }
}
