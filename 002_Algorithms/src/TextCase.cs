/// <summary>
/// Case applied to a translated string; stored as an int in the i18n JSON.
/// </summary>
public enum TextCase
{
	None,
	UpperCase,
	LowerCase,
	CamelCase
}
