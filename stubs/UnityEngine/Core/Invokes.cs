// Stand-in for Unity's Invoke scheduler (engine host): calls methods by name after a delay in game time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The pending Invoke and InvokeRepeating calls.</summary>
	internal static class Invokes
	{
		private sealed class Entry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public double m_At;
			public float m_Rate;
			public bool m_Dead;
		}

		private static readonly List<Entry> s_Entries = new List<Entry>();

		/// <summary>Schedules the call (a_Rate &gt; 0 repeats it).</summary>
		internal static void Add(MonoBehaviour a_Owner, string a_Method, float a_Time, float a_Rate)
		{
			s_Entries.Add(new Entry { m_Owner = a_Owner, m_Method = a_Method, m_At = Time.s_Time + a_Time, m_Rate = a_Rate });
		}

		/// <summary>Cancels the owner's calls (all, or of one method).</summary>
		internal static void Cancel(MonoBehaviour a_Owner, string a_Method)
		{
			foreach (Entry e in s_Entries)
			{
				if (e.m_Owner == (object)a_Owner && (a_Method == null || e.m_Method == a_Method)) e.m_Dead = true;
			}
		}

		/// <summary>True when a call of the owner (all, or of one method) is pending.</summary>
		internal static bool IsPending(MonoBehaviour a_Owner, string a_Method)
		{
			return s_Entries.Exists(e => !e.m_Dead && e.m_Owner == (object)a_Owner && (a_Method == null || e.m_Method == a_Method));
		}

		/// <summary>Makes the calls that are due.</summary>
		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (e.m_Dead) continue;
				if (e.m_Owner.m_Destroyed || e.m_Owner.m_GameObject == null || e.m_Owner.m_GameObject.m_Destroyed) { e.m_Dead = true; continue; }
				if (Time.s_Time < e.m_At) continue;
				if (e.m_Rate > 0f) e.m_At += e.m_Rate;
				else e.m_Dead = true;
				MethodInfo m = Messages.Find(e.m_Owner.GetType(), e.m_Method, 0);
				if (m != null) Messages.Invoke(m, e.m_Owner, null);
				else System.Console.Error.WriteLine("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_Method + " couldn't be called.");
			}
			s_Entries.RemoveAll(e => e.m_Dead);
		}

		/// <summary>Drops every pending call.</summary>
		internal static void Reset() { s_Entries.Clear(); }
	}
}
