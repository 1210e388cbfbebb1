// Stand-in for Unity's UnityEngine.RenderSettings (engine host): the scene's render settings, kept only.
namespace UnityEngine
{
	/// <summary>Scene-wide render settings.</summary>
	public static class RenderSettings
	{
		/// <summary>The sky material (a scene always starts with one).</summary>
		public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/Procedural")) { name = "Default-Skybox" };
	}
}
