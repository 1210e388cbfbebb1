using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RagdollGibManager : MonoBehaviour
{
    
    private Queue<GameObject> m_Ragdolls;
    private Queue<GameObject> m_Gibs;
    public int m_MaxRagdolls = 50;
    public int m_MaxGibs = 50;
    public static RagdollGibManager m_Instance;

	// Use this for initialization
	void Start ()
    {
        m_Instance = this;
	    
        //if we're running on medium graphics, scale down the max props - medium has a scale down on the prop amount by default
        if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
        {
            // Medium quality keeps a fifth: 50 becomes 10.
            m_MaxRagdolls = m_MaxRagdolls/5;
            m_MaxGibs = m_MaxGibs/5;
        }

        //set up the queues
        m_Ragdolls = new Queue<GameObject>(50);
        m_Gibs = new Queue<GameObject>(50);

	}

	void OnDestroy()
	{
		m_Instance = null;
	}

    public void AddRagdoll(GameObject a_NewRagdoll)
    {
        //if the queue is too big, remove one, destroy it
        if (m_Ragdolls.Count >= m_MaxRagdolls)
        {
            GameObject go = m_Ragdolls.Dequeue();
            GameObject.Destroy(go);
        }

        //stuff the new one in the back
        m_Ragdolls.Enqueue(a_NewRagdoll);
    }

    public void AddGib(GameObject a_NewGib)
    {
        //if the queue is too big, remove one, destroy it
        if (m_Gibs.Count >= m_MaxGibs)
        {
            GameObject go = m_Gibs.Dequeue();
            GameObject.Destroy(go);
        }

        //stuff the new one in the back
        m_Gibs.Enqueue(a_NewGib);
    }
}
