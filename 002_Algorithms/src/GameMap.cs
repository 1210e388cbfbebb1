/// <summary>
/// Serializable record pairing a map name with a scene name and its missions; the empty constructor
/// leaves every field null.
/// </summary>
[System.Serializable]
public class GameMap
{
	public string m_MapName;
	public string m_SceneName;
	public MissionModel[] m_Missions;

	public GameMap()
	{
	}

	public GameMap(string a_MapName, string a_SceneName, MissionModel[] a_Missions)
	{
		m_MapName = a_MapName;
		m_SceneName = a_SceneName;
		m_Missions = a_Missions;
	}
}
