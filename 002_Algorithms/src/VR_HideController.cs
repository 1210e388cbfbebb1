/*
 * Disables this object's renderer when OnDeviceConnected is called; Awake and OnDestroy are empty.
 */
using UnityEngine;

public class VR_HideController : MonoBehaviour
{
    void Awake()
    {

    }
    
    void OnDestroy()
    {

    }
	
	void OnDeviceConnected(params object[] args)
	{		
		Renderer renderer = GetComponent<Renderer>();
		if(renderer != null)
		{
			renderer.enabled = false;
		}
	}
}
