using UnityEngine;

/// <summary>
/// One entry of a build tree, looked up by m_TowerName in BuildTree.
/// </summary>
public class BuildTreeNode : MonoBehaviour
{
    public UISprite m_BuildIcon;
    public UISprite m_ActiveEffect;
    public string m_TowerName;


	// Use this for initialization
	void Start () 
    {
	
	}

    // Update is called once per frame
    void Update()
    {

    }
}
