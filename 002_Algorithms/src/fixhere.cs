/*
 * Records the object's world position and rotation in Awake and writes them back every LateUpdate.
 * This pins the object in place after any movement applied during the frame's updates.
 */
using UnityEngine;

public class fixhere : MonoBehaviour
{
	protected Vector3 pos;
	protected Quaternion rot;
	protected Transform t;

	protected void Awake ()
	{
		t = transform;
		pos = t.position;
		rot = t.rotation;
	}

	protected void LateUpdate ()
	{
		t.position = pos;
		t.rotation = rot;
	}
}
