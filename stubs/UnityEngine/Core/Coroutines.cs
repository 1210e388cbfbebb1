// Stand-in for Unity's coroutine scheduler (engine host): resumes coroutines by what they yielded.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Runs the coroutines of every MonoBehaviour.</summary>
	internal static class Coroutines
	{
		/// <summary>Where in the frame a waiting coroutine is resumed.</summary>
		internal enum Phase { Update, EndOfFrame }

		private static readonly List<Coroutine> s_Running = new List<Coroutine>();

		/// <summary>Starts a coroutine and runs it to its first yield; null when the object is inactive.</summary>
		internal static Coroutine Start(MonoBehaviour a_Owner, IEnumerator a_Routine, string a_MethodName, bool a_Force = false)
		{
			if (a_Routine == null) return null;
			if (!a_Force && (a_Owner.m_Destroyed || a_Owner.m_GameObject == null || !a_Owner.m_GameObject.activeInHierarchy))
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + a_Owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(a_Owner, a_Routine, a_MethodName);
			s_Running.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Stops the owner's coroutines that match, with the nested ones they run.</summary>
		internal static void Stop(MonoBehaviour a_Owner, Func<Coroutine, bool> a_Match)
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (!c.m_Done && c.m_Owner == (object)a_Owner && a_Match(c)) Kill(c);
			}
		}

		private static void Kill(Coroutine a_Coroutine)
		{
			a_Coroutine.m_Done = true;
			if (a_Coroutine.m_Nested && a_Coroutine.m_Wait is Coroutine child) Kill(child);
		}

		private static bool OwnerGone(Coroutine a_Coroutine)
		{
			MonoBehaviour o = a_Coroutine.m_Owner;
			return o.m_Destroyed || o.m_GameObject == null || o.m_GameObject.m_Destroyed;
		}

		/// <summary>Advances the coroutine until it yields something to wait on, or ends (then resumes the one waiting on it).</summary>
		private static void Step(Coroutine a_Coroutine)
		{
			while (true)
			{
				if (OwnerGone(a_Coroutine)) { a_Coroutine.m_Done = true; return; }
				bool more;
				try
				{
					more = a_Coroutine.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Messages.Log(e, a_Coroutine.m_Owner, "coroutine " + a_Coroutine.m_MethodName);
					more = false;
				}
				if (a_Coroutine.m_Done) return;
				if (!more)
				{
					a_Coroutine.m_Done = true;
					Coroutine w = a_Coroutine.m_Waiter;
					if (w != null && !w.m_Done && w.m_Wait == a_Coroutine && w.m_Stepping == 0) Step(w);
					return;
				}
				object y = a_Coroutine.m_Routine.Current;
				a_Coroutine.m_Frame = Time.frameCount;
				a_Coroutine.m_Nested = false;
				if (y is WaitForSeconds s)
				{
					a_Coroutine.m_Until = Time.s_Time + s.m_Seconds;
				}
				else if (y is IEnumerator e && !(y is CustomYieldInstruction))
				{
					a_Coroutine.m_Nested = true;
					a_Coroutine.m_Stepping++;
					y = Start(a_Coroutine.m_Owner, e, null, true);
					a_Coroutine.m_Stepping--;
				}
				a_Coroutine.m_Wait = y;
				if (y is Coroutine c)
				{
					if (c.m_Done) continue;
					c.m_Waiter = a_Coroutine;
				}
				return;
			}
		}

		/// <summary>True when the coroutine may go on in this phase.</summary>
		private static bool Ready(Coroutine a_Coroutine, Phase a_Phase)
		{
			object y = a_Coroutine.m_Wait;
			if (y is WaitForEndOfFrame) return a_Phase == Phase.EndOfFrame;
			if (a_Phase != Phase.Update) return false;
			if (y is Coroutine c) return c.m_Done;
			if (y is AsyncOperation op) return op.isDone;
			if (Time.frameCount <= a_Coroutine.m_Frame) return false;
			if (y is WaitForSeconds) return Time.s_Time >= a_Coroutine.m_Until;
			if (y is CustomYieldInstruction cy)
			{
				try
				{
					return !cy.keepWaiting;
				}
				catch (Exception e)
				{
					Messages.Log(e, a_Coroutine.m_Owner, "keepWaiting");
					return true;
				}
			}
			return true;
		}

		/// <summary>Resumes the coroutines waiting for this phase.</summary>
		internal static void Run(Phase a_Phase)
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (c.m_Done) continue;
				if (OwnerGone(c)) { c.m_Done = true; continue; }
				if (Ready(c, a_Phase)) Step(c);
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		/// <summary>Drops every coroutine.</summary>
		internal static void Reset()
		{
			foreach (Coroutine c in s_Running) c.m_Done = true;
			s_Running.Clear();
		}
	}
}
