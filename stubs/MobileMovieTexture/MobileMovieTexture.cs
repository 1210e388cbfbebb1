// Stand-in for the Mobile Movie Texture plugin's MMT.MobileMovieTexture: no video is decoded, so a movie ends in the frame it starts in.
using UnityEngine;

namespace MMT
{
	/// <summary>A movie played onto a texture.</summary>
	public class MobileMovieTexture : MonoBehaviour
	{
		private bool m_IsPlaying;

		/// <summary>True from Play until the movie ends (LateUpdate of that frame) or is stopped.</summary>
		public bool IsPlaying
		{
			get { return m_IsPlaying; }
		}

		/// <summary>Starts the movie.</summary>
		public void Play()
		{
			m_IsPlaying = true;
		}

		/// <summary>Stops the movie.</summary>
		public void Stop()
		{
			m_IsPlaying = false;
		}

		private void LateUpdate()
		{
			m_IsPlaying = false;
		}
	}
}
