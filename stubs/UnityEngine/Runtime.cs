// Stand-in for Unity's runtime services: Time, Application, Screen, Input, Debug, PlayerPrefs, Resources, SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)Engine.FTime;
		public static float unscaledTime => (float)Engine.FTime;
		/// <summary>
		/// All three clocks read the same stepped engine time, so realtimeSinceStartup does not
		/// move within a frame here, unlike Unity, where it follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.FTime;
		public static float deltaTime => Engine.FrameTime;
		/// <summary>
		/// Gives the frame's step, whereas Unity's fixedDeltaTime is its own physics step setting,
		/// independent of frame time.
		/// </summary>
		public static float fixedDeltaTime => Engine.FrameTime;
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public enum KeyCode { Escape = 27 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string dataPath => Folder("Data");
		public static string persistentDataPath => Folder("Persistent");
		public static string temporaryCachePath => Folder("Cache");
		public static string streamingAssetsPath => Folder("Data/StreamingAssets");

		static string Folder(string sub)
		{
			string p = Path.Combine(Engine.FDataRoot, sub);
			Directory.CreateDirectory(p);
			return p;
		}

		/// <summary>
		/// Only logs the URL; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Engine.Log?.Invoke("OpenURL " + url);
		public static void Quit() => Engine.QuitRequested = true;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed portrait size in this stub; Unity reports the actual display or window size.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.FKeysDown.Contains(key);
		// No command presses the mouse.
		public static bool GetMouseButtonDown(int button) => false;
		public static Vector3 mousePosition => Vector3.zero;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log?.Invoke(message?.ToString() ?? "Null");
		public static void LogError(object message) => Engine.Log?.Invoke(message?.ToString() ?? "Null");
	}

	// Kept in persistentDataPath/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line each; written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> FData;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		internal static void Load()
		{
			FData = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") FData[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else FData[key] = v;
			}
		}

		static Dictionary<string, object> Data { get { if (FData == null) Load(); return FData; } }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Data)
			{
				string type = kv.Value is int ? "i" : "s";
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value) { Data[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset)) return LoadText(path) as T;
			// Sprite, Texture2D and AudioClip loads give a new placeholder named after the path
			// for any path, where Unity returns null when no such asset exists.
			if (typeof(T) == typeof(Sprite)) return Sprite.Placeholder(path) as T;
			if (typeof(T) == typeof(Texture2D)) return new Texture2D(2, 2) { name = path } as T;
			if (typeof(T) == typeof(AudioClip)) return new AudioClip { name = path } as T;
			if (!Engine.FPrefabs.TryGetValue(path, out var go)) return null;
			if (typeof(T) == typeof(GameObject)) return go as T;
			return go.GetComponent<T>();
		}

		// Resources/<path>.<any extension> beside the program; names match case-insensitively as in Unity.
		static TextAsset LoadText(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			var parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			if (!Directory.Exists(dir) || parts.Length == 0) return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
					&& string.Equals(Path.GetFileNameWithoutExtension(f), parts[^1], StringComparison.OrdinalIgnoreCase));
			if (file == null) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public GameObject[] GetRootGameObjects() => Engine.SceneRoots().ToArray();
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
		public static Scene GetActiveScene() => new Scene();
	}
}
