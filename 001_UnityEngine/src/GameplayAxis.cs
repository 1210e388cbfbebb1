/// <summary>
/// Axis ids; callers read 0 and 1 as move and 3 as zoom.
/// </summary>
public enum GameplayAxis
{
	Horizontal = 0,
	Vertical = 1,
	Rotation = 2,
	Pitch = 3,
}
