/*
 * Replaces this object with a ragdoll when it is hit hard enough or when SpawnRagdoll is called.
 * Every ragdoll collider gets a rigidbody and an outward impulse before the original is destroyed.
 */
using UnityEngine;

public class VR_Ragdoll : MonoBehaviour 
{
    public GameObject m_RagdollPrefab;
    public float m_SquishThreshold = 30f;
    public float m_ExplosiveForce = 5f;

    void OnCollisionEnter(Collision collision)
    {
        // With the default threshold of 30, this needs a relative speed above about 5.5.
        if(collision.relativeVelocity.sqrMagnitude > m_SquishThreshold)
        {
            SpawnRagdoll();
        }
    }

    public void SpawnRagdoll()
    {
        GameObject ragdoll = Instantiate(m_RagdollPrefab, transform.position, Quaternion.identity) as GameObject;
        ragdoll.SetActive(true);

        Collider[] colliders = ragdoll.GetComponentsInChildren<Collider>();
        foreach(Collider col in colliders)
        {
            Rigidbody body = col.gameObject.GetComponent<Rigidbody>();
            if(body == null)
            {
                body = col.gameObject.AddComponent<Rigidbody>();
            }
            // The impulse comes from the original's position, with a radius of 1 and no upward
            // modifier.
            body.AddExplosionForce(m_ExplosiveForce, transform.position, 1f, 0f, ForceMode.Impulse);
        }

        Destroy(gameObject);
    }
}
