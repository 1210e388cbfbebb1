// Stand-in for Unity's UnityEngine.AudioSource (engine host): keeps its settings; "plays" for the clip's length in real time, silently.
namespace UnityEngine
{
	/// <summary>Plays sounds (silently): Play starts a timer of the clip's length, Stop ends it.</summary>
	public class AudioSource : Behaviour
	{
		private bool m_Playing;
		private float m_StartTime;

		/// <summary>The clip Play uses.</summary>
		public AudioClip clip { get; set; }
		/// <summary>Volume 0..1.</summary>
		public float volume { get; set; } = 1f;
		/// <summary>Whether Play repeats the clip.</summary>
		public bool loop { get; set; }
		/// <summary>2D (0) to 3D (1) mix (kept only).</summary>
		public float spatialBlend { get; set; }
		/// <summary>Left (-1) to right (1) pan (kept only).</summary>
		public float panStereo { get; set; }

		/// <summary>True from Play until Stop, or until the clip's length has passed when not looping.</summary>
		public bool isPlaying
		{
			get
			{
				if (m_Playing && (clip == null || !loop && Time.realtimeSinceStartup - m_StartTime >= clip.length))
					m_Playing = false;
				return m_Playing;
			}
		}

		/// <summary>Starts the clip from the beginning.</summary>
		public void Play()
		{
			m_Playing = clip != null;
			m_StartTime = Time.realtimeSinceStartup;
		}

		/// <summary>Stops the clip.</summary>
		public void Stop() { m_Playing = false; }
	}
}
