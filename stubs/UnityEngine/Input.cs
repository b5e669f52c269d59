// Stand-in for Unity's engine API: Input, whose state the host and tests set between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// Held buttons, keys and mouse buttons ("mouse 0"), and the ones pressed or let go since the last frame.
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<string> joysticks = new List<string>();

		// Pixels from the bottom-left of the 1280x720 screen.
		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = "";

		public static void SetButton(string name, bool isHeld)
		{
			if (isHeld ? held.Add(name) : held.Remove(name))
				(isHeld ? down : up).Add(name);
		}

		public static void SetMouseButton(int button, bool isHeld) => SetButton("mouse " + button, isHeld);
		public static void PressKey(string key) => down.Add(key);
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void AddJoystick(string name) => joysticks.Add(name);

		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => down.Contains(name);
		public static bool GetButtonUp(string name) => up.Contains(name);
		public static bool GetMouseButton(int button) => held.Contains("mouse " + button);
		public static bool GetMouseButtonDown(int button) => down.Contains("mouse " + button);
		public static bool GetKeyDown(string key) => down.Contains(key);
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
		public static string[] GetJoystickNames() => joysticks.ToArray();

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			inputString = "";
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			axes.Clear();
			joysticks.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
