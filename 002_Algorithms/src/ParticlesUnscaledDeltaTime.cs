using UnityEngine;

public class ParticlesUnscaledDeltaTime : MonoBehaviour
{
    /// <summary>
    /// The target particle system that needs to be driven by unscaled
    /// time rather than the scaled time.
    /// </summary>
    [SerializeField]
    ParticleSystem[] m_ParticleSystems;

	/// <summary>
	/// This component will manually advance particle systems if the time scale is close to 0.
	/// </summary>
    private void Update()
    {
        // Below 0.01 timeScale the systems barely advance on their own, so they are stepped by
        // real frame time instead; children are included and the system is not restarted.
        if (Time.timeScale < 0.01f && m_ParticleSystems != null)
        {
            for (int i = 0; i < m_ParticleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = m_ParticleSystems[i];
                if (particleSystem != null)
                {
                    particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Editor reset fills the list with every particle system under this object, including its own.
    /// </summary>
    void Reset()
    {
        m_ParticleSystems = this.GetComponentsInChildren<ParticleSystem>();
    }
}
