// Stand-in for Unity's UnityEngine.WrapMode (engine host).
namespace UnityEngine
{
	/// <summary>What an animation does at its end.</summary>
	public enum WrapMode
	{
		/// <summary>The clip's own setting.</summary>
		Default = 0,
		/// <summary>Stop at the end.</summary>
		Once = 1,
		/// <summary>Stop at the end (same as Once).</summary>
		Clamp = 1,
		/// <summary>Repeat.</summary>
		Loop = 2,
		/// <summary>Go back and forth.</summary>
		PingPong = 4,
		/// <summary>Keep playing the last frame.</summary>
		ClampForever = 8,
	}
}
