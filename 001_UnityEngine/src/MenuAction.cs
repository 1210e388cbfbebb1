/// <summary>
/// Menu action ids; they follow the GameplayAction ids in the same binding table.
/// </summary>
public enum MenuAction
{
	Up = 12,
	Down = 13,
	Left = 14,
	Right = 15,
	Y = 16,
	X = 17,
	Exit = 18,
	Select = 19,
	Confirm = 20,
	SkipTop = 21,
	SkipBottom = 22,
	SkipLeft = 23,
	SkipRight = 24,
}
