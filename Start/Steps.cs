// The player's input for the start: steps read one a line and handed to the game's devices (InputDevice) and UI (NGUI's messages).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads the player's steps and plays them, as the host hands the player's devices to the game. One step a line
/// (blank lines and lines from '#' are skipped): "frames N", "press KEY" (down for one frame, then up), "hold KEY",
/// "release KEY" (KEY a KeyCode name: Space, Return, Joystick1Button0, Mouse0), "axis NAME VALUE", "mouse X Y",
/// "pads NAME, NAME" (the connected pads' names, an empty name for an empty slot; none unplugs all),
/// "type TEXT" (typed into the focused text field) and "click NAME" (a named active object, or a path "a/b" from a root, clicked as NGUI delivers a click).
/// "press" runs two frames (down, then up), "click" and "type" one; the others only set the devices' state.
/// </summary>
public static class Steps
{
	/// <summary>Set by the start: frames keep to the game's clock in real time, as a player's game runs (tests run them as fast as they can).</summary>
	public static bool m_RealTime;
	static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

	/// <summary>Runs one frame; in real time, then waits while the game's clock is ahead of the wall clock.</summary>
	public static void RunFrame()
	{
		EngineHost.RunFrame();
		double l_Ahead = Time.unscaledTime - s_Clock.Elapsed.TotalSeconds;
		if (m_RealTime && l_Ahead > 0)
		{
			System.Threading.Thread.Sleep((int)(l_Ahead * 1000));
		}
	}

	/// <summary>
	/// The steps: the file a_File when named, else the standard input when it is redirected, else null.
	/// </summary>
	public static TextReader Open(string a_File)
	{
		return a_File != null ? File.OpenText(a_File) : Console.IsInputRedirected ? Console.In : null;
	}

	/// <summary>
	/// Plays the steps of a_Steps, printing each step with its frame number to a_Out, and each bad step with its
	/// line number (it is skipped). Stops at the end of the steps, after a_MaxFrames frames in all or on
	/// Application.Quit. Returns the frames it ran, or -1 when a_Steps is null or holds no step.
	/// </summary>
	public static int Run(TextReader a_Steps, TextWriter a_Out, int a_MaxFrames)
	{
		int l_Ran = 0;
		int l_Line = 0;
		bool l_Any = false;
		string l_Text;
		while (a_Steps != null && l_Ran < a_MaxFrames && !EngineHost.IsQuitRequested && (l_Text = a_Steps.ReadLine()) != null)
		{
			l_Line++;
			l_Text = l_Text.Trim();
			if (l_Text.Length == 0 || l_Text[0] == '#')
			{
				continue;
			}
			l_Any = true;
			string[] l_Words = l_Text.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string l_Rest = l_Words.Length > 1 ? l_Words[1].Trim() : "";
			string l_Error = null;
			int l_Frames = 0;
			KeyCode l_Pressed = KeyCode.None;
			switch (l_Words[0])
			{
				case "frames":
					l_Error = int.TryParse(l_Rest, out l_Frames) && l_Frames >= 0 ? null : "a frame count";
					break;
				case "press":
				case "hold":
				case "release":
					if (Enum.TryParse(l_Rest, out KeyCode l_Key) && Enum.IsDefined(l_Key) && !char.IsDigit(l_Rest[0]))
					{
						InputDevice.SetKey(l_Key, l_Words[0] != "release");
						l_Pressed = l_Words[0] == "press" ? l_Key : KeyCode.None;
						l_Frames = l_Words[0] == "press" ? 1 : 0;
					}
					else
					{
						l_Error = "a KeyCode name";
					}
					break;
				case "axis":
					int l_Space = l_Rest.LastIndexOf(' ');
					if (l_Space > 0 && float.TryParse(l_Rest.Substring(l_Space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float l_Value))
					{
						InputDevice.SetAxis(l_Rest.Substring(0, l_Space).Trim(), l_Value);
					}
					else
					{
						l_Error = "an axis name and a value";
					}
					break;
				case "mouse":
					string[] l_Xy = l_Rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (l_Xy.Length == 2 && float.TryParse(l_Xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float l_X) && float.TryParse(l_Xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float l_Y))
					{
						InputDevice.SetMousePosition(new Vector3(l_X, l_Y, 0f));
					}
					else
					{
						l_Error = "a mouse position X Y";
					}
					break;
				case "pads":
					InputDevice.SetJoystickNames(l_Rest.Length == 0 ? new string[0] : Array.ConvertAll(l_Rest.Split(','), a_Name => a_Name.Trim()));
					break;
				case "type":
					InputDevice.Type(l_Rest);
					l_Frames = 1;
					break;
				case "click":
					GameObject l_Object = GameObject.Find(l_Rest);
					if (l_Object != null)
					{
						UICamera.Notify(l_Object, "OnPress", true);
						UICamera.Notify(l_Object, "OnPress", false);
						UICamera.Notify(l_Object, "OnClick", null);
						l_Frames = 1;
					}
					else
					{
						l_Error = "the name of an active object";
					}
					break;
				default:
					l_Error = "a step (frames, press, hold, release, axis, mouse, pads, type, click)";
					break;
			}
			if (l_Error != null)
			{
				a_Out.WriteLine("Line " + l_Line + ": bad step [" + l_Text + "], expected " + l_Error + "; skipped.");
				continue;
			}
			a_Out.WriteLine("Frame " + Time.frameCount + ": " + l_Text);
			for (int i = 0; i < l_Frames && l_Ran < a_MaxFrames && !EngineHost.IsQuitRequested; i++)
			{
				RunFrame();
				l_Ran++;
			}
			if (l_Pressed != KeyCode.None)
			{
				InputDevice.SetKey(l_Pressed, false);
				if (l_Ran < a_MaxFrames && !EngineHost.IsQuitRequested)
				{
					RunFrame();
					l_Ran++;
				}
			}
		}
		return l_Any ? l_Ran : -1;
	}
}
