/*
 * Creates indicators from prefabs, parents them under this object and tracks them by transform so
 * they can be removed, hidden together and tested for overlap. Both GenerateNewPip overloads take
 * the first prefab whose PipType matches and do nothing if none matches; they differ only in
 * whether colour and race reach SetUp. m_PipCount rises with each creation and falls with each
 * removal.
 */
using UnityEngine;
using System.Collections.Generic;

public class PipManager : MonoBehaviour
{
    public Camera m_AttachedCamera;
    [SerializeField]
    private BasePip[] m_PipPrefabs;
    private int m_PipCount = 0;

    private Dictionary<Transform, BasePip> m_Pips = new Dictionary<Transform, BasePip>();

    public void GenerateNewPip(Transform a_Target, Color32 a_GlowColor, PipType a_Type, int a_PlayerIndex, int a_NumPlayers, Race.RaceType a_Race = Race.RaceType.Unknown)
    {
        if (gameObject != null)
        {
            for (int i = 0; i < m_PipPrefabs.Length; ++i)
            {
                if (m_PipPrefabs[i].PipType == a_Type)
                {
                    m_PipCount++;
                    BasePip newPip = (BasePip)Instantiate(m_PipPrefabs[i]);
                    newPip.transform.parent = gameObject.transform;
                    newPip.transform.ResetLocalPositionScaleRotation();
                    newPip.SetUp(a_Target, a_GlowColor, m_AttachedCamera, this, gameObject.GetComponent<UIWidget>(), a_PlayerIndex, a_NumPlayers, a_Race);
                    // Each instance has its own transform, so the key is unique for every new
                    // indicator.
                    m_Pips.Add(newPip.transform, newPip);
                    return;
                }
            }
        }
    }

    public void GenerateNewPip(Transform a_Target, PipType a_Type, int a_PlayerIndex, int a_NumPlayers)
    {
        if (gameObject != null)
        {
            for (int i = 0; i < m_PipPrefabs.Length; ++i)
            {
                if (m_PipPrefabs[i].PipType == a_Type)
                {
                    m_PipCount++;
                    BasePip newPip = (BasePip)Instantiate(m_PipPrefabs[i]);
                    if (newPip != null)
                    {
                        newPip.transform.parent = gameObject.transform;
                        newPip.transform.ResetLocalPositionScaleRotation();
                        newPip.SetUp(a_Target, gameObject.GetComponent<UIWidget>(), m_AttachedCamera, this, a_PlayerIndex, a_NumPlayers);
                        m_Pips.Add(newPip.transform, newPip);
                        return;
                    }
                }
            }
        }
    }

    public void RemovePip(BasePip a_Pip)
    {
        // An indicator not registered here is neither counted down nor destroyed.
        if (m_Pips.ContainsKey(a_Pip.transform))
        {
            m_PipCount--;
            m_Pips.Remove(a_Pip.transform);
            Destroy(a_Pip.gameObject);
        }
    }

    public int GetPipValue()
    {
        return m_PipCount;
    }

    public int OverlappingPips(BasePip a_Pip)
    {
        int count = 0;
        foreach (BasePip pip in m_Pips.Values)
        {
            // Only other enabled indicators whose priority is equal to or lower than a_Pip's are
            // counted.
            if (a_Pip != pip && a_Pip.Priority >= pip.Priority  && pip.Enabled)
            {
                if(PipOverlapping(pip, a_Pip))
                {
                    count++;
                }
            }
        }
        return count;
    }

    public bool PipOverlapping(BasePip a_PipA, BasePip a_PipB)
    {
        // Two indicators overlap when both X and Y differ by less than 0.05: (0.50, 0.50) and
        // (0.53, 0.48) overlap, but (0.50, 0.50) and (0.56, 0.50) don't.
        if (Mathf.Abs(a_PipA.YPos - a_PipB.YPos) < 0.05f && Mathf.Abs(a_PipA.XPos - a_PipB.XPos) < 0.05f)
            return true;
        return false;
    }

    public void HidePips(bool a_Hide)
    {
        foreach (KeyValuePair<Transform, BasePip> entry in m_Pips)
        {
            // Hidden indicators stay registered and still take part in overlap checks.
            entry.Value.gameObject.SetActive(!a_Hide);
        }
    }
    
}
