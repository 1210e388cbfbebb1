/*
 * Shows the build tree for a tower's race and hides every tree again, moving the owning camera to
 * depth 11 while a tree is open and back to depth 1 afterwards.
 */
using UnityEngine;

public class BuildTreeManager : MonoBehaviour {

    public Camera m_OwnerCamera;

    public GameObject m_HumanTree;
    public GameObject m_LizardTree;
    public GameObject m_UndeadTree;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void ShowBuildTree(TowerNode_Building a_OriginTower)
    {
        // A race other than these three shows no tree, but the camera depth is still raised below.
        switch (a_OriginTower.m_RaceType)
        {
            case Race.RaceType.Human:
                m_HumanTree.SetActive(true);
                break;
            case Race.RaceType.Lizardmen:
                m_LizardTree.SetActive(true);
                break;
            case Race.RaceType.Undead:
                m_UndeadTree.SetActive(true);
                break;
            default:
                break;
        }
        m_OwnerCamera.depth = 11.0f;
    }

    public void HideBuildTree()
    {
        m_HumanTree.SetActive(false);
        m_LizardTree.SetActive(false);
        m_UndeadTree.SetActive(false);
        m_OwnerCamera.depth = 1.0f;
    }
}
