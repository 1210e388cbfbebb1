// Stand-in for Unity's UnityEngine.Social (the social platform API): only localUser, the player on this device.
namespace UnityEngine
{
	/// <summary>The active social platform's entry points.</summary>
	public static class Social
	{
		static readonly SocialPlatforms.LocalUser s_LocalUser = new SocialPlatforms.LocalUser();

		/// <summary>The player signed in (or to sign in) on this device.</summary>
		public static SocialPlatforms.LocalUser localUser { get { return s_LocalUser; } }
	}
}
