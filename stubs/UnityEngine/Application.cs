// Stand-in for Unity's Application, Screen, RuntimePlatform, SystemLanguage, PlayerPrefs, Resources and Debug
// (headless engine stand-in): the host sets the platform facts; levels and quitting go
// through Engine; page and browser calls are printed; prefs live in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, Polish = 29 }

	public static class Screen {
		/// <summary>
		/// Unity's Screen reports the real window size; here it is 1024 by 768 until the host calls
		/// SetSize, which Unity's Screen does not have.
		/// </summary>
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static void SetSize(int w, int h) { width = w; height = h; }
	}

	public static class Application {
		public static string dataPath { get; set; }
		public static string persistentDataPath { get; set; }
		public static bool isEditor { get; set; }
		public static bool isWebPlayer { get; set; }
		public static string absoluteURL { get; set; }
		public static RuntimePlatform platform { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		static bool quitCancelled;
		static readonly List<string> shots = new List<string>();

		static Application() { Reset(); }

		internal static void Reset() {
			string b = AppContext.BaseDirectory.TrimEnd('/', '\\');
			dataPath = b + "/Data";
			persistentDataPath = b + "/PersistentData";
			isEditor = isWebPlayer = false;
			absoluteURL = "";
			platform = RuntimePlatform.OSXPlayer;
			systemLanguage = SystemLanguage.English;
			Screen.SetSize(1024, 768);
			PlayerPrefs.prefs = null;
			RenderTexture.active = null;
			shots.Clear();
		}

		public static int loadedLevel => Engine.loadedLevel;
		public static bool isLoadingLevel => Engine.isLoadingLevel;
		public static void LoadLevel(int index) => Engine.LoadLevel(index);
		public static bool CanStreamedLevelBeLoaded(int levelIndex) => Engine.HasLevel(levelIndex);
		public static float GetStreamProgressForLevel(int levelIndex) => Engine.HasLevel(levelIndex) ? 1f : 0f;

		// As in Unity, quitting is ignored in the editor and the web player.
		public static void Quit() {
			if (isEditor || isWebPlayer) return;
			quitCancelled = false;
			Engine.SendToAll("OnApplicationQuit", null);
			if (quitCancelled) return;
			if (PlayerPrefs.prefs != null) PlayerPrefs.Save();
			Engine.Running = false;
		}
		public static void CancelQuit() { quitCancelled = true; }

		public static void ExternalCall(string functionName, params object[] args) {
			var a = (args ?? new object[0]).Select(x => Convert.ToString(x, CultureInfo.InvariantCulture));
			Console.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", a) + ")");
		}
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void CaptureScreenshot(string filename) { shots.Add(Path.GetFullPath(filename)); }

		// Pending screenshots become blank PNGs of the screen's size (there is no renderer).
		internal static void EndOfFrame() {
			foreach (string path in shots) {
				var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
				tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
				try { File.WriteAllBytes(path, tex.EncodeToPNG()); }
				catch (Exception e) { Debug.LogError("CaptureScreenshot: " + e.Message); }
			}
			shots.Clear();
		}
	}

	// One "key=value" line per pref, both escaped, in persistentDataPath/PlayerPrefs.txt.
	public static class PlayerPrefs {
		internal static Dictionary<string, string> prefs;
		static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Prefs() {
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file)) {
					int i = line.IndexOf('=');
					if (i > 0) prefs[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
				}
			return prefs;
		}
		public static void SetString(string key, string value) { Prefs()[key] = value ?? ""; }
		public static string GetString(string key, string defaultValue = "") => Prefs().TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => Prefs().ContainsKey(key);
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, Prefs().Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Resources {
		// Text assets shipped in the Resources folder beside the program.
		public static Object Load(string path) {
			foreach (string ext in new[] { ".xml", ".txt" }) {
				string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				// Unity's Resources.Load finds assets of any type; here only a .xml or .txt file
				// becomes a TextAsset, and any other path gives null.
				if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public static class Debug {
		static string Str(object m) => m == null ? "Null" : m.ToString();
		public static void Log(object message) { Console.WriteLine(Str(message)); }
		/// <summary>
		/// Unity records this as an error in its log; here it is printed to the console exactly
		/// like Log, with nothing to mark it as an error.
		/// </summary>
		public static void LogError(object message) { Console.WriteLine(Str(message)); }
	}
}
