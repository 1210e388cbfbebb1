using UnityEngine;

/// <summary>
/// Completes when the listed teams are beaten; the description names each team.
/// </summary>
public class DefeatTeamObjective : GameObjective
{
    public TeamSpecification[] m_TeamTargets = new TeamSpecification[1];

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame


	void Update () 
    {
	}

    public override string GetDescription()
    {
        string returnString = "DESTROY!\n";

        foreach (TeamSpecification team in m_TeamTargets)
        {
            returnString += "-> " + team.name + " ";
        }

        return returnString;
    }
}
