/// <summary>
/// Marks anything that moves on the map (units, flyers); players keep theirs by transform.
/// </summary>
public interface IMoveable
{
}
