/*
 * Binds trait UI slots to nodes of a TraitTree: left slots to the defensive branch and right slots
 * to the offensive branch, with slot index used as depth. It also shows the free-point count, and
 * when disabled it asks CommanderDataUI to sync changed traits.
 */
using UnityEngine;

public class TraitManager : MonoBehaviour {

    [SerializeField]
    private TraitUI[] m_LeftBranch;

    [SerializeField]
    private TraitUI[] m_RightBranch;

    [SerializeField]
    private UILabel m_FreeTraitPoints;

    public void Initialize(TraitTree a_TraitList)
    {
        for (int i = 0; i < m_LeftBranch.Length; i++)
        {
            // Slot counts must not exceed the branch lengths: past the end GetNodeAt returns null,
            // and TraitUI.Initialize uses the node directly.
            m_LeftBranch[i].Initialize(a_TraitList.DefensiveBranch.GetNodeAt(i));
        }

        for (int i = 0; i < m_RightBranch.Length; i++)
        {
            m_RightBranch[i].Initialize(a_TraitList.OffensiveBranch.GetNodeAt(i));
        }
    }

    public void OnTraitPointsChanged(int a_PointCount)
    {
        m_FreeTraitPoints.text = string.Format("Trait Points: {0}", a_PointCount);
    }

    public void OnDisable()
    {
        // Guards against the singleton or its data manager being gone during teardown.
        if (MonoBehaviourSingleton<CommanderUIManager>.Instance != null && MonoBehaviourSingleton<CommanderUIManager>.Instance.m_CommanderDataManager != null)
        {
            MonoBehaviourSingleton<CommanderUIManager>.Instance.m_CommanderDataManager.ToggleTraitSync();
        }
    }

    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
