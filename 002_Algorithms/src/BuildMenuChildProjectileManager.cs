/*
 * Fills a fixed row of projectile icon slots from a projectile array and hides the slots left
 * over.
 */
using UnityEngine;

public class BuildMenuChildProjectileManager : MonoBehaviour
{
    public ProjectileIcon[] m_ProjectileList;
    // Use this for initialization
    public void Initialize(Projectile[] a_Projectiles)
    {
        // Slots beyond the array's length are deactivated; projectiles beyond the slot count are
        // not shown.
        for(int i = 0; i < m_ProjectileList.Length; ++i)
        {
            if(i < a_Projectiles.Length)
            {
                m_ProjectileList[i].gameObject.SetActive(true);
                m_ProjectileList[i].Initialize(a_Projectiles[i]);
            }
            else
            {
                m_ProjectileList[i].gameObject.SetActive(false);
            }
        }
    }
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
