using UnityEngine;

/// <summary>
/// Helpers that fill a component reference only when it is not set yet, and reset a transform.
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// Sets a_Component to the T on the same GameObject when it is null; returns it.
	/// </summary>
	public static T GetComponentIfNull<T>(this Component a_This, ref T a_Component) where T : Component
	{
		if ((Object)a_Component == null)
		{
			a_Component = a_This.GetComponent<T>();
		}
		return a_Component;
	}

	/// <summary>
	/// Sets a_Component to the first T on the GameObject or its children when it is null; returns it.
	/// </summary>
	public static T GetComponentInChildrenIfNull<T>(this Component a_This, ref T a_Component) where T : Component
	{
		if ((Object)a_Component == null)
		{
			a_Component = a_This.GetComponentInChildren<T>();
		}
		return a_Component;
	}

	/// <summary>
	/// Puts the transform at its parent's origin, unrotated, at scale 1.
	/// </summary>
	public static void ResetLocalPositionScaleRotation(this Transform a_Transform)
	{
		a_Transform.localPosition = Vector3.zero;
		a_Transform.localRotation = Quaternion.identity;
		a_Transform.localScale = Vector3.one;
	}
}
