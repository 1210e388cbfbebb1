// Stand-in for Unity's UnityEngine.WaitWhile (engine host).
using System;

namespace UnityEngine
{
	/// <summary>Waits while the condition is true.</summary>
	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		/// <summary>Waits while the condition is true.</summary>
		public WaitWhile(Func<bool> a_Predicate) { m_Predicate = a_Predicate; }

		/// <summary>True while the condition is true.</summary>
		public override bool keepWaiting { get { return m_Predicate(); } }
	}
}
