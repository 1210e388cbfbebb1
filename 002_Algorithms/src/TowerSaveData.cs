/// <summary>
/// One tower read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct TowerSaveData
{
	/// <summary>
	/// World X.
	/// </summary>
	public float m_XPos;

	/// <summary>
	/// World Z.
	/// </summary>
	public float m_YPos;

	/// <summary>
	/// Rotation about the vertical axis.
	/// </summary>
	public float m_YRot;

	/// <summary>
	/// Current hit points.
	/// </summary>
	public float m_Health;

	/// <summary>
	/// Stun time left.
	/// </summary>
	public float m_Cooldown;

	/// <summary>
	/// Tower IDs of the linked child towers.
	/// </summary>
	public string[] m_ChildTowers;

	/// <summary>
	/// Tower ID.
	/// </summary>
	public string m_TowerID;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;

	/// <summary>
	/// Tech type, used to pick the prefab.
	/// </summary>
	public TowerType m_Type;

	/// <summary>
	/// Active flag of each AI shot of the flinger.
	/// </summary>
	public bool[] m_AIShotsActive;
}
