/*
 * Explodes a keg on impact: a hard hit explodes it at once and a soft one after a delayed call,
 * unless DisableExplosion was called first. Exploding pushes nearby rigidbodies, damages nearby
 * VR_Enemy components, spawns a short-lived effect, sets camera shake from the distance to
 * m_PersonTransform and destroys the keg.
 */
using UnityEngine;
using System.Collections;

public class VR_Keg : MonoBehaviour 
{
    public Transform m_PersonTransform;
    public GameObject m_ExplodePrefab;

    bool m_ExplosionDisabled;

    public float m_ShakeDuration = 0.3f;
    public float m_ExplosionRadius = 1f;
    public float m_ExplosionForce = 5f;

	void OnCollisionEnter ( Collision collision  )
	{
        // A squared relative speed over 40 means a speed above about 6.3 units per second.
        if(collision.relativeVelocity.sqrMagnitude > 40f)
        {
            Explode();
        }
        else
        {
            HelperFunctions.CallFunctionDelayedTime(Explode, 5);
        }
	}

    void Explode()
    {
        // A soft hit may schedule several delayed calls, and the keg may already be destroyed when
        // one runs; Unity's null check on this makes such late calls do nothing.
        if(this != null && !m_ExplosionDisabled)
        {
            // The overlap radius and the force radius use m_ExplosionRadius.
            Collider[] colliders = Physics.OverlapSphere(transform.position, m_ExplosionRadius);

            foreach(Collider col in colliders)
            {
                Rigidbody rb = col.GetComponent<Rigidbody>();
                if(rb != null)
                {
                    rb.AddExplosionForce(m_ExplosionForce, transform.position, m_ExplosionRadius, 1f, ForceMode.Impulse);
                }

                VR_Enemy enemy = col.GetComponent<VR_Enemy>();
                if(enemy != null)
                {
                    enemy.GetDamaged();
                }
            }

            Destroy(Instantiate(m_ExplodePrefab, transform.position, Quaternion.identity), 5);

            MonoBehaviourSingleton<CameraShake>.Instance.shakeDuration = m_ShakeDuration;
            MonoBehaviourSingleton<CameraShake>.Instance.shakeAmount = ((transform.position - m_PersonTransform.position).magnitude).Remap(0, 50, MonoBehaviourSingleton<CameraShake>.Instance.originalShakeAmount, 0);
            // The coroutine runs on the persistent event object because this keg is destroyed
            // next, which would stop coroutines started on it.
            MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(LongVibration(0.5f, MonoBehaviourSingleton<CameraShake>.Instance.shakeAmount * 10000));
            Destroy(gameObject);
        }
    }

    public void DisableExplosion()
    {
        m_ExplosionDisabled = true;
    }

    IEnumerator LongVibration(float a_Duration, float a_Strength)
    {
        yield return new WaitForSeconds(0.08f);
    }
}
