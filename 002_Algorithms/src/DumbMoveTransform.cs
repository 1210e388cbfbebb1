/*
 * Translates by velocity per second: world axes if absolute, otherwise turned by the object's
 * rotation.
 */
using UnityEngine;

public class DumbMoveTransform : MonoBehaviour {
	private Transform t;
	
	public Vector3 velocity;
	
	public bool absolute;
		
	
	void Awake () {
		t = transform;	
	}
	
	void Update () {
		t.Translate ( (absolute)? Quaternion.identity * velocity * Time.deltaTime : t.rotation*velocity * Time.deltaTime, Space.World);
	}
}
