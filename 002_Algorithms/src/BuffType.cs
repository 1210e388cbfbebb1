/// <summary>
/// Kind of buff node or buff effect, in the order of BaseBuffEffect.GetBuffEffect. Saved as an int.
/// </summary>
public enum BuffType
{
	DAMAGE,
	HASTE,
	FREEZE,
	MADNESS,
	HEX,
	DAZED,
	BOGGED
}
