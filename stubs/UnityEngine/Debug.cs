// Stand-in for the Unity engine: Debug, writing the log to the console; the Draw calls draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// Set by the host or tests to keep the console quiet.
		public static bool quiet;

		static void write(string kind, object message)
		{
			if (quiet) return;
			Console.Out.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) => write("", message);
		public static void LogWarning(object message) => write("Warning: ", message);
		public static void LogError(object message) => write("Error: ", message);

		/// Pauses the editor in Unity; here there is no editor to pause, so it is only logged.
		public static void Break() => write("", "Debug.Break");

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
