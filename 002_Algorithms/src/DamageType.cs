/// <summary>
/// Kind of damage dealt to Hitpoints; ELECTRIC picks the electrocute death.
/// </summary>
public enum DamageType
{
	Generic,
	EXPLOSIVE,
	ELECTRIC,
	PHANTOM
}
