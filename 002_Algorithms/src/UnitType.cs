/// <summary>
/// Unit prefab kind, saved as an int. The code names no member; prefabs set it in the inspector.
/// </summary>
public enum UnitType
{
}
