/// <summary>
/// Serializable wrapper that holds an array of GameMap entries.
/// </summary>
[System.Serializable]
public class GameMapManager
{
	public GameMap[] m_Maps;
}
