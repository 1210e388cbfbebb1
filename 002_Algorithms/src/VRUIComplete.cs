/*
 * Sends a configured message to a target object, optionally disabling its own box collider
 * afterwards.
 */
using UnityEngine;

public class VRUIComplete : MonoBehaviour
{
	public GameObject target;
	public bool disableColliderAfterUse;
	public string message = string.Empty;

	public VRUIComplete()
	{
	}

	public void Complete()
	{
		// DontRequireReceiver means no error when the target lacks a matching method.
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		if (disableColliderAfterUse && GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = false;
		}
	}
}
