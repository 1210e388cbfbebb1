/// <summary>
/// Projectile kind, used for campaign whitelists and to re-create a projectile on load (saved as an int).
/// None (0) is a projectile's default.
/// </summary>
public enum ProjectileIdentifier
{
	None,
	Human_Outpost,
	General_Keg,
	Human_Ballista,
	Human_Armoury,
	Human_Mortar,
	Human_Temple,
	Human_Shield
}
