// Stand-in for the Google Play Games plug-in's PlayGamesPlatform (plain): the sign-in itself goes through Unity's
// Social.localUser, which the engine stand-in answers with one local player.
namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	/// <summary>The Google Play Games social platform.</summary>
	public class PlayGamesPlatform
	{
		/// <summary>Whether the plug-in logs its calls (kept value).</summary>
		public static bool DebugLogEnabled { get; set; }

		/// <summary>Sets the configuration the platform starts with (nothing to set here).</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration a_Configuration)
		{
		}

		/// <summary>Makes this the active social platform (Social.localUser already is the local player here).</summary>
		public static void Activate()
		{
		}
	}
}
