// Stand-in for Unity's UnityEngine.Debug (engine host): logs to standard output / standard error, draws nothing.
using System;

namespace UnityEngine
{
	/// <summary>Logging as Unity's Debug: Log to standard output, warnings and errors to standard error.</summary>
	public static class Debug
	{
		static readonly object s_lock = new object();

		/// <summary>Whether this is a development build (true: the stand-in runs as one).</summary>
		public static bool isDebugBuild { get { return true; } }
		/// <summary>Whether the development console is shown (kept value).</summary>
		public static bool developerConsoleVisible { get; set; }

		/// <summary>Logs a message.</summary>
		public static void Log(object a_msg) { Write(LogType.Log, a_msg); }
		/// <summary>Logs a message about an object.</summary>
		public static void Log(object a_msg, Object a_context) { Write(LogType.Log, a_msg); }
		/// <summary>Logs a warning.</summary>
		public static void LogWarning(object a_msg) { Write(LogType.Warning, a_msg); }
		/// <summary>Logs a warning about an object.</summary>
		public static void LogWarning(object a_msg, Object a_context) { Write(LogType.Warning, a_msg); }
		/// <summary>Logs an error.</summary>
		public static void LogError(object a_msg) { Write(LogType.Error, a_msg); }
		/// <summary>Logs an error about an object.</summary>
		public static void LogError(object a_msg, Object a_context) { Write(LogType.Error, a_msg); }
		/// <summary>Draws nothing.</summary>
		public static void DrawLine(Vector3 a_start, Vector3 a_end, Color a_color, float a_duration) { }

		static void Write(LogType a_type, object a_msg)
		{
			string l_text = a_msg == null ? "Null" : a_msg.ToString();
			lock (s_lock)
			{
				if (a_type == LogType.Log) { Console.Out.WriteLine(l_text); }
				else { Console.Error.WriteLine((a_type == LogType.Warning ? "Warning: " : "Error: ") + l_text); }
			}
		}
	}
}
