// Stand-in for Unity's UnityEngine.ForceMode (engine host).
namespace UnityEngine
{
	/// <summary>How a force is applied to a Rigidbody.</summary>
	public enum ForceMode
	{
		/// <summary>A continuous force.</summary>
		Force = 0,
		/// <summary>A continuous acceleration.</summary>
		Acceleration = 5,
		/// <summary>An instant push.</summary>
		Impulse = 1,
		/// <summary>An instant change of velocity.</summary>
		VelocityChange = 2,
	}
}
