// Stand-in for Unity's UnityEngine.MonoBehaviour (engine host): script base with coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of every game script.</summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Starts a coroutine; it runs now until its first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator a_Routine) { return Coroutines.Start(this, a_Routine, null); }

		/// <summary>Starts the named coroutine method (no argument or one).</summary>
		public Coroutine StartCoroutine(string a_MethodName, object a_Value = null)
		{
			MethodInfo m = Messages.Find(GetType(), a_MethodName, a_Value != null ? 1 : 0);
			if (m == null)
			{
				Console.Error.WriteLine("Coroutine '" + a_MethodName + "' couldn't be started on " + name + ".");
				return null;
			}
			IEnumerator e = m.Invoke(this, a_Value != null ? new[] { a_Value } : null) as IEnumerator;
			return e != null ? Coroutines.Start(this, e, a_MethodName) : null;
		}

		/// <summary>Stops a coroutine started by this behaviour.</summary>
		public void StopCoroutine(Coroutine a_Routine) { Coroutines.Stop(this, c => c == a_Routine); }

		/// <summary>Stops the coroutine running the enumerator.</summary>
		public void StopCoroutine(IEnumerator a_Routine) { Coroutines.Stop(this, c => c.m_Routine == a_Routine); }

		/// <summary>Stops the coroutines started by method name.</summary>
		public void StopCoroutine(string a_MethodName) { Coroutines.Stop(this, c => c.m_MethodName == a_MethodName); }

		/// <summary>Stops every coroutine of this behaviour.</summary>
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

		/// <summary>Calls the named method after a delay in game time.</summary>
		public void Invoke(string a_MethodName, float a_Time) { Invokes.Add(this, a_MethodName, a_Time); }
	}
}
