/*
 * Tags a scene object as a gold or crystal resource.
 */
using UnityEngine;

public class Resource : MonoBehaviour
{
    public enum ResourceType
    {
        Gold,
        Crystal
    }

    public ResourceType m_Type;
    
	void Start ()
    {

	}
	
	void Update ()
    {
	
	}
}
