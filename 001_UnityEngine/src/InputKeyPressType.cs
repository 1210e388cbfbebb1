/// <summary>
/// Which key state a key scan looks for.
/// </summary>
public enum InputKeyPressType
{
	Down,
	Up,
	Held,
}
