// Stand-in for Unity's UnityEngine.Input (engine host): reads the state kept by InputDevice.
using System;

namespace UnityEngine
{
	/// <summary>Input queries as Unity's Input, answered from <see cref="InputDevice"/>.</summary>
	public static class Input
	{
		/// <summary>Whether a key is held.</summary>
		public static bool GetKey(KeyCode a_key) { return InputDevice.s_Held.Contains(a_key); }
		/// <summary>Whether a key went down this frame.</summary>
		public static bool GetKeyDown(KeyCode a_key) { return InputDevice.s_Down.Contains(a_key); }
		/// <summary>Whether a key went up this frame.</summary>
		public static bool GetKeyUp(KeyCode a_key) { return InputDevice.s_Up.Contains(a_key); }
		/// <summary>Whether a key is held, by Unity key name ("a", "space", "left shift"...).</summary>
		public static bool GetKey(string a_name) { return GetKey(KeyFromName(a_name)); }
		/// <summary>Whether a key went down this frame, by name.</summary>
		public static bool GetKeyDown(string a_name) { return GetKeyDown(KeyFromName(a_name)); }
		/// <summary>Whether a key went up this frame, by name.</summary>
		public static bool GetKeyUp(string a_name) { return GetKeyUp(KeyFromName(a_name)); }

		/// <summary>Whether a virtual button is held.</summary>
		public static bool GetButton(string a_name) { return InputDevice.s_ButtonsHeld.Contains(a_name); }
		/// <summary>Whether a virtual button went down this frame.</summary>
		public static bool GetButtonDown(string a_name) { return InputDevice.s_ButtonsDown.Contains(a_name); }
		/// <summary>Whether a virtual button went up this frame.</summary>
		public static bool GetButtonUp(string a_name) { return InputDevice.s_ButtonsUp.Contains(a_name); }
		/// <summary>Axis value by name (0 when the device has not set it).</summary>
		public static float GetAxis(string a_name)
		{
			float l_v;
			return InputDevice.s_Axes.TryGetValue(a_name, out l_v) ? l_v : 0f;
		}
		/// <summary>Axis value with no smoothing.</summary>
		public static float GetAxisRaw(string a_name) { return GetAxis(a_name); }

		/// <summary>Whether a mouse button (0 left, 1 right, 2 middle) is held.</summary>
		public static bool GetMouseButton(int a_button) { return GetKey(KeyCode.Mouse0 + a_button); }
		/// <summary>Whether a mouse button went down this frame.</summary>
		public static bool GetMouseButtonDown(int a_button) { return GetKeyDown(KeyCode.Mouse0 + a_button); }
		/// <summary>Whether a mouse button went up this frame.</summary>
		public static bool GetMouseButtonUp(int a_button) { return GetKeyUp(KeyCode.Mouse0 + a_button); }
		/// <summary>Mouse position in pixels.</summary>
		public static Vector3 mousePosition { get { return InputDevice.s_MousePosition; } }
		/// <summary>Scroll wheel delta.</summary>
		public static Vector2 mouseScrollDelta { get { return InputDevice.s_ScrollDelta; } }
		/// <summary>Whether a mouse is present.</summary>
		public static bool mousePresent { get { return true; } }

		/// <summary>Whether any key or button is held.</summary>
		public static bool anyKey { get { return InputDevice.s_Held.Count > 0 || InputDevice.s_ButtonsHeld.Count > 0; } }
		/// <summary>Whether any key or button went down this frame.</summary>
		public static bool anyKeyDown { get { return InputDevice.s_Down.Count > 0 || InputDevice.s_ButtonsDown.Count > 0; } }
		/// <summary>Text typed this frame.</summary>
		public static string inputString { get { return InputDevice.s_InputString; } }
		/// <summary>IME composition text (none).</summary>
		public static string compositionString { get { return ""; } }
		/// <summary>IME mode (kept value).</summary>
		public static IMECompositionMode imeCompositionMode { get; set; }
		/// <summary>Accelerometer value.</summary>
		public static Vector3 acceleration { get { return InputDevice.s_Acceleration; } }
		/// <summary>Names of the connected joysticks.</summary>
		public static string[] GetJoystickNames() { return (string[])InputDevice.s_JoystickNames.Clone(); }

		/// <summary>Number of touches.</summary>
		public static int touchCount { get { return InputDevice.s_Touches.Length; } }
		/// <summary>A touch by index.</summary>
		public static Touch GetTouch(int a_i) { return InputDevice.s_Touches[a_i]; }
		/// <summary>All touches (a copy).</summary>
		public static Touch[] touches { get { return (Touch[])InputDevice.s_Touches.Clone(); } }
		/// <summary>Whether touch input is supported (no: a desktop player).</summary>
		public static bool touchSupported { get { return false; } }
		/// <summary>Multi-touch (kept value).</summary>
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>Mouse simulation by touches (kept value).</summary>
		public static bool simulateMouseWithTouches { get; set; } = true;
		/// <summary>Resets axes to zero.</summary>
		public static void ResetInputAxes() { InputDevice.s_Axes.Clear(); }

		static KeyCode KeyFromName(string a_name)
		{
			string l_n = (a_name ?? "").Trim().ToLowerInvariant();
			if (l_n.Length == 1)
			{
				if (l_n[0] < 128) { return (KeyCode)l_n[0]; }
			}
			switch (l_n)
			{
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
			}
			if (l_n.StartsWith("mouse ")) { int m; if (int.TryParse(l_n.Substring(6), out m)) { return KeyCode.Mouse0 + m; } }
			if (l_n.StartsWith("joystick button ")) { int b; if (int.TryParse(l_n.Substring(16), out b)) { return KeyCode.JoystickButton0 + b; } }
			if (l_n.StartsWith("f")) { int f; if (int.TryParse(l_n.Substring(1), out f) && f >= 1 && f <= 15) { return KeyCode.F1 + f - 1; } }
			KeyCode l_k;
			if (Enum.TryParse(a_name.Replace(" ", ""), true, out l_k)) { return l_k; }
			throw new ArgumentException("Input Key named: " + a_name + " is unknown");
		}
	}
}
