// Stand-in for Unity's UnityEngine.TouchScreenKeyboard (engine host): an on-screen keyboard that keeps its values.
namespace UnityEngine
{
	/// <summary>On-screen keyboard, as Unity's TouchScreenKeyboard (the game also uses its type as a controller kind).</summary>
	public class TouchScreenKeyboard
	{
		/// <summary>Typed text.</summary>
		public string text { get; set; }
		/// <summary>Whether it is shown.</summary>
		public bool active { get; set; }
		/// <summary>Whether typing is finished.</summary>
		public bool done { get; set; }
		/// <summary>Whether typing was cancelled.</summary>
		public bool wasCanceled { get; set; }
		/// <summary>Whether the platform has one (no: a desktop player).</summary>
		public static bool isSupported { get { return false; } }

		/// <summary>Opens a keyboard holding a text.</summary>
		public static TouchScreenKeyboard Open(string a_text) { return new TouchScreenKeyboard { text = a_text ?? "", active = true }; }
	}
}
