/// <summary>
/// Aiming control styles; saved as their int value and used as the option list index.
/// </summary>
public enum ControlTypes
{
	SLINGSHOT = 0,
	ISLINGSHOT = 1,
	PRECISION = 2,
	IPRECISION = 3,
}
