// Stand-in for the Wii U player's camera display target (console platform add-on): which screen a camera shows on.
namespace UnityEngine
{
	/// <summary>The Wii U screen a camera draws to.</summary>
	public enum WiiUCameraDisplayTarget
	{
		/// <summary>The TV.</summary>
		TV,
		/// <summary>The GamePad screen.</summary>
		GamePad,
	}
}
