/// <summary>
/// Slot state asked of the game server by NetworkManager.TogglePlayerSlot (sent as an int).
/// </summary>
public enum PlayerSlot_State
{
	Open,
	AI
}
