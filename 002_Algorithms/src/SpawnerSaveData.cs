/// <summary>
/// One spawner read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct SpawnerSaveData
{
	/// <summary>
	/// Tower ID of the spawner's building.
	/// </summary>
	public string m_TowerID;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;
}
