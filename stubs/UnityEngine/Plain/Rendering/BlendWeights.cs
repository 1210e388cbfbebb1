// Stand-in for Unity's UnityEngine.BlendWeights (engine host).
namespace UnityEngine
{
	/// <summary>Bones that may move one vertex.</summary>
	public enum BlendWeights
	{
		/// <summary>One bone.</summary>
		OneBone = 1,
		/// <summary>Two bones.</summary>
		TwoBones = 2,
		/// <summary>Four bones.</summary>
		FourBones = 4,
	}
}
