// Stand-in for Unity's script message dispatch (engine host): finds and calls methods by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Finds (cached per type) and calls the methods that the engine sends by name.</summary>
	internal static class Messages
	{
		private const BindingFlags c_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The instance method of the name with the argument count (-1: none or one, none first), or null.</summary>
		internal static MethodInfo Find(Type a_Type, string a_Name, int a_Args)
		{
			if (a_Name == null) return null;
			var key = (a_Type, a_Name, a_Args);
			if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = a_Type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(c_Flags))
				{
					if (m.Name != a_Name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == a_Args || (a_Args < 0 && n <= 1 && (found == null || n == 0))) found = m;
				}
			}
			s_Cache[key] = found;
			return found;
		}

		/// <summary>Calls the method, logging what it throws; returns its result.</summary>
		internal static object Invoke(MethodInfo a_Method, object a_Target, object[] a_Args)
		{
			try
			{
				return a_Method.Invoke(a_Target, a_Args);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException ?? e, a_Target, a_Method.Name);
			}
			catch (Exception e)
			{
				Log(e, a_Target, a_Method.Name);
			}
			return null;
		}

		/// <summary>Writes an exception thrown by a game callback to standard error.</summary>
		internal static void Log(Exception a_Error, object a_Target, string a_Where)
		{
			Console.Error.WriteLine(a_Error.GetType().Name + " in " + a_Target?.GetType().Name + "." + a_Where + ": " + a_Error.Message + "\n" + a_Error.StackTrace);
		}

		/// <summary>Calls the parameterless method of the name if the object has one; returns its result.</summary>
		internal static object Call(object a_Target, string a_Name)
		{
			MethodInfo m = Find(a_Target.GetType(), a_Name, 0);
			return m != null ? Invoke(m, a_Target, null) : null;
		}

		/// <summary>Calls the named message with one argument on the object when it has such a method.</summary>
		internal static bool Call(object a_Target, string a_Name, object a_Arg)
		{
			MethodInfo m = Find(a_Target.GetType(), a_Name, 1);
			if (m == null) return false;
			Invoke(m, a_Target, new[] { a_Arg });
			return true;
		}
	}
}
