// Stand-in for Unity's UnityEngine.AudioListener (engine host): the ears of the scene; settings kept only.
namespace UnityEngine
{
	/// <summary>Hears the AudioSources (nothing is heard here).</summary>
	public class AudioListener : Behaviour
	{
	}
}
