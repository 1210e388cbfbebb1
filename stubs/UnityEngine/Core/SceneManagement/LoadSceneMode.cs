// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode (engine host).
namespace UnityEngine.SceneManagement
{
	/// <summary>How a scene load treats the scenes already loaded.</summary>
	public enum LoadSceneMode
	{
		/// <summary>Unloads the current scenes (keeping DontDestroyOnLoad objects).</summary>
		Single = 0,
		/// <summary>Keeps the current scenes.</summary>
		Additive = 1
	}
}
