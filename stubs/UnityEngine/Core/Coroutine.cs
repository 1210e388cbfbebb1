// Stand-in for Unity's UnityEngine.Coroutine (engine host): a running coroutine handle.
using System.Collections;

namespace UnityEngine
{
	/// <summary>A coroutine started by a MonoBehaviour.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done, m_Nested;
		internal object m_Wait;
		internal int m_Frame, m_Stepping;
		internal Coroutine m_Waiter;
		internal double m_Until;

		internal Coroutine(MonoBehaviour a_Owner, IEnumerator a_Routine, string a_MethodName)
		{
			m_Owner = a_Owner;
			m_Routine = a_Routine;
			m_MethodName = a_MethodName;
		}
	}
}
