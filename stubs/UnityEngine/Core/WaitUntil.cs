// Stand-in for Unity's UnityEngine.WaitUntil (engine host).
using System;

namespace UnityEngine
{
	/// <summary>Waits until the condition is true.</summary>
	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		/// <summary>Waits until the condition is true.</summary>
		public WaitUntil(Func<bool> a_Predicate) { m_Predicate = a_Predicate; }

		/// <summary>True while the condition is false.</summary>
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
}
