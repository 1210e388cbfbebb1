// Stand-in for NVIDIA's Tegra Android pack nvsyscaps: this machine has no Tegra GPU.
/// <summary>NVIDIA system capabilities.</summary>
public static class nvsyscaps
{
	/// <summary>Tegra GPU families; the negative values are not Tegra.</summary>
	public enum Nv_TegraGpuFamily
	{
		NOT_TEGRA = -2,
		UNKNOWN = -1,
		TEGRA2 = 0,
		TEGRA3 = 1,
		TEGRA4 = 2,
		TEGRA4I = 3
	}

	/// <summary>The GPU family: never Tegra here.</summary>
	public static Nv_TegraGpuFamily GpuFamily
	{
		get { return Nv_TegraGpuFamily.NOT_TEGRA; }
	}
}
