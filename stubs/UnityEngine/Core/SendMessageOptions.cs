// Stand-in for Unity's UnityEngine.SendMessageOptions (engine host).
namespace UnityEngine
{
	/// <summary>Whether a message without a receiver is an error.</summary>
	public enum SendMessageOptions
	{
		/// <summary>Log an error when nobody receives it.</summary>
		RequireReceiver = 0,
		/// <summary>No error when nobody receives it.</summary>
		DontRequireReceiver = 1
	}
}
