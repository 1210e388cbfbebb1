/*
 * Test explosive: releasing m_TriggerKey shows and hides two object lists and pushes every
 * rigidbody within m_ExplosionRadius away from this position. It then grows the ExpandingSphere's
 * collider radius for m_ExpandTime seconds, which lets that component clear walls, and finally
 * deactivates the sphere.
 */
using UnityEngine;
using System.Collections;

public class Grenade : MonoBehaviour 
{
	public GameObject[] m_EnableOnExplosion;
    public GameObject[] m_DisableOnExplosion;
    public ExpandingSphere m_Expander;

    public KeyCode m_TriggerKey = KeyCode.Alpha1;

    // physics explosion
	public float m_ExplosionRadius;
	public float m_ExplosionPower;

    // sphere expansion explosion
    public float m_ExpansionSpeed = 10;
    public float m_ExpandTime = 5;

	private void Awake()
    {
		// Objects meant to appear on the explosion start hidden.
		foreach (GameObject go in m_EnableOnExplosion)
		{
			go.SetActive(false);
		}
	}

	void Update()
    {
		if (Input.GetKeyUp(m_TriggerKey))
		{
			foreach (GameObject go in m_EnableOnExplosion)
			{
				go.SetActive(true);
			}
            foreach (GameObject go in m_DisableOnExplosion)
            {
                go.SetActive(false);
            }
			Explode();
		}
	}

	void Explode()
    {
		Vector3 pos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(pos, m_ExplosionRadius);

        Debug.Log("num of colliders = " + colliders.Length);

		foreach (Collider hit in colliders)
		{
			if (hit && hit.GetComponent<Rigidbody>())
			{
				// The last argument, 3.0, is the upwards modifier, which makes the force lift
				// objects as well as push them.
				hit.GetComponent<Rigidbody>().AddExplosionForce(m_ExplosionPower, pos, m_ExplosionRadius, 3.0f);
			}
		}

        StartCoroutine(ExpandingSphereSequence( m_ExpandTime ));
	}

    IEnumerator ExpandingSphereSequence(float a_Duration)
    {
        float startTime = Time.time;

        while ((Time.time - startTime) < a_Duration)
        {
            // Growth follows frame time; with speed 10 over 5 seconds the radius gains about 50
            // units.
            m_Expander.m_SphereCollider.radius += Time.deltaTime * m_ExpansionSpeed;
            yield return null;
        }
        m_Expander.gameObject.SetActive(false);
    }
}
