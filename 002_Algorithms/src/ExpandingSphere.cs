/*
 * Every eleventh frame, disables each active object named m_WallName that lies inside the sphere
 * collider's radius and spawns explosion particles where it stood; Grenade grows that radius over
 * time.
 */
using UnityEngine;

public class ExpandingSphere : MonoBehaviour
{
    public SphereCollider m_SphereCollider;
    public GameObject m_ExplosionParticles;
    public string m_WallName = "Node_WALLSEGMENT";
    private float m_FramesBeforeCheck = 10;

    void Update()
    {
        // The counter runs from 10 down to 0 over ten frames, the check fires on the next frame,
        // and then the counter resets.
        if (m_FramesBeforeCheck <= 0)
        {
            m_FramesBeforeCheck = 10;
            // The collider's radius is passed as-is, with no transform scale applied.
            Collider[] colliders = Physics.OverlapSphere(transform.position, m_SphereCollider.radius);
            foreach (Collider col in colliders)
            {
                if (col.gameObject.activeInHierarchy && col.gameObject.name == m_WallName)
                {
                    GameObject exp = Instantiate(m_ExplosionParticles) as GameObject;
                    exp.transform.position = col.transform.position;
                    col.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            m_FramesBeforeCheck--;
        }
    }
}
