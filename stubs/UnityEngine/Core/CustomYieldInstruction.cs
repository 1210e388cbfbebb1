// Stand-in for Unity's UnityEngine.CustomYieldInstruction (engine host): a coroutine waits while keepWaiting.
using System.Collections;

namespace UnityEngine
{
	/// <summary>A wait that lasts while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		/// <summary>True while the coroutine must keep waiting.</summary>
		public abstract bool keepWaiting { get; }

		/// <summary>Always null.</summary>
		public object Current { get { return null; } }

		/// <summary>Returns keepWaiting.</summary>
		public bool MoveNext() { return keepWaiting; }

		/// <summary>Does nothing.</summary>
		public virtual void Reset() { }
	}
}
