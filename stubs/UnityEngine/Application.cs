// Stand-in for the Unity engine: Application, and the enums of languages and keys.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// The language of the device; the host sets it to try the translations.
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool isPlaying = true;
		public static int targetFrameRate = -1;

		/// Every URL the game asked to open, in order; nothing is opened.
		public static readonly List<string> openedUrls = new List<string>();

		/// Scene loading belongs to the host's loop, which sets these.
		public static Action<string> LoadLevelHook;
		public static Func<string, AsyncOperation> LoadLevelAsyncHook;

		static string dataPath;

		/// Where saves go; by default a folder under the system's temporary folder. The folder
		/// is made when first asked for.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistentData");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void LoadLevel(string name) => LoadLevelHook?.Invoke(name);
		public static AsyncOperation LoadLevelAsync(string levelName) => LoadLevelAsyncHook?.Invoke(levelName);
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	/// Unity's key codes: letters are their lower-case character codes.
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}
}
