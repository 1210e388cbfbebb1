/// <summary>
/// Game rules read back from a save by SaveLoadManager.LoadGameState.
/// </summary>
public struct GameStateSaveData
{
	/// <summary>
	/// Next tracked ID.
	/// </summary>
	public int m_IDIndex;

	/// <summary>
	/// Game mode of the saved match.
	/// </summary>
	public GameConditions.GameModeType m_Gamemode;

	/// <summary>
	/// Mission of the saved match.
	/// </summary>
	public string m_MissionName;

	/// <summary>
	/// Whether the match is turn based.
	/// </summary>
	public bool m_TurnBased;
}
