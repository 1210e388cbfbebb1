/// <summary>
/// Flyer prefab kind. The code names no member; prefabs set it in the inspector.
/// </summary>
public enum FlyerType
{
}
