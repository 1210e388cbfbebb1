// Stand-in for Unity's UnityEngine.AsyncOperation (engine host): a scene load finishing on a later frame.
namespace UnityEngine
{
	/// <summary>An operation that finishes on a later frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_IsDone;

		/// <summary>True when finished.</summary>
		public bool isDone { get { return m_IsDone; } }

		/// <summary>0 to 1 (a scene load holds at 0.9 while activation is not allowed).</summary>
		public float progress { get { return m_Progress; } }

		/// <summary>Order among operations (kept only).</summary>
		public int priority { get; set; }

		/// <summary>Whether a loaded scene may be switched to.</summary>
		public bool allowSceneActivation { get; set; } = true;

		internal void Finish()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}
}
