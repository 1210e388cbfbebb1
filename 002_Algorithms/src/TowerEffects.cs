/// <summary>
/// Kind of timed TowerEffect (one of each kind per tower). The code names no member; prefabs set it.
/// </summary>
public enum TowerEffects
{
}
