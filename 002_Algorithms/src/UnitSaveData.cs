/// <summary>
/// One unit read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct UnitSaveData
{
	/// <summary>
	/// World X.
	/// </summary>
	public float m_XPos;

	/// <summary>
	/// World Z.
	/// </summary>
	public float m_ZPos;

	/// <summary>
	/// Current hit points.
	/// </summary>
	public float m_Health;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;

	/// <summary>
	/// Tower ID of the unit.
	/// </summary>
	public string m_TowerID;

	/// <summary>
	/// Unit kind, used to pick the prefab.
	/// </summary>
	public UnitType m_Type;
}
