using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{
    public List<Resource> m_Crystals = new List<Resource>();
    public List<Resource> m_Gold = new List<Resource>();

    private float m_MinGold = 2f;
    private float m_MinCrystal = 2f;

    /// <summary>
    /// Every deposit starts hidden, and Start then reveals a random number of them.
    /// </summary>
    private void Awake()
    {
        Resource[] l_AllChildren = GetComponentsInChildren<Resource>();

        foreach (Resource l_Resource in l_AllChildren)
        {
            l_Resource.gameObject.SetActive(false);

            if(l_Resource.m_Type == Resource.ResourceType.Crystal)
            {
                m_Crystals.Add(l_Resource);
            }
            else if(l_Resource.m_Type == Resource.ResourceType.Gold)
            {
                m_Gold.Add(l_Resource);
            }
        }
    }

	void Start ()
    {
        
        // The float range allows fractional values; the loop below rounds them up, so 2.3 shows 3
        // deposits. The deposits shown are always the first ones in child order. With fewer than
        // two deposits of a type, the count can go past the list and the index fails.
        float l_NumCrystals = Random.Range(m_MinCrystal, m_Crystals.Count);
        float l_NumGold = Random.Range(m_MinGold, m_Gold.Count);

        //Always spawn at least 2 crystals (m_MinCrystal), and a random amount up to the maximum number of crystals.
        for (int c = 0; c < l_NumCrystals; c++)
        {
            m_Crystals[c].gameObject.SetActive(true);
        }

        //Always spawn at least 2 gold (m_MinGold), and a random amount up to the maximum number of Gold.
        for (int g = 0; g < l_NumGold; g++)
        {
            m_Gold[g].gameObject.SetActive(true);
        }
    }
	
	void Update ()
    {
	}
}
