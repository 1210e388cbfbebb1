/// <summary>
/// One campaign event read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct EventSaveData
{
	/// <summary>
	/// Event kind.
	/// </summary>
	public CampaignCustomEvent.EventType m_Type;

	/// <summary>
	/// Event ID.
	/// </summary>
	public int m_EventID;

	/// <summary>
	/// Tower IDs the event refers to.
	/// </summary>
	public string[] m_Towers;

	/// <summary>
	/// Owner IDs of those towers.
	/// </summary>
	public int[] m_PlayerIDs;
}
