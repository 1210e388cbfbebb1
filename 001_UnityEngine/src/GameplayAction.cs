/// <summary>
/// Gameplay action ids. They share one binding table with MenuAction (0-11 here, 12-24 there),
/// and the game's callers pass some of them as plain ints: 2 confirms or fires, 3 cancels or
/// skips, 5 opens and 6 closes the tech tree.
/// </summary>
public enum GameplayAction
{
	Pause = 0,
	Flashlight = 1,
	Use = 2,
	Reload = 3,
	Back = 4,
	Special = 5,
	Crouch = 6,
	Up = 7,
	Down = 8,
	Right = 9,
	Left = 10,
	ContextualInteract = 11,
}
