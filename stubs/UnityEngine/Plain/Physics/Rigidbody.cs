// Stand-in for Unity's UnityEngine.Rigidbody (engine host): keeps its values; nothing moves it.
namespace UnityEngine
{
	/// <summary>A physics body; the stand-in keeps the values set on it and simulates nothing.</summary>
	public class Rigidbody : Component
	{
		/// <summary>Velocity (kept only).</summary>
		public Vector3 velocity { get; set; }

		/// <summary>Adds a force to the velocity at once (unit mass; nothing integrates it over time).</summary>
		public void AddForce(Vector3 a_Force, ForceMode a_Mode = ForceMode.Force) { velocity += a_Force; }

		/// <summary>Pushes away from a point: the force fades to 0 at the radius (0 = no fading); the point is lowered by the upwards modifier.</summary>
		public void AddExplosionForce(float a_Force, Vector3 a_Position, float a_Radius, float a_UpwardsModifier = 0f, ForceMode a_Mode = ForceMode.Force)
		{
			Vector3 dir = transform.position - (a_Position - Vector3.up * a_UpwardsModifier);
			float dist = dir.magnitude;
			if (a_Radius > 0f && dist > a_Radius)
				return;
			float force = a_Radius > 0f ? a_Force * (1f - dist / a_Radius) : a_Force;
			AddForce((dist > 0f ? dir / dist : Vector3.up) * force, a_Mode);
		}
	}
}
