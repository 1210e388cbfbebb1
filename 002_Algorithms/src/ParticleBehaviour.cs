/*
 * Scales this object's ParticleSystem when enabled by multiplying its start lifetime, emission
 * rate and particle cap by one duration/emission pair. The pair comes from the split-screen
 * settings in local split-screen games and otherwise from the tier JALVIBEXQuality reports. The
 * step runs only when m_ApplyOnAndroid is true; otherwise, or when no tier check matches, the
 * system is left unchanged.
 */
using UnityEngine;

public class ParticleBehaviour : MonoBehaviour
{
    public bool m_ApplyOnIOS = true;
    public bool m_ApplyOnAndroid = true;
    public bool m_ApplyOnPC = true;
    public bool m_ApplyOnWebPlayer = true;
    public bool m_ApplyOnConsole = true;
    public bool m_ApplyOnSplitScreen = true;

    public float m_PrefLow_DurationMod = 0.2f;
    public float m_PrefLow_EmissionsMod = 0.2f;
    public float m_PrefStandard_DurationMod = 0.6f;
    public float m_PrefStandard_EmissionsMod = 0.6f;
    public float m_PrefHigh_DurationMod = 0.8f;
    public float m_PrefHigh_EmissionsMod = 0.8f;
    public float m_PrefUltra_DurationMod = 1f;
    public float m_PrefUltra_EmissionsMod = 1f;

    public float m_SplitScreen_DurationMod = 0.3f;
    public float m_SplitScreen_EmissionMod = 0.3f;

    private void OnEnable()
    {
        if (m_ApplyOnAndroid)
        {
            // Split screen is checked first, so it takes precedence over any device tier.
            if (m_ApplyOnSplitScreen && GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen)
            {
                SetParticleConditions(m_SplitScreen_DurationMod, m_SplitScreen_EmissionMod);
            }
            else
            {
				// Android
                if (JALVIBEXQuality.IsLowPerformanceDevice())
                {
                    // Tiers are tested from low to ultra, and the first match wins.
                    SetParticleConditions(m_PrefLow_DurationMod, m_PrefLow_EmissionsMod);
                }
                else if (JALVIBEXQuality.IsStandardPerformanceDevice())
                {
                    SetParticleConditions(m_PrefStandard_DurationMod, m_PrefStandard_EmissionsMod);
                }
                else if (JALVIBEXQuality.IsHighPerformanceDevice())
                {
                    SetParticleConditions(m_PrefHigh_DurationMod, m_PrefHigh_EmissionsMod);
                }
                else if (JALVIBEXQuality.IsUltraHighPerformanceDevice())
                {
                    SetParticleConditions(m_PrefUltra_DurationMod, m_PrefUltra_EmissionsMod);
                }
            }
        }
    }

    /// <summary>
    /// The current values are multiplied, so each enable compounds: enabling twice with 0.6 leaves
    /// 0.36 of the original lifetime.
    /// </summary>
    private void SetParticleConditions(float a_DurationMod, float a_EmissionMod)
    {
        ParticleSystem particleSystem = gameObject.GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.startLifetime *= a_DurationMod;
            particleSystem.emissionRate *= a_EmissionMod;
            // Rounding up keeps a small cap from reaching zero: 7 × 0.2 = 1.4 becomes 2.
            particleSystem.maxParticles = Mathf.CeilToInt(particleSystem.maxParticles * a_EmissionMod);
        }
    }
}
