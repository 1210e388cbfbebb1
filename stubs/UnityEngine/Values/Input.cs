// Stand-in for Unity's UnityEngine.Input (engine host): reads the state kept by InputDevice.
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
		/// <summary>The text typed this frame.</summary>
		public static string inputString { get { return InputDevice.s_Text; } }
		/// <summary>Mouse position in pixels.</summary>
		public static Vector3 mousePosition { get { return InputDevice.s_MousePosition; } }

		/// <summary>Whether any key or button went down this frame.</summary>
		public static bool anyKeyDown { get { return InputDevice.s_Down.Count > 0 || InputDevice.s_ButtonsDown.Count > 0; } }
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
	}
}
