/// <summary>
/// One player read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct PlayerSaveData
{
	/// <summary>
	/// Player ID.
	/// </summary>
	public string m_PlayerID;

	/// <summary>
	/// Display name.
	/// </summary>
	public string m_PlayerName;

	/// <summary>
	/// Whether the player is run by the AI.
	/// </summary>
	public bool m_AIPlayer;

	/// <summary>
	/// Colour index.
	/// </summary>
	public int m_Colour;

	/// <summary>
	/// Race of the player.
	/// </summary>
	public Race.RaceType m_Race;

	/// <summary>
	/// Controller IDs (split-screen saves only).
	/// </summary>
	public int[] m_ControlerIDs;
}
