// Stand-in for Unity's UnityEngine.WaitForSeconds (engine host): waits in scaled game time.
namespace UnityEngine
{
	/// <summary>Waits the given seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		/// <summary>Waits the given seconds of game time.</summary>
		public WaitForSeconds(float a_Seconds) { m_Seconds = a_Seconds; }
	}
}
