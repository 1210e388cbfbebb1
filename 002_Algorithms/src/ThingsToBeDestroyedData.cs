/// <summary>
/// One pending tower destruction read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct ThingsToBeDestroyedData
{
	/// <summary>
	/// Tower ID of the tower to destroy.
	/// </summary>
	public string m_NextTowerID;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;

	/// <summary>
	/// Whether the attached tower goes too.
	/// </summary>
	public bool m_DestroyAttachedTower;

	/// <summary>
	/// World X of the destruction point.
	/// </summary>
	public float m_PosX;

	/// <summary>
	/// World Z of the destruction point.
	/// </summary>
	public float m_PosY;
}
