// Stand-in for Unity's Invoke scheduler (engine host): calls methods by name after a delay in game time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The pending Invoke calls.</summary>
	internal static class Invokes
	{
		private sealed class Entry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public double m_At;
			public bool m_Dead;
		}

		private static readonly List<Entry> s_Entries = new List<Entry>();

		/// <summary>Schedules the call.</summary>
		internal static void Add(MonoBehaviour a_Owner, string a_Method, float a_Time)
		{
			s_Entries.Add(new Entry { m_Owner = a_Owner, m_Method = a_Method, m_At = Time.s_Time + a_Time });
		}

		/// <summary>Makes the calls that are due.</summary>
		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (e.m_Dead) continue;
				if (e.m_Owner.m_Destroyed || e.m_Owner.m_GameObject == null || e.m_Owner.m_GameObject.m_Destroyed) { e.m_Dead = true; continue; }
				if (Time.s_Time < e.m_At) continue;
				e.m_Dead = true;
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
