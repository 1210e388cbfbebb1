/// <summary>
/// Which screen the main menu opens on.
/// </summary>
public enum EMainMenuStartMode
{
	eDefault,
	eCampaign
}
