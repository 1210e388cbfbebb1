// Stand-in for Unity's UnityEngine.SceneManagement.Scene (engine host): a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
	/// <summary>A handle to a scene.</summary>
	public struct Scene
	{
		private readonly int m_Handle;

		internal Scene(int a_Handle) { m_Handle = a_Handle; }

		internal int handle { get { return m_Handle; } }

		/// <summary>The scene's name ("" when invalid).</summary>
		public string name { get { return SceneManager.Get(m_Handle)?.m_Name ?? ""; } }

		/// <summary>Same scene.</summary>
		public static bool operator ==(Scene a_A, Scene a_B) { return a_A.m_Handle == a_B.m_Handle; }

		/// <summary>Different scenes.</summary>
		public static bool operator !=(Scene a_A, Scene a_B) { return a_A.m_Handle != a_B.m_Handle; }

		/// <inheritdoc/>
		public override bool Equals(object a_Other) { return a_Other is Scene s && s.m_Handle == m_Handle; }

		/// <inheritdoc/>
		public override int GetHashCode() { return m_Handle; }
	}
}
