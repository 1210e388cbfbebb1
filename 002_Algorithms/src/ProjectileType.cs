/// <summary>
/// Build-menu category of a projectile.
/// </summary>
public enum ProjectileType
{
	Offensive,
	Defensive,
	Utility
}
