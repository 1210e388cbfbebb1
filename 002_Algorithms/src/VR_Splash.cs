/*
 * Any trigger entry spawns a splash effect that is removed after 5 seconds, and a keg entering has
 * its explosion disabled first.
 */
using UnityEngine;

public class VR_Splash : MonoBehaviour 
{
    public GameObject m_SplashEffect;
	
    void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<VR_Keg>() != null)
        {
            other.GetComponent<VR_Keg>().DisableExplosion();
        }

        Destroy(Instantiate(m_SplashEffect, other.transform.position, Quaternion.identity), 5);
	}
}
