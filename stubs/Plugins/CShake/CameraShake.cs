// Replaces Thinksquirrel.CShake's CameraShake: a small working replacement that shakes its own transform's local position.
using System.Collections;
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        public Vector3 shakeAmount = Vector3.one;
        public float speed = 60f;
        public float distance = 0.1f;
        public int numberOfShakes = 2;
        public float decay = 0.2f;

        Coroutine m_Shake;
        Vector3 m_Origin;

        // numberOfShakes swings along shakeAmount, distance far and speed swings a second, each one decay smaller than the last.
        public void Shake()
        {
            CancelShake();
            m_Origin = transform.localPosition;
            m_Shake = StartCoroutine(DoShake());
        }

        IEnumerator DoShake()
        {
            float reach = distance;
            for (int i = 0; i < numberOfShakes; i++)
            {
                for (float t = 0f; t < 1f; t += Time.deltaTime * speed)
                {
                    transform.localPosition = m_Origin + shakeAmount * (reach * Mathf.Sin(t * 2f * Mathf.PI));
                    yield return null;
                }
                reach *= 1f - decay;
            }
            transform.localPosition = m_Origin;
            m_Shake = null;
        }

        public void CancelShake()
        {
            if (m_Shake == null) return;
            StopCoroutine(m_Shake);
            m_Shake = null;
            transform.localPosition = m_Origin;
        }
    }
}
