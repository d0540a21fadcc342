// Stand-in for the Unity engine: PlayerPrefs, Resources and TextAsset, Screen, Handheld and Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// Keys hold an int, a float or a string; a Get of another type than the one stored gives the
	/// default. Save writes them all to a file under Application.persistentDataPath, which is read
	/// back on the first use after start or after Reset.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		/// The file Save writes.
		public static string filePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		/// Forgets what is in memory; the next use reads the saved file again.
		public static void Reset() => values = null;

		public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue) => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value ?? "";

		/// One line a key: its type (i, f or s), the key and the value, tab-separated and escaped.
		public static void Save()
		{
			var text = new StringBuilder();
			foreach (var kv in prefs.OrderBy(kv => kv.Key, StringComparer.Ordinal))
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(escape(kv.Key)).Append('\t').Append(escape(value)).Append('\n');
			}
			string path = filePath, temp = path + ".tmp";
			File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
			File.Move(temp, path, true);
		}

		static Dictionary<string, object> prefs
		{
			get
			{
				if (values == null) values = load();
				return values;
			}
		}

		static Dictionary<string, object> load()
		{
			var read = new Dictionary<string, object>();
			string path = filePath;
			if (!File.Exists(path)) return read;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = unescape(parts[1]), value = unescape(parts[2]);
				switch (parts[0])
				{
					case "i": if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) read[key] = i; break;
					case "f": if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) read[key] = f; break;
					case "s": read[key] = value; break;
				}
			}
			return read;
		}

		static string escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string unescape(string s)
		{
			var text = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { text.Append(s[i]); continue; }
				char c = s[++i];
				text.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return text.ToString();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		/// The file's text, read as UTF-8 (a byte order mark is dropped).
		public string text
		{
			get
			{
				using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return reader.ReadToEnd();
			}
		}
	}

	/// Loads the game's resources from the folder "Resources" beside the running program. Text
	/// files are the only kind of resource there is.
	public static class Resources
	{
		static readonly string[] extensions = { ".txt", ".xml", ".bytes", ".po", "" };

		/// The folder searched; null means AppContext.BaseDirectory/Resources.
		public static string folder;

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string root = folder ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
			foreach (string extension in extensions)
				if (File.Exists(file + extension)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + extension));
			return null;
		}
	}

	/// The size of the screen; the host sets it.
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320f;
	}

	public static class Handheld
	{
		/// How many times the game asked the phone to vibrate.
		public static int vibrateCount;

		public static void Vibrate() => vibrateCount++;
	}

	/// Scene-view drawing of the editor; there is no editor, so nothing is drawn.
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
