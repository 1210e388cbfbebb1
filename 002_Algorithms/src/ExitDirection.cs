/// <summary>
/// Side of an 8x8 pathing zone an exit lies on; values 0..3 index AbstractZone's direction rows.
/// </summary>
public enum ExitDirection
{
	DOWN,
	RIGHT,
	UP,
	LEFT
}
