using System;

/// <summary>
/// Maths helpers that Mathf lacks.
/// </summary>
public static class MathExt
{
	/// <summary>
	/// Degrees to radians.
	/// </summary>
	public static double DegToRad(double a_Degrees)
	{
		return a_Degrees * Math.PI / 180.0;
	}

	/// <summary>
	/// Maps a value linearly from the range a_From1..a_To1 onto a_From2..a_To2 (not clamped).
	/// </summary>
	public static float Remap(this float a_Value, float a_From1, float a_To1, float a_From2, float a_To2)
	{
		return (a_Value - a_From1) / (a_To1 - a_From1) * (a_To2 - a_From2) + a_From2;
	}
}
