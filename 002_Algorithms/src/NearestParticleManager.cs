/*
 * Shows a race-specific particle effect tinted with a given colour, and hides both effects on
 * request.
 */
using UnityEngine;

public class NearestParticleManager : MonoBehaviour
{
    #region Public Vars
    public ParticleSystem m_HumanParticle;
    public ParticleSystem m_LizardParticle;
    #endregion

    public void Activate(Race.RaceType a_race, Color a_Colour)
    {
        // Activating one race does not hide the other; Hide clears both.
        switch (a_race)
        {
            case Race.RaceType.Human:
                m_HumanParticle.gameObject.SetActive(true);
                m_HumanParticle.startColor = a_Colour;
                break;
            case Race.RaceType.Lizardmen:
                m_LizardParticle.gameObject.SetActive(true);
                m_LizardParticle.startColor = a_Colour;
                break;
            // Undead has no particle here, and any race not listed also shows nothing.
            case Race.RaceType.Undead:
                break;
        }
    }

    public void Hide()
    {
        m_HumanParticle.gameObject.SetActive(false);
        m_LizardParticle.gameObject.SetActive(false);
    }
}
