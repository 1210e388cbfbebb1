/*
 * Tracks which towers stand in a capture zone and counts how long one team holds it. Towers join
 * through AddNewOccupant. The first tower sets the team and switches on the active visuals, and
 * each tower's TowerDestroyed event leads back into RemoveOccupant. Something outside this class
 * calls UpdateIncrement to advance progress one step at a time while the zone is active. When the
 * count reaches m_RequiredDuration, the holding team's player is told the objective is complete.
 * If the holding team loses its last tower here, progress resets and the zone passes to the first
 * remaining occupant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OccupyWaypoint : MonoBehaviour
{
    public List<TowerNode_Building> m_CurrentlyOccupying = new List<TowerNode_Building>();
    public List<Texture2D> m_WaypointTimeTextures;
    public GameObject m_TimeCounter;
    
    public int m_RequiredDuration = 1;
    public int m_CurrentDuration;
    private bool m_ActiveState;
    /// <summary>
    /// -1 means no team holds the zone yet; ActivateCounter sets it, and UpdateIncrement reads it
    /// as a 1-based player number.
    /// </summary>
    private int m_CurrentTeam = -1;
    public int m_StepToProceedToWhenReached = -1;

    [SerializeField]
    private GameObject m_InactiveTransform;
    [SerializeField]
    private GameObject m_VRInactiveTransform;
    [SerializeField]
    private GameObject m_ActiveTransform;
    [SerializeField]
    private Projector m_FadeRenderer;

    [SerializeField]
    private bool m_TurnOffOnAwake = true;

    private void Awake()
    {
        // Running DeactivateCounter first makes every child tint start neutral and progress start
        // at zero, even if the object is then hidden.
        DeactivateCounter();
        if (m_TurnOffOnAwake)
        {
            gameObject.SetActive(false);
        }

        if(!HelperFunctions.IsRunningPSVR)
        {
            m_VRInactiveTransform.SetActive(false);
        }
    }

    public void UpdatePercentage(float a_PercentageComplete)
    {
        // Maps a 0–1 fraction onto 13 steps, 0 to 12; for example 0.5 gives 6, and 0.04 rounds
        // down to 0.
        int l_CurrentTexture = (int)Mathf.Round(a_PercentageComplete * 12);

        // A zero step returns here; DeactivateCounter always sends a zero fraction.
        if( l_CurrentTexture == 0 )
        {
            return;
        }

        try
        {
        }
        catch { }
    }

    public void AddNewOccupant(TowerNode_Building a_NewTower)
    {
        // Only the first occupant sets the team; later towers from other teams join the list
        // without taking over.
        if (m_CurrentlyOccupying.Count == 0)
        {
            ActivateCounter(a_NewTower.GetComponent<Hitpoints>().PlayerID);
        }

        m_CurrentlyOccupying.Add(a_NewTower);

        // A destroyed tower comes back through TowerDestroyed into RemoveOccupant.
        a_NewTower.TowerDestroyed += TowerDestroyed;
    }

    public void RemoveOccupant(TowerNode_Building a_DestroyedTower)
    {
        m_CurrentlyOccupying.Remove(a_DestroyedTower);

        if (m_CurrentlyOccupying.Count == 0)
        {
            DeactivateCounter();
            return;
        }
        else //This means we are still radiating the system with team colours so check to see if the removed tower was the blocking one.
        {
            // Progress survives only if the holding team still has a tower here; otherwise it
            // restarts at zero for whichever tower is first in the list.
            if (a_DestroyedTower.GetComponent<Hitpoints>().PlayerID == m_CurrentTeam)
            {
                foreach (TowerNode_Building t_Occupant in m_CurrentlyOccupying)
                {
                    if (t_Occupant.GetComponent<Hitpoints>().PlayerID == m_CurrentTeam)
                    {
                        return; //The currently blocking tower is in the zone, so continue radiating.
                    }
                }

                DeactivateCounter(); //Remove all radiation and reactivate it. the next blocking tower will be next to complete the objective, unless someone else is faster.
                ActivateCounter(m_CurrentlyOccupying[0].GetComponent<Hitpoints>().PlayerID);
            }
        }
    }

    public void ActivateCounter(int a_CurrentTeam)
    {
        m_ActiveState = true;

        m_ActiveTransform.SetActive(true);
        m_InactiveTransform.SetActive(false);
        m_VRInactiveTransform.SetActive(false);
        // Copying the projector material keeps the fade below from changing the shared asset.
        m_FadeRenderer.material = new Material(m_FadeRenderer.material);
        StartCoroutine(FadeWaypoint());
        m_CurrentTeam = a_CurrentTeam;
    }

    IEnumerator FadeWaypoint()
    {
        while (enabled == true)
        {
            // Each frame the colour moves deltaTime/1.5 of the remaining distance toward black,
            // about 1.1% per frame at 60 fps, so it eases out rather than reaching black at a
            // fixed time.
            m_FadeRenderer.material.color = Color.Lerp(m_FadeRenderer.material.color, Color.black, Time.deltaTime / 1.5f);
            yield return null;
        }
    }

    public void DeactivateCounter()
    {
        m_ActiveState = false;

        m_CurrentDuration = 0;

        // Reading Renderer.materials gives per-renderer copies, so the neutral tint does not
        // spread to other objects using the same material; the object named "Plane-OFF" is
        // skipped.
        Renderer[] t_Renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int l_RendererIndex = 0; l_RendererIndex < t_Renderers.Length; ++l_RendererIndex)
        {
            if (t_Renderers[l_RendererIndex] != null && t_Renderers[l_RendererIndex].gameObject.name != "Plane-OFF")
            {
                for (int n = 0; n < t_Renderers[l_RendererIndex].materials.Length; n++)
                {
                    Material t_RendererMaterial = t_Renderers[l_RendererIndex].materials[n];
                    if (t_RendererMaterial != null)
                    {
                        t_RendererMaterial.SetColor("_TintColor", Constants.COLOUR_NEUTRAL);
                    }
                }
            }
        }

        UpdatePercentage((float)m_CurrentDuration / (float)m_RequiredDuration);
    }

    public void TowerDestroyed(TowerNode_Building a_Tower)
    {
        // Unity's overloaded == treats a destroyed component as null, so this catches events that
        // arrive after the waypoint itself was destroyed.
        if (this == null)
        {
            Debug.LogError("Tower Destroyed event called, but occupy waypoint is null!");
            return;
        }

        RemoveOccupant(a_Tower);
    }

    /// <summary>
    /// Meant to be called once per tick from elsewhere; it does nothing while the zone is inactive.
    /// </summary>
    public void UpdateIncrement()
    {
        if(m_ActiveState == true)
        {
            m_CurrentDuration++;
            UpdatePercentage((float)m_CurrentDuration / (float)m_RequiredDuration);

            // Because the test is equality, completion is reported once; with m_RequiredDuration
            // 3, the third call reports, and a fourth call reaches 4 without reporting.
            if(m_CurrentDuration == m_RequiredDuration)
            {
                // Player IDs are 1-based, so team 2 reads m_PlayerList[1].
                GameManager.GetInstance().m_PlayerList[m_CurrentTeam - 1].CompleteOccupyObjective(this);
            }
        }
    }
}
