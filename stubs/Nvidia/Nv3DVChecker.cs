// Stand-in for NVIDIA's 3D Vision checker: this machine has no 3D Vision.
/// <summary>Checks for NVIDIA 3D Vision.</summary>
public static class Nv3DVChecker
{
	/// <summary>False: no 3D Vision.</summary>
	public static bool isEnabled()
	{
		return false;
	}
}
