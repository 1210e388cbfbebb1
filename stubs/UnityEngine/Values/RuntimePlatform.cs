// Stand-in for Unity's UnityEngine.RuntimePlatform (engine host): Unity's values for the members used.
namespace UnityEngine
{
	/// <summary>Platform the player runs on, as Unity's RuntimePlatform.</summary>
	public enum RuntimePlatform
	{
		/// <summary>macOS editor.</summary>
		OSXEditor = 0,
		/// <summary>macOS player.</summary>
		OSXPlayer = 1,
		/// <summary>Windows player.</summary>
		WindowsPlayer = 2,
		/// <summary>macOS web player.</summary>
		OSXWebPlayer = 3,
		/// <summary>macOS dashboard player.</summary>
		OSXDashboardPlayer = 4,
		/// <summary>Windows web player.</summary>
		WindowsWebPlayer = 5,
		/// <summary>Windows editor.</summary>
		WindowsEditor = 7,
		/// <summary>iOS player.</summary>
		IPhonePlayer = 8,
		/// <summary>PS3.</summary>
		PS3 = 9,
		/// <summary>Xbox 360.</summary>
		XBOX360 = 10,
		/// <summary>Android.</summary>
		Android = 11,
		/// <summary>Linux player.</summary>
		LinuxPlayer = 13,
		/// <summary>Linux editor.</summary>
		LinuxEditor = 16,
		/// <summary>Windows Store x86.</summary>
		MetroPlayerX86 = 18,
		/// <summary>Windows Store x64.</summary>
		MetroPlayerX64 = 19,
		/// <summary>Windows Store ARM.</summary>
		MetroPlayerARM = 20,
		/// <summary>Windows Phone 8.</summary>
		WP8Player = 21,
		/// <summary>PS4.</summary>
		PS4 = 25,
		/// <summary>Xbox One.</summary>
		XboxOne = 27,
		/// <summary>Wii U.</summary>
		WiiU = 30
	}
}
