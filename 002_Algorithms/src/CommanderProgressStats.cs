/// <summary>
/// Plain data record of a commander's experience, win and loss counts, and totals from one match.
/// </summary>
public class CommanderProgressStats
{

	public bool m_Winner;

	public int m_Exp;
	public int m_Wins;
	public int m_Losses;

	public int m_TowersBuilt;
	public int m_TowersDestroyed;
	public int m_TowersLost;
	public int m_UnitsKilled;
	public int m_CowsKilled;

	public float m_TimePlayed;

	public float m_Accuracy;

	public int m_ExpGained;

}
