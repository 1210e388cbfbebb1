// Stand-in for NGUI's UIRect: base of widgets and panels (alpha, anchors kept as values; no layout).
using UnityEngine;

/// <summary>Base of NGUI's widgets and panels: an alpha and four anchor sides.</summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>When anchors are recalculated.</summary>
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	/// <summary>One anchored side: a target, a relative position on it (0..1) and a pixel offset.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		/// <summary>The transform the side is anchored to (null = not anchored).</summary>
		public Transform target;
		/// <summary>Relative position on the target's side, 0..1.</summary>
		public float relative = 0f;
		/// <summary>Offset in pixels.</summary>
		public int absolute = 0;

		/// <summary>An unanchored side at the given relative position.</summary>
		public AnchorPoint(float a_Relative)
		{
			relative = a_Relative;
		}

		/// <summary>Sets the relative position and the pixel offset (rounded).</summary>
		public void Set(float a_Relative, float a_Absolute)
		{
			relative = a_Relative;
			absolute = Mathf.FloorToInt(a_Absolute + 0.5f);
		}
	}

	/// <summary>Left side anchor.</summary>
	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	/// <summary>Right side anchor.</summary>
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	/// <summary>Bottom side anchor.</summary>
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	/// <summary>Top side anchor.</summary>
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	/// <summary>When anchors are recalculated.</summary>
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	/// <summary>Transparency, 0..1.</summary>
	public abstract float alpha { get; set; }

	/// <summary>Anchors all four sides to a_Target (null removes the anchors).</summary>
	public void SetAnchor(Transform a_Target)
	{
		leftAnchor.target = a_Target;
		rightAnchor.target = a_Target;
		bottomAnchor.target = a_Target;
		topAnchor.target = a_Target;
	}

	/// <summary>Recalculates the anchors; nothing is laid out here, so the values stay as set.</summary>
	public void ResetAndUpdateAnchors()
	{
	}
}
