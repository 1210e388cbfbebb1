// Stand-in for Unity's UnityEngine.AnisotropicFiltering (engine host).
namespace UnityEngine
{
	/// <summary>Anisotropic texture filtering mode.</summary>
	public enum AnisotropicFiltering
	{
		/// <summary>Off.</summary>
		Disable = 0,
		/// <summary>Per texture.</summary>
		Enable = 1,
		/// <summary>On for every texture.</summary>
		ForceEnable = 2,
	}
}
