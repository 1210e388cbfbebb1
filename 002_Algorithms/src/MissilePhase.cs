/// <summary>
/// Phase of a walking missile.
/// </summary>
public enum MissilePhase
{
	TRAVELLING,
	PICKUP,
	DETONATING,
	NOT_ARMED
}
