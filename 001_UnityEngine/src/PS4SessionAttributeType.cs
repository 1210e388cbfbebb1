/// <summary>
/// Type of a PS4 session attribute, set in the inspector; no code reads a value.
/// </summary>
public enum PS4SessionAttributeType
{
}
