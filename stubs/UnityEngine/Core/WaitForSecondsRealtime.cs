// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime (engine host): waits in unscaled time.
namespace UnityEngine
{
	/// <summary>Waits the given unscaled seconds.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float m_Until = -1f;

		/// <summary>The seconds to wait.</summary>
		public float waitTime { get; set; }

		/// <summary>Waits the given unscaled seconds.</summary>
		public WaitForSecondsRealtime(float a_Time) { waitTime = a_Time; }

		/// <summary>True until the time has passed.</summary>
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_Until) return true;
				m_Until = -1f;
				return false;
			}
		}
	}
}
