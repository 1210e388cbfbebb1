/*
 * Switches the ghost visuals together: the optional colour-correction effect is enabled or
 * disabled and the particle object shown or hidden.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

public class GhostEffect : MonoBehaviour
{
    public ColorCorrectionCurves m_GhostEffect;
    public ParticleSystem m_GhostParticles;

    //Enable ghost ability
    public void ToggleGhostMode(bool a_Enabled)
    {
        if (m_GhostEffect != null) { m_GhostEffect.enabled = a_Enabled; }
        m_GhostParticles.gameObject.SetActive(a_Enabled);
    }
}
