// Stand-in for the player's input devices (engine host): the start program or a test sets the state that Input reads.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keyboard, mouse, joystick and touch state read by <see cref="Input"/>.</summary>
	public static class InputDevice
	{
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		internal static readonly HashSet<string> s_ButtonsHeld = new HashSet<string>();
		internal static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
		internal static readonly HashSet<string> s_ButtonsUp = new HashSet<string>();
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> s_Prev = new HashSet<KeyCode>();
		static readonly HashSet<string> s_PrevButtons = new HashSet<string>();
		internal static Vector3 s_MousePosition;
		internal static Vector3 s_Acceleration;
		internal static string[] s_JoystickNames = new string[0];
		internal static Touch[] s_Touches = new Touch[0];
		internal static string s_Text = "";
		static string s_TypedText = "";

		/// <summary>Presses or releases a key, mouse button or joystick button.</summary>
		public static void SetKey(KeyCode a_key, bool a_down)
		{
			if (a_down) { s_Held.Add(a_key); } else { s_Held.Remove(a_key); }
		}
		/// <summary>Presses or releases a virtual button by name (e.g. "Jump").</summary>
		public static void SetButton(string a_name, bool a_down)
		{
			if (a_down) { s_ButtonsHeld.Add(a_name); } else { s_ButtonsHeld.Remove(a_name); }
		}
		/// <summary>Sets an axis by name (e.g. "Horizontal", "Mouse X", "Joy1 Axis 3").</summary>
		public static void SetAxis(string a_name, float a_value) { s_Axes[a_name] = a_value; }
		/// <summary>Sets the mouse position in pixels.</summary>
		public static void SetMousePosition(Vector3 a_pos) { s_MousePosition = a_pos; }
		/// <summary>Sets the names of the connected joysticks.</summary>
		public static void SetJoystickNames(string[] a_names) { s_JoystickNames = a_names ?? new string[0]; }
		/// <summary>Sets the active touches.</summary>
		public static void SetTouches(Touch[] a_touches) { s_Touches = a_touches ?? new Touch[0]; }
		/// <summary>Types text: Input.inputString holds it during the next frame.</summary>
		public static void Type(string a_Text) { s_TypedText += a_Text; }
		/// <summary>Releases every key, button and axis.</summary>
		public static void Clear()
		{
			s_Held.Clear();
			s_ButtonsHeld.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			s_TypedText = "";
		}

		/// <summary>Called at the start of each frame: computes the pressed/released edges.</summary>
		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			s_Text = s_TypedText;
			s_TypedText = "";
			foreach (KeyCode l_k in s_Held) { if (!s_Prev.Contains(l_k)) { s_Down.Add(l_k); } }
			foreach (KeyCode l_k in s_Prev) { if (!s_Held.Contains(l_k)) { s_Up.Add(l_k); } }
			s_Prev.Clear();
			s_Prev.UnionWith(s_Held);
			s_ButtonsDown.Clear();
			s_ButtonsUp.Clear();
			foreach (string l_b in s_ButtonsHeld) { if (!s_PrevButtons.Contains(l_b)) { s_ButtonsDown.Add(l_b); } }
			foreach (string l_b in s_PrevButtons) { if (!s_ButtonsHeld.Contains(l_b)) { s_ButtonsUp.Add(l_b); } }
			s_PrevButtons.Clear();
			s_PrevButtons.UnionWith(s_ButtonsHeld);
		}
	}
}
