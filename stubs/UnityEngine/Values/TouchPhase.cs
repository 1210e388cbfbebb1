// Stand-in for Unity's UnityEngine.TouchPhase (engine host).
namespace UnityEngine
{
	/// <summary>Phase of a touch, as Unity's TouchPhase.</summary>
	public enum TouchPhase
	{
		/// <summary>Touched down.</summary>
		Began = 0,
		/// <summary>Moved.</summary>
		Moved = 1,
		/// <summary>Held still.</summary>
		Stationary = 2,
		/// <summary>Lifted.</summary>
		Ended = 3,
		/// <summary>Cancelled.</summary>
		Canceled = 4
	}
}
