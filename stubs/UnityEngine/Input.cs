// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Ended
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// What the host set for the current frame (Engine.KeyDown, TypeText, SetMouse, SetTouches); cleared after it
	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static string typed = "";
		internal static Vector3 mouse;
		internal static bool mouseDown;
		internal static bool mouseUp;
		internal static Touch[] touchList = new Touch[0];

		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode> {
			{ "space", KeyCode.Space }, { "backspace", KeyCode.Backspace }
		};

		// A Unity key string ("space", "backspace") or a KeyCode name ("UpArrow"); None if neither
		internal static KeyCode Parse(string name)
		{
			KeyCode key;
			if (names.TryGetValue(name, out key)) {
				return key;
			}
			return Enum.TryParse(name, false, out key) ? key : KeyCode.None;
		}

		internal static void Clear()
		{
			keys.Clear();
			typed = "";
			mouseDown = false;
			mouseUp = false;
			touchList = new Touch[0];
		}

		public static bool GetKey(string name) { return keys.Contains(Parse(name)); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(string name) { return keys.Contains(Parse(name)); }

		public static string inputString { get { return typed; } }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
	}
}
