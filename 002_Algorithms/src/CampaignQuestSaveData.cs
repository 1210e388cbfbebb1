/// <summary>
/// Campaign state read back from a save by SaveLoadManager.LoadGameState.
/// </summary>
public struct CampaignQuestSaveData
{
	/// <summary>
	/// Whether the save is of a campaign mission.
	/// </summary>
	public bool m_CampaignActive;

	/// <summary>
	/// Tower ID of the mission's main tower, if any.
	/// </summary>
	public string m_MainTowerID;
}
