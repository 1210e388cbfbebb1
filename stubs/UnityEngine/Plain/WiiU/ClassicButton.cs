// Stand-in for the Wii U player's UnityEngine.WiiU.ClassicButton (console platform add-on): only the members the game names.
namespace UnityEngine.WiiU
{
	/// <summary>Buttons of the Wii Classic Controller.</summary>
	public enum ClassicButton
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
