// Stand-in for the iTween animation library: FadeTo sets the final alpha when its time is up; ShakePosition moves nothing.
using UnityEngine;

/// <summary>Tweens added to a GameObject.</summary>
public class iTween : MonoBehaviour
{
	private float m_Alpha;
	private float m_TimeLeft;

	/// <summary>After a_Time seconds, sets the alpha of the material colour of a_Target's renderers and their children's to a_Alpha.</summary>
	public static void FadeTo(GameObject a_Target, float a_Alpha, float a_Time)
	{
		iTween l_Tween = a_Target.AddComponent<iTween>();
		l_Tween.m_Alpha = a_Alpha;
		l_Tween.m_TimeLeft = a_Time;
	}

	/// <summary>Shakes a_Target by up to a_Amount for a_Time seconds: a camera effect only, so nothing moves here.</summary>
	public static void ShakePosition(GameObject a_Target, Vector3 a_Amount, float a_Time)
	{
	}

	private void Update()
	{
		m_TimeLeft -= Time.deltaTime;
		if (m_TimeLeft > 0f)
		{
			return;
		}
		foreach (Renderer l_Renderer in GetComponentsInChildren<Renderer>())
		{
			Color l_Color = l_Renderer.material.color;
			l_Color.a = m_Alpha;
			l_Renderer.material.color = l_Color;
		}
		Destroy(this);
	}
}
