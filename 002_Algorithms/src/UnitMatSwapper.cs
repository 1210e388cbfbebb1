/*
 * Paints a unit's renderers with its team's material, or with a burnt or electrocuted material on
 * request. The team material is applied when Hitpoints reports a player ID change, and Start
 * applies it if that has not happened yet. Once a special material is set, m_ZappedOrBurnt stops
 * any later team change from overwriting it.
 */
using UnityEngine;

public class UnitMatSwapper : MonoBehaviour
{
    public Material m_Team1Mat;
    public Material m_Team2Mat;
    public Material m_Team3Mat;
    public Material m_Team4Mat;

    [SerializeField]
    [Header("Special Materials")]
    Material m_BurntMat = null;
    [SerializeField]
    Material m_ElectrocutedMat = null;
    

    public Renderer[] m_RenderersToReplace;

    public Hitpoints m_HitpointRef = null;
    public RagdollUnit m_RagdollRef = null;

    bool m_Initialized = false;
    bool m_ZappedOrBurnt = false;//if set to burnt then prevent team color change

    private void Awake()
    {
        if(m_HitpointRef != null)
        {
            // Subscribing in Awake lets an ID change that comes before Start apply the material
            // and set m_Initialized, so Start skips its own pass.
            m_HitpointRef.OnPlayerIDChanged += SetupTeamColourChange;
        }
    }

    private void Start()
    {
        if (!m_Initialized) // forced if the nice way failed due to timing...
            SetupTeamColourChange();
    }

    private void SetupTeamColourChange()
    {
        if (!m_ZappedOrBurnt)
        {
            m_Initialized = true;
            Material mat = null;

            // The Hitpoints ID is used ahead of the ragdoll's. An ID outside 1 to 4, or neither
            // reference, leaves the renderers unchanged but still counts as initialized.
            if (m_HitpointRef != null)
                mat = GetTeamMaterial(m_HitpointRef.PlayerID);
            else if(m_RagdollRef != null)
                mat = GetTeamMaterial(m_RagdollRef.PlayerID);

            if (mat != null)
            {
                for (int i = 0; i < m_RenderersToReplace.Length; i++)
                {
                    if(m_RenderersToReplace[i] != null)
                        m_RenderersToReplace[i].material = mat;
                }
            }
        }
    }

    private Material GetTeamMaterial(int a_TeamID)
    {
        switch (a_TeamID)
        {
            case 1: return m_Team1Mat;
            case 2: return m_Team2Mat;
            case 3: return m_Team3Mat;
            case 4: return m_Team4Mat;
            default: return null;
        }
    }

    public void ChangeToBurnt()
    {
        if(m_BurntMat != null)
        {
            for (int i = 0; i < m_RenderersToReplace.Length; i++)
            {
                if (m_RenderersToReplace[i] != null)
                    m_RenderersToReplace[i].material = m_BurntMat;
            }

            // The flag is set only when a burnt material exists, so without one the team colour
            // changes still apply.
            m_ZappedOrBurnt = true;
        }
    }

    public void ChangeToElectrocuted()
    {
        if (m_ElectrocutedMat != null)
        {
            for (int i = 0; i < m_RenderersToReplace.Length; i++)
            {
                if (m_RenderersToReplace[i] != null)
                    m_RenderersToReplace[i].material = m_ElectrocutedMat;
            }

            m_ZappedOrBurnt = true;
        }
    }
}
