// Stand-in for the SteamVR plugin's SteamVR_Utils: the matrix helpers, with real math.
using UnityEngine;

/// <summary>SteamVR helpers.</summary>
public static class SteamVR_Utils
{
	/// <summary>The translation of a_Matrix.</summary>
	public static Vector3 GetPosition(Matrix4x4 a_Matrix)
	{
		return new Vector3(a_Matrix.m03, a_Matrix.m13, a_Matrix.m23);
	}

	/// <summary>The rotation of a_Matrix, from its forward (third) and up (second) columns.</summary>
	public static Quaternion GetRotation(Matrix4x4 a_Matrix)
	{
		return Quaternion.LookRotation(new Vector3(a_Matrix.m02, a_Matrix.m12, a_Matrix.m22), new Vector3(a_Matrix.m01, a_Matrix.m11, a_Matrix.m21));
	}
}
