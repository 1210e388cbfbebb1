// Stand-in for Unity's social platform local user (UnityEngine.SocialPlatforms.ILocalUser): a sign-in service that
// signs in one local player, whose picture is a blank placeholder.
namespace UnityEngine.SocialPlatforms
{
	/// <summary>The player on this device.</summary>
	public class LocalUser
	{
		/// <summary>The local player's id.</summary>
		public const string LOCAL_ID = "local_player";

		/// <summary>The local player's name.</summary>
		public const string LOCAL_NAME = "Local Player";

		bool m_Authenticated;
		Texture2D m_Image;

		/// <summary>Signs the local player in; a_Callback gets true at once (the sign-in always succeeds here).</summary>
		public void Authenticate(System.Action<bool> a_Callback)
		{
			m_Authenticated = true;
			if (a_Callback != null)
			{
				a_Callback(true);
			}
		}

		/// <summary>The player's id once signed in, else "0" as Unity answers before sign-in.</summary>
		public string id { get { return m_Authenticated ? LOCAL_ID : "0"; } }

		/// <summary>The player's name once signed in, else empty.</summary>
		public string userName { get { return m_Authenticated ? LOCAL_NAME : ""; } }

		/// <summary>The player's picture once signed in (a blank placeholder), else null.</summary>
		public Texture2D image
		{
			get
			{
				if (m_Authenticated && m_Image == null)
				{
					m_Image = new Texture2D(1, 1);
				}
				return m_Image;
			}
		}
	}
}
