// Stand-in for the Google Play Games plug-in's PlayGamesClientConfiguration: the default configuration (no options).
namespace GooglePlayGames.BasicApi
{
	/// <summary>How the Google Play Games client starts.</summary>
	public class PlayGamesClientConfiguration
	{
		/// <summary>Builds a configuration.</summary>
		public class Builder
		{
			/// <summary>The configuration with the options set (none here).</summary>
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
