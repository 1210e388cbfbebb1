/*
 * An oil slick that keeps FlammableSubstance's behaviour while easing its material's "_OilOpacity"
 * value toward a target. FadeIn targets 0.5 and FadeOut targets 1.5. It starts at 1.5 aimed at
 * 0.5, so it fades in after spawning, and dousing fades it out.
 */
using UnityEngine;

public class OilFieldBehaviour : FlammableSubstance
{
	private const float m_FadeSpeed = 0.8f;

	public Renderer m_OilField;

	private float m_TargetLevel = 0.5f;
	private float m_CurrentLevel = 1.5f;

	public void FadeIn()
	{
		m_TargetLevel = 0.5f;
	}

	public void FadeOut()
	{
		m_TargetLevel = 1.5f;
	}

	protected override void Update()
	{
		if (m_TargetLevel != m_CurrentLevel && m_OilField != null)
		{
			// Moves one unit per second toward the target, clamped so it never overshoots: 1.5 to
			// 0.5 takes one second.
			if (m_CurrentLevel > m_TargetLevel)
				m_CurrentLevel = Mathf.Clamp(m_CurrentLevel - Time.deltaTime, m_TargetLevel, m_CurrentLevel);
			else
				m_CurrentLevel = Mathf.Clamp(m_CurrentLevel + Time.deltaTime, m_CurrentLevel, m_TargetLevel);

			m_OilField.material.SetFloat("_OilOpacity", m_CurrentLevel);
		}

		base.Update();
	}

	public override void Douse(bool a_InstantExtinguish = false)
	{
		FadeOut();
		base.Douse(a_InstantExtinguish);
	}

	public override void Ignite(int a_PlayerID = -1)
	{
		base.Ignite(a_PlayerID);
	}
}
