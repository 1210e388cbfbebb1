// Stand-in for Unity's UnityEngine.LogType (engine host).

namespace UnityEngine
{
	/// <summary>Kind of a log message, as Unity's LogType.</summary>
	public enum LogType
	{
		/// <summary>Error.</summary>
		Error = 0,
		/// <summary>Assertion.</summary>
		Assert = 1,
		/// <summary>Warning.</summary>
		Warning = 2,
		/// <summary>Plain log.</summary>
		Log = 3,
		/// <summary>Exception.</summary>
		Exception = 4
	}
}
