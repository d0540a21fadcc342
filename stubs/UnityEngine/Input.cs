// Stand-in for the Unity engine: Input, fed by the host, which holds keys down and sets the accelerometer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		/// The accelerometer, in g; the host sets it.
		public static Vector3 acceleration;

		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> current = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>();

		/// Holds a key down or lets it go; the game sees it from the next frame on.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key);
			else held.Remove(key);
		}

		/// Called by the loop at the start of each frame: takes the keys held now, so that
		/// GetKeyDown and GetKeyUp tell what changed since the frame before.
		internal static void reset()
		{
			held.Clear();
			current.Clear();
			previous.Clear();
			acceleration = Vector3.zero;
		}

		public static void NewFrame()
		{
			previous = current;
			current = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) => current.Contains(key);
		public static bool GetKeyDown(KeyCode key) => current.Contains(key) && !previous.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !current.Contains(key) && previous.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(keyNamed(name));

		/// Unity's key names: "a" to "z", "up", "down", "left", "right", "space", "escape".
		static KeyCode keyNamed(string name)
		{
			if (name != null && name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
			switch (name)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}
}
