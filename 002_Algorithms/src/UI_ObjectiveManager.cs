/*
 * Builds the objective list UI from a list of game objectives and keeps it current. LoadObjectives
 * destroys the old rows, creates one row per objective under the grid, fills in its state,
 * description and target, and subscribes each row to its objective's change event. The game
 * objectives are kept so that a string reload from I18nManager can rewrite every description by
 * index. GetInstance returns the instance stored in Awake, or searches the scene for one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UI_ObjectiveManager : MonoBehaviour 
{
    public GameObject m_UI_ObjectivePrefab;
    public List<UI_Objective> m_Objectives = new List<UI_Objective>();

    private static UI_ObjectiveManager m_Instance;
    public UIGrid m_GridParent;

    /// <summary>
    /// Kept so RefreshObjectiveDescriptions can match each row to its objective by index.
    /// </summary>
    private List<GameObjective> m_GameObjectives;

    public void LoadObjectives(List<GameObjective> a_Objectives)
    {
        m_GameObjectives = a_Objectives;
        foreach (UI_Objective obj in m_Objectives)
        {
            // Destroying the component runs UI_Objective.OnDestroy, which removes the whole row
            // GameObject.
            Destroy(obj);
        }
        m_Objectives.Clear();

        foreach (GameObjective objective in a_Objectives)
        {
            GameObject newObjective = Instantiate(m_UI_ObjectivePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Placed under the grid with unit scale and zero offset; the grid sets its position
            // when it repositions.
            newObjective.transform.parent = m_GridParent.transform;
            newObjective.transform.localScale = Vector3.one;
			newObjective.transform.localPosition = Vector3.zero;

            UI_Objective newUIObj = newObjective.GetComponent<UI_Objective>();

            if (objective.isComplete())
            {
                newUIObj.SetComplete();
            }

            newUIObj.SetDescription(objective.GetDescription());
            if (objective is DestroyObjective)
            {
                DestroyObjective destroyobj = (DestroyObjective)objective;
                newUIObj.m_Target = destroyobj.m_Transform;
            }
            m_Objectives.Add(newUIObj);

            // Each row follows its objective's later completion changes through this event.
            objective.ObjectiveChanged += new GameObjective.Completed_State_Changed_Event(newUIObj.ObjectiveChanged);
        }

        // In a campaign the grid is not repositioned here.
        if (!CampaignQuest.CampaignActive)
        {
            StartCoroutine(DelayedGridRepositioning());
        }
    }

    private IEnumerator DelayedGridRepositioning()
    {
        //Give it 2 frames before repositioning the grid.
        yield return null;
        yield return null;
        m_GridParent.Reposition();
    }

    static public UI_ObjectiveManager GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = FindObjectOfType(typeof(UI_ObjectiveManager)) as UI_ObjectiveManager;
        }
        return m_Instance;
    }

    /// <summary>
    /// Rewrites every description after a string reload. Rows and objectives share index order
    /// because LoadObjectives builds both lists in the same loop. Any exception, such as one thrown
    /// before LoadObjectives has run, ends the refresh silently.
    /// </summary>
    private void RefreshObjectiveDescriptions()
    {
        try
        {
            for (int i = 0; i < m_Objectives.Count; i++)
            {
                m_Objectives[i].SetDescription(m_GameObjectives[i].GetDescription());
            }
        }
        catch { }
    }


    private void Awake()
    {
        m_Instance = this;
    }

    void OnEnable()
    {
        // The handler is subscribed only while the manager is enabled and is removed in OnDisable,
        // so a disabled or destroyed manager is not called on reload.
        I18nManager.ReloadStrings += RefreshObjectiveDescriptions;
    }

    void OnDisable()
    {
        I18nManager.ReloadStrings -= RefreshObjectiveDescriptions;
    }
}
