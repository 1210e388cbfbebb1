/*
 * Holds inspector references to a controller transform and an illuminated renderer.
 */
using UnityEngine;

public class TrackedDeviceDualShock4 : MonoBehaviour {
	public Transform controller;
	public Renderer illuminatedComponent;
}
