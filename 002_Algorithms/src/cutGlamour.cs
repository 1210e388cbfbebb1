using UnityEngine;

/// <summary>
/// Marker component; Start and Update do nothing.
/// </summary>
public class cutGlamour : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
