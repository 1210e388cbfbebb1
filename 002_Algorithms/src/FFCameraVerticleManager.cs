/*
 * Moves this object straight down while Q is held and up while E is held, at 10 × m_Speed units
 * per second of smoothed frame time.
 */
using UnityEngine;

public class FFCameraVerticleManager : MonoBehaviour 
{
	public float m_Speed = 1.0f;

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{

		if( Input.GetKey(KeyCode.Q) )
		{
			transform.position = new Vector3( 
				transform.position.x, 
				transform.position.y - Time.smoothDeltaTime * 10 * m_Speed,
				transform.position.z );
		}

		// Both checks run each frame, so holding Q and E together cancels out.
		if( Input.GetKey(KeyCode.E) )
		{
			transform.position = new Vector3( 
				transform.position.x, 
				transform.position.y + Time.smoothDeltaTime * 10 * m_Speed,
				transform.position.z );
		}
	}
}
