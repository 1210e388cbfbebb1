/*
 * Holds inspector references to two controller transforms and illuminated renderers.
 */
using UnityEngine;

public class TrackedDeviceMoveControllers : MonoBehaviour {
	public Transform primaryController;
	public Transform secondaryController;
	public Renderer[] illuminatedComponents;
}
