// Stand-in for Unity's UnityEngine.Touch (engine host): a value set through InputDevice.
namespace UnityEngine
{
	/// <summary>One touch on the screen, as Unity's Touch.</summary>
	public struct Touch
	{
		/// <summary>Position in pixels.</summary>
		public Vector2 position { get; set; }
		/// <summary>Movement since the last frame.</summary>
		public Vector2 deltaPosition { get; set; }
		/// <summary>Time since the last change.</summary>
		public float deltaTime { get; set; }
		/// <summary>Phase.</summary>
		public TouchPhase phase { get; set; }
	}
}
