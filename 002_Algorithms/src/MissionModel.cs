/// <summary>
/// Plain data pairing a mission name with its player count.
/// </summary>
public class MissionModel
{
	public string m_MissionName;
	public int m_NumberOfPlayers;
}
