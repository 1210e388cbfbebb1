/*
 * Turns on the particle system that matches the race, then runs the base pip setup.
 */
using UnityEngine;

public class TowerPip : BasePip
{
	[SerializeField] ParticleSystem[] m_RaceParticles;

	public override void SetUp(Transform a_Target, Color32 a_GlowColor, Camera a_Cam, PipManager a_Manager, UIWidget a_Parent, int a_PlayerIndex, int a_NumPlayers, Race.RaceType a_Race = Race.RaceType.Human)
	{
		// Human uses particle 0 and Lizardmen uses particle 1. Every other race falls back to
		// particle 0.
		switch (a_Race)
		{
			case Race.RaceType.Human:
			m_CurrentParticle = m_RaceParticles[0]; break;
			case Race.RaceType.Lizardmen:
			m_CurrentParticle = m_RaceParticles[1]; break;
			default:
				m_CurrentParticle = m_RaceParticles[0]; break;
		}

		m_CurrentParticle.gameObject.SetActive(true);

		base.SetUp(a_Target, a_GlowColor, a_Cam, a_Manager, a_Parent, a_PlayerIndex, a_NumPlayers, a_Race);
	}
}
