// Stand-in for Unity's UnityEngine.ParticleSystem (engine host): keeps its settings; plays for its duration in game time, emits nothing.
namespace UnityEngine
{
	/// <summary>A particle effect: Play starts a timer of the duration (looping ones run until Stop), no particles exist.</summary>
	public class ParticleSystem : Component
	{
		private bool m_Playing;
		private float m_StartTime;
		private bool m_RanOut;

		/// <summary>Length of one cycle in seconds.</summary>
		public float duration { get; set; } = 5f;
		/// <summary>Repeats cycles.</summary>
		public bool loop { get; set; } = true;
		/// <summary>Plays when created (kept only; the start may honour it).</summary>
		public bool playOnAwake { get; set; } = true;
		/// <summary>Start colour of particles (kept only).</summary>
		public Color startColor { get; set; } = Color.white;
		/// <summary>Life of particles (kept only).</summary>
		public float startLifetime { get; set; } = 5f;
		/// <summary>Whether it emits (kept only).</summary>
		public bool enableEmission { get; set; } = true;
		/// <summary>Particles per second (kept only).</summary>
		public float emissionRate { get; set; } = 10f;
		/// <summary>Particle limit (kept only).</summary>
		public int maxParticles { get; set; } = 1000;

		/// <summary>True from Play until Stop, or until the duration has passed when not looping.</summary>
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && Time.time - m_StartTime >= duration)
				{
					m_Playing = false;
					m_RanOut = true;
				}
				return m_Playing;
			}
		}

		/// <summary>Not playing (there are never particles left over).</summary>
		public bool isStopped { get { return !isPlaying; } }

		/// <summary>Seconds into the cycle; a non-looping system that ran to its end stays at its duration until Stop.</summary>
		public float time
		{
			get { return isPlaying ? (loop && duration > 0f ? (Time.time - m_StartTime) % duration : Time.time - m_StartTime) : m_RanOut ? duration : 0f; }
			set { m_StartTime = Time.time - value; }
		}

		/// <summary>Starts playing (this system; children are not followed here).</summary>
		public void Play(bool a_WithChildren = true)
		{
			if (!m_Playing)
				m_StartTime = Time.time;
			m_Playing = true;
			m_RanOut = false;
		}

		/// <summary>Stops playing.</summary>
		public void Stop(bool a_WithChildren = true) { m_Playing = m_RanOut = false; }

		/// <summary>Removes the particles: there are none.</summary>
		public void Clear(bool a_WithChildren = true) { }

		/// <summary>Moves the timer forward as if time had passed (a restart starts it first).</summary>
		public void Simulate(float a_Time, bool a_WithChildren = true, bool a_Restart = true)
		{
			if (a_Restart)
			{
				m_Playing = true;
				m_StartTime = Time.time;
			}
			m_StartTime -= a_Time;
		}
	}
}
