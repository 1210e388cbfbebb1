// Stand-in for Unity's UnityEngine.ShadowResolution (engine host); values are saved in the player's settings.
namespace UnityEngine
{
	/// <summary>Shadow map resolution.</summary>
	public enum ShadowResolution
	{
		/// <summary>Low.</summary>
		Low = 0,
		/// <summary>Medium.</summary>
		Medium = 1,
		/// <summary>High.</summary>
		High = 2,
		/// <summary>Very high.</summary>
		VeryHigh = 3,
	}
}
