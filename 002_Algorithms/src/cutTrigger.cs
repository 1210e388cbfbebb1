using UnityEngine;

/// <summary>
/// Marker component; Start and Update do nothing.
/// </summary>
public class cutTrigger : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
