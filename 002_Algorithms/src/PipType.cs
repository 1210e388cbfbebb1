/// <summary>
/// Kind of off-screen indicator pip.
/// </summary>
public enum PipType
{
	WAYPOINT,
	ALERT,
	TARGET,
	TOWER,
	DAMAGE
}
