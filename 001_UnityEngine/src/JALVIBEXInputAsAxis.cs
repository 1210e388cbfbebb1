/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it has no runtime behaviour.
 */
using UnityEngine;

public class JALVIBEXInputAsAxis : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
