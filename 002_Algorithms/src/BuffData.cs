/// <summary>
/// One buff zone read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct BuffData
{
	/// <summary>
	/// World X.
	/// </summary>
	public float m_PosX;

	/// <summary>
	/// World Z.
	/// </summary>
	public float m_PosY;

	/// <summary>
	/// Buff kind, used to pick the prefab.
	/// </summary>
	public BuffType m_Type;

	/// <summary>
	/// Duration left.
	/// </summary>
	public float m_DurationTimer;

	/// <summary>
	/// Tick timer.
	/// </summary>
	public float m_Timer;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;

	/// <summary>
	/// Tower ID of the buff's owner.
	/// </summary>
	public string m_OwnerID;
}
