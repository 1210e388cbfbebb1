using UnityEngine;

/// <summary>
/// Class used by TinyTutorial Scene to quickly go through a mission
/// </summary>
public class StageQuickSelect : GameConditions
{
	public string m_MapName = "MP_1";
    public string m_MissionName = "E3 Demo";

	public  int m_NumberOfPlayers = 2;

    public void LoadGame()
    {
        GameManager.GetInstance().m_GameRules.SetConditions(this);
        GameManager.GetInstance().m_NumOfPlayers = m_NumberOfPlayers;
        GameManager.GetInstance().StartGame(m_MapName, m_MissionName, null);
    }
}
