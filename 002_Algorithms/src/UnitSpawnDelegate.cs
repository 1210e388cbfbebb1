/// <summary>
/// Callback fired when a fling becomes ready and a unit is to be spawned.
/// </summary>
public delegate void UnitSpawnDelegate();
