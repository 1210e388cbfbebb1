using UnityEngine;

/// <summary>
/// Build switches and shared colours of the game.
/// </summary>
public static class Constants
{
	/// <summary>
	/// True where the player may turn cross-platform play on and off (not in a desktop build).
	/// </summary>
	public const bool IS_CROSS_PLAY_TOGGLEABLE = false;

	/// <summary>
	/// True to read the character and dialogue databases from the files shipped with the game
	/// rather than download them.
	/// </summary>
	public const bool USE_LOCAL_DB = true;

	/// <summary>
	/// Colour of a piece or slot that belongs to no player.
	/// </summary>
	public static readonly Color32 COLOUR_NEUTRAL = new Color32(128, 128, 128, 255);

	/// <summary>
	/// Colour of a filled energy block on a tower plate.
	/// </summary>
	public static readonly Color UI_COLOUR_ENERGY_ENABLED = new Color(0.2f, 0.8f, 1f, 1f);

	/// <summary>
	/// Colour of an empty energy block on a tower plate.
	/// </summary>
	public static readonly Color UI_COLOUR_ENERGY_DISABLED = new Color(0.25f, 0.25f, 0.25f, 1f);
}
