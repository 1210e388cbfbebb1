/// <summary>
/// One row of the achievements table.
/// </summary>
public class AchievementData
{
	public int id;
	public string title;
	public string description;
	public string steamTitle;
	/// <summary>
	/// Progress at which the achievement unlocks.
	/// </summary>
	public int maxValue;
	public string steamIcon;

	/// <summary>
	/// One row, field by field.
	/// </summary>
	public AchievementData(int a_ID, string a_Title, string a_Description, string a_SteamTitle, int a_MaxValue, string a_SteamIcon)
	{
		id = a_ID;
		title = a_Title;
		description = a_Description;
		steamTitle = a_SteamTitle;
		maxValue = a_MaxValue;
		steamIcon = a_SteamIcon;
	}
}
