// Stand-in for Unity's UnityEngine.Animation (engine host): legacy clip playback; states keep time from Time.time, nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Plays legacy animation clips (only their timing).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		// Not readonly, so Instantiate copies the states (AnimationState is marked serializable for that).
		private List<AnimationState> m_States = new List<AnimationState>();
		private AnimationClip m_Clip;

		/// <summary>The default clip.</summary>
		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); }
		}

		/// <summary>Default wrap mode of the states (kept only).</summary>
		public WrapMode wrapMode { get; set; }
		/// <summary>Culling mode (kept only).</summary>
		public AnimationCullingType cullingType { get; set; }

		/// <summary>The state of a clip by name, or null.</summary>
		public AnimationState this[string a_Name] { get { return GetState(a_Name); } }

		private AnimationState GetState(string a_Name)
		{
			foreach (AnimationState s in m_States)
			{
				if (s.name == a_Name)
					return s;
			}
			return null;
		}

		/// <summary>Whether any state plays.</summary>
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States)
				{
					if (s.IsRunning)
						return true;
				}
				return false;
			}
		}

		/// <summary>Whether the named state plays.</summary>
		public bool IsPlaying(string a_Name)
		{
			AnimationState s = GetState(a_Name);
			return s != null && s.IsRunning;
		}

		/// <summary>Adds a clip under a name.</summary>
		public void AddClip(AnimationClip a_Clip, string a_Name)
		{
			AnimationState s = GetState(a_Name);
			if (s != null)
				m_States.Remove(s);
			m_States.Add(new AnimationState(a_Clip, a_Name) { wrapMode = wrapMode });
		}

		/// <summary>The clip of a name, or null.</summary>
		public AnimationClip GetClip(string a_Name)
		{
			AnimationState s = GetState(a_Name);
			return s != null ? s.clip : null;
		}


		/// <summary>Plays the default clip.</summary>
		public bool Play() { return m_Clip != null && Play(m_Clip.name); }

		/// <summary>Plays the named clip from its start and stops the others.</summary>
		public bool Play(string a_Name)
		{
			AnimationState s = GetState(a_Name);
			if (s == null)
				return false;
			foreach (AnimationState o in m_States)
				o.m_Playing = false;
			s.Start(s.speed >= 0f ? 0f : s.length);
			return true;
		}

		/// <summary>Fades to the named clip (at once here).</summary>
		public void CrossFade(string a_Name, float a_FadeLength = 0.3f) { Play(a_Name); }

		/// <summary>Plays the named clip after the ones playing now end (at once when none plays).</summary>
		public AnimationState CrossFadeQueued(string a_Name, float a_FadeLength = 0.3f)
		{
			AnimationState s = GetState(a_Name);
			if (s == null)
				return null;
			float wait = 0f;
			foreach (AnimationState o in m_States)
			{
				if (o != s && o.IsRunning && o.speed > 0f)
					wait = Mathf.Max(wait, (o.length - o.time) / o.speed);
			}
			s.Start(-wait * s.speed);
			return s;
		}

		/// <summary>Stops every state.</summary>
		public void Stop()
		{
			foreach (AnimationState s in m_States)
			{
				s.m_Playing = false;
				s.time = 0f;
			}
		}

		/// <summary>Stops the named state.</summary>
		public void Stop(string a_Name)
		{
			AnimationState s = GetState(a_Name);
			if (s != null)
			{
				s.m_Playing = false;
				s.time = 0f;
			}
		}

		/// <summary>Would pose the object at the current times: nothing to pose.</summary>
		public void Sample() { }

		/// <summary>The states.</summary>
		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
	}
}
