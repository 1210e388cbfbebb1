/// <summary>
/// Device quality tier, ordered and stored as an int (0 = Low).
/// </summary>
public enum JALVIBEXQualityLevel
{
	Low,
	Medium,
	High,
	Ultra
}
