// Stand-in for Unity's UnityEngine.AnimationState (engine host): one clip's playback in an Animation; time follows Time.time.
namespace UnityEngine
{
	/// <summary>The playback state of one clip of an Animation.</summary>
	[System.Serializable]
	public sealed class AnimationState
	{
		private float m_StartTime;
		private float m_StartOffset;
		private float m_Speed = 1f;
		internal bool m_Playing;

		internal AnimationState(AnimationClip a_Clip, string a_Name)
		{
			clip = a_Clip;
			name = a_Name;
		}

		/// <summary>The clip.</summary>
		public AnimationClip clip { get; private set; }
		/// <summary>Name of the state.</summary>
		public string name { get; set; }
		/// <summary>Length of the clip in seconds.</summary>
		public float length { get { return clip != null ? clip.length : 0f; } }
		/// <summary>Layer (kept only).</summary>
		public int layer { get; set; }
		/// <summary>What the state does at its end; Default takes the clip's.</summary>
		public WrapMode wrapMode { get; set; }

		/// <summary>Whether the state plays.</summary>
		public bool enabled
		{
			get { return m_Playing; }
			set
			{
				float t = time;
				if (value && !m_Playing)
					Start(t);
				else if (!value)
				{
					m_Playing = false;
					m_StartOffset = t;
				}
			}
		}

		/// <summary>Playback speed.</summary>
		public float speed
		{
			get { return m_Speed; }
			set { float t = time; m_Speed = value; m_StartOffset = t; m_StartTime = Time.time; }
		}

		/// <summary>Seconds played (not wrapped).</summary>
		public float time
		{
			get { return m_Playing ? m_StartOffset + (Time.time - m_StartTime) * m_Speed : m_StartOffset; }
			set { m_StartOffset = value; m_StartTime = Time.time; }
		}

		/// <summary>Time over length.</summary>
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}

		/// <summary>True while playing and, for clips that stop at the end, before the end.</summary>
		internal bool IsRunning
		{
			get
			{
				if (!m_Playing)
					return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
					return true;
				float t = time;
				if (m_Speed >= 0f ? t >= length : t <= 0f)
					m_Playing = false;
				return m_Playing;
			}
		}

		internal void Start(float a_Time)
		{
			m_StartOffset = a_Time;
			m_StartTime = Time.time;
			m_Playing = true;
		}

		/// <summary>Unity's tracked-reference rule: true when the state exists.</summary>
		public static implicit operator bool(AnimationState a_State) { return a_State != null; }

		/// <summary>Makes part of a skeleton follow this state (kept out: nothing is animated).</summary>
		public void AddMixingTransform(Transform a_Mix, bool a_Recursive = true) { }
	}
}
