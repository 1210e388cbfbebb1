// Stand-in for the Wii U player's UnityEngine.WiiU.ProControllerButton (console platform add-on): only the members the game names.
namespace UnityEngine.WiiU
{
	/// <summary>Buttons of the Wii U Pro Controller.</summary>
	public enum ProControllerButton
	{
		/// <summary>The A button.</summary>
		A,
		/// <summary>The B button.</summary>
		B,
		/// <summary>The X button.</summary>
		X,
		/// <summary>The Y button.</summary>
		Y,
		/// <summary>The Plus button.</summary>
		Plus,
		/// <summary>The Minus button.</summary>
		Minus,
		/// <summary>The L button.</summary>
		L,
		/// <summary>The R button.</summary>
		R,
		/// <summary>The ZL button.</summary>
		ZL,
		/// <summary>The ZR button.</summary>
		ZR,
		/// <summary>The StickL button.</summary>
		StickL,
		/// <summary>The StickR button.</summary>
		StickR,
		/// <summary>The Up button.</summary>
		Up,
		/// <summary>The Down button.</summary>
		Down,
		/// <summary>The Left button.</summary>
		Left,
		/// <summary>The Right button.</summary>
		Right,
	}
}
