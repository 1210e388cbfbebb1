/// <summary>
/// One flyer read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct FlyerData
{
	/// <summary>
	/// World X of the launch point.
	/// </summary>
	public float m_PosX;

	/// <summary>
	/// World Z of the launch point.
	/// </summary>
	public float m_PosY;

	/// <summary>
	/// Flight angle.
	/// </summary>
	public float m_Angle;

	/// <summary>
	/// Time flown so far.
	/// </summary>
	public float m_FlightTime;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;

	/// <summary>
	/// Tower ID of the flyer.
	/// </summary>
	public string m_TowerID;

	/// <summary>
	/// Flyer kind, used to pick the prefab.
	/// </summary>
	public FlyerType m_Type;
}
