// Stand-in for Unity's UnityEngine.IMECompositionMode (engine host).
namespace UnityEngine
{
	/// <summary>IME mode, as Unity's IMECompositionMode.</summary>
	public enum IMECompositionMode
	{
		/// <summary>Automatic.</summary>
		Auto = 0,
		/// <summary>On.</summary>
		On = 1,
		/// <summary>Off.</summary>
		Off = 2
	}
}
