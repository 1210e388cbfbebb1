// Stand-in for the Wii U player's UnityEngine.WiiU.RemoteButton (console platform add-on): only the members the game names.
namespace UnityEngine.WiiU
{
	/// <summary>Buttons of the Wii Remote and its Nunchuk.</summary>
	public enum RemoteButton
	{
		/// <summary>The A button.</summary>
		A,
		/// <summary>The B button.</summary>
		B,
		/// <summary>The One button.</summary>
		One,
		/// <summary>The Two button.</summary>
		Two,
		/// <summary>The Plus button.</summary>
		Plus,
		/// <summary>The Minus button.</summary>
		Minus,
		/// <summary>The Up button.</summary>
		Up,
		/// <summary>The Down button.</summary>
		Down,
		/// <summary>The Left button.</summary>
		Left,
		/// <summary>The Right button.</summary>
		Right,
		/// <summary>The NunchukC button.</summary>
		NunchukC,
		/// <summary>The NunchukZ button.</summary>
		NunchukZ,
	}
}
