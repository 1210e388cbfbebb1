/*
 * Drives a delayed ground blast that snaps to terrain height, counts m_Delay down, plays its
 * particle, then explodes once the particle's time reaches its duration. Ground-unit Hitpoints
 * inside m_SplashRadius take full damage within half the radius and half damage beyond it, then
 * the shot destroys itself.
 */
using UnityEngine;
using System.Collections;

public class AntiGroundShot : MonoBehaviour
{
    public float m_SplashRadius;
    public float m_Damage;
    public float m_Delay;
	public GameObject m_ExplosionPrefab;

    public int OwnerID 
    { 
        get { return m_OwnerID; } 
        set { m_OwnerID = value; } 
    }

    private int m_OwnerID;

    private bool m_Fired;
    
    ParticleSystem m_ShotParticle;

    private void Start()
    {
        m_ShotParticle = GetComponentInChildren<ParticleSystem>();
        
        transform.position = new Vector3(transform.position.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(transform.position.x, transform.position.z, false), transform.position.z);
    }

    private void Update()
    {
        if (m_Delay > 0)
        {
            m_Delay -= Time.deltaTime;
        }
        else if (m_Delay <= 0 && !m_Fired)
        {
            StartCoroutine(WaitForEffect());
            // Set right away so the coroutine starts only once.
            m_Fired = true;
        }
    }

    IEnumerator WaitForEffect()
    {
        m_ShotParticle.Play();

        while (m_ShotParticle.time < m_ShotParticle.duration)
        {
            yield return null;
        }

        Explode();
    }

    private void Explode()
    {
        m_Fired = true;
		
		Instantiate(m_ExplosionPrefab, transform.position, Quaternion.identity);
        // Only colliders on the layer in mask 131072 are gathered.
        Collider[] hits = Physics.OverlapSphere(transform.position, m_SplashRadius, 131072);

        foreach (Collider hit in hits)
        {
            Hitpoints hp = hit.GetComponent<Hitpoints>();
            if (hp != null && hp.m_isGroundUnit)
            {
                float distance = Vector3.Distance(transform.position, hp.transform.position);
                float dmg = m_Damage;
                // For example, radius 6 and damage 40: a unit 2 away takes 40, and one 4 away
                // takes 20.
                if (distance > m_SplashRadius / 2)
                {
                    dmg = m_Damage / 2;
                }

                // The owner ID minus one is passed as the attacker index.
                hp.ApplyDamage(m_OwnerID - 1, dmg, DamageType.EXPLOSIVE);
            }
        }

        Destroy(gameObject);
    }
}
