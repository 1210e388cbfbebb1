/// <summary>
/// One campaign trigger read back from a save by SaveLoadManager.LoadGameState; a struct, since the arrays are filled
/// without new.
/// </summary>
public struct TriggerSaveData
{
	/// <summary>
	/// Trigger kind.
	/// </summary>
	public EventTriggerBase.TriggerType m_Type;

	/// <summary>
	/// Trigger ID.
	/// </summary>
	public int m_TriggerID;

	/// <summary>
	/// Whether it has fired.
	/// </summary>
	public bool m_Triggered;

	/// <summary>
	/// Tower IDs of the watched targets.
	/// </summary>
	public string[] m_Towers;

	/// <summary>
	/// Owner IDs of the watched targets.
	/// </summary>
	public int[] m_PlayerIDs;
}
