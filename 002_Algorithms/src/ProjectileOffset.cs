/*
 * Reparents the object through its ChildAbductor while keeping its world position (or
 * m_OverridePosition). It then slides the local offset back to zero in equal steps over about
 * m_ResetTime seconds and removes itself. Without a helper it removes itself at once.
 */
using UnityEngine;
using System.Collections;

public class ProjectileOffset : MonoBehaviour
{
	#region Variables

	protected Transform m_Transform = null;

	protected float m_StartTime = 0;

	public ChildAbductor m_ParentingHelper = null;

	public float m_ResetTime = .3f;
	#endregion

	#region Publics
	[System.NonSerialized]
	public Vector3 m_OverridePosition = Vector3.zero;
	#endregion

	#region Functions
	#region Unity Functions
	//Use this for initialization
	protected void Start()
	{
		if(m_ParentingHelper == null)
		{
			Destroy(this);
			return;
		}
		m_Transform = transform;
		// The frame count comes from the current frame's delta: 0.3 seconds at 0.02 seconds a
		// frame gives 15 frames.
		int frames = Mathf.RoundToInt(m_ResetTime / Time.deltaTime);
		// A zero override means the current world position is kept.
		Vector3 setPos = m_OverridePosition == Vector3.zero ? m_Transform.position : m_OverridePosition;
		m_Transform.localPosition = Vector3.zero;
		m_ParentingHelper.Reparent();
		m_Transform.position = setPos;
		StartCoroutine(ResetOffset(frames));
	}

	protected IEnumerator ResetOffset(int a_Frames)
	{
		Vector3 magnitudeReduction = m_Transform.localPosition / a_Frames;
		while (a_Frames > 0)
		{
			a_Frames -= 1;
			m_Transform.localPosition -= magnitudeReduction;
			yield return null;
		}
		// Snaps exactly to zero to absorb any rounding left by the steps.
		m_Transform.localPosition = Vector3.zero;
		Destroy(this);
	}
	#endregion
	#endregion
}
