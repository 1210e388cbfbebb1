/*
 * Empty component that holds only a parameterless constructor, adding no behaviour.
 */
using UnityEngine;

public class VRPostReprojection : MonoBehaviour
{
	public VRPostReprojection()
	{
	}
}
