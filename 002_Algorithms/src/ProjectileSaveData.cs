/// <summary>
/// One projectile in flight read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct ProjectileSaveData
{
	/// <summary>
	/// World X of the launch point.
	/// </summary>
	public float m_XOrig;

	/// <summary>
	/// World Y of the launch point.
	/// </summary>
	public float m_YOrig;

	/// <summary>
	/// World Z of the launch point.
	/// </summary>
	public float m_ZOrig;

	/// <summary>
	/// Shot direction angle.
	/// </summary>
	public float m_ShotDirection;

	/// <summary>
	/// Horizontal launch speed.
	/// </summary>
	public float m_XVel;

	/// <summary>
	/// Vertical launch speed.
	/// </summary>
	public float m_YVel;

	/// <summary>
	/// Owner player ID.
	/// </summary>
	public int m_PlayerID;

	/// <summary>
	/// Shot ID.
	/// </summary>
	public string m_ShotID;

	/// <summary>
	/// Time flown so far.
	/// </summary>
	public float m_FlightTime;

	/// <summary>
	/// Tower ID of the launcher.
	/// </summary>
	public string m_CreatorID;

	/// <summary>
	/// Projectile kind, used to pick the prefab.
	/// </summary>
	public ProjectileIdentifier m_Type;
}
