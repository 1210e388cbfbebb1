/// <summary>
/// A cell on the game's grids (pathing, height and fog maps). Two points are equal when their
/// X and Y are; a point may be null. Serializable: a unit prefab carries its cell, so a spawned unit has one.
/// </summary>
[System.Serializable]
public class Point
{
	/// <summary>
	/// Column of the cell.
	/// </summary>
	public int X;

	/// <summary>
	/// Row of the cell.
	/// </summary>
	public int Y;

	/// <summary>
	/// A point at the cell a_X, a_Y.
	/// </summary>
	public Point(int a_X, int a_Y)
	{
		X = a_X;
		Y = a_Y;
	}

	public override bool Equals(object a_Other)
	{
		Point _Other = a_Other as Point;
		return !ReferenceEquals(_Other, null) && _Other.X == X && _Other.Y == Y;
	}

	public override int GetHashCode()
	{
		return X * 397 ^ Y;
	}

	public static bool operator ==(Point a_Left, Point a_Right)
	{
		return ReferenceEquals(a_Left, null) ? ReferenceEquals(a_Right, null) : a_Left.Equals(a_Right);
	}

	public static bool operator !=(Point a_Left, Point a_Right)
	{
		return !(a_Left == a_Right);
	}

	public override string ToString()
	{
		return "(" + X + ", " + Y + ")";
	}
}
