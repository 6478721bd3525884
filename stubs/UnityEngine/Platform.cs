// A plain stand-in of Unity (headless): Debug, Application, Screen, SystemInfo, PlayerPrefs (a JSON file in the data
// folder that Engine.Start names), Input (reflects Engine.Click), and other platform settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			var w = Engine.Log;
			// With no Engine.Log writer set, messages are dropped, and every overload ignores its
			// context object.
			if (w == null) return;
			w.WriteLine(kind == null ? Convert.ToString(message) : kind + ": " + message);
			w.Flush();
		}
		public static void Log(object message) { Write(null, message); }
		public static void Log(object message, Object context) { Write(null, message); }
		public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		static string s_dataFolder;

		internal static void SetDataFolder(string folder)
		{
			if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "mu-engine-" + Environment.ProcessId);
			s_dataFolder = Path.GetFullPath(folder);
			Directory.CreateDirectory(s_dataFolder);
			Directory.CreateDirectory(persistentDataPath);
			Directory.CreateDirectory(temporaryCachePath);
			PlayerPrefs.Load();
		}
		internal static string dataFolder
		{
			get { if (s_dataFolder == null) SetDataFolder(null); return s_dataFolder; }
		}

		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// A fixed value, where Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// The game's build version (its assembly's version).
		public static string version
		{
			get
			{
				var a = Engine.GameAssembly;
				if (a == null) return "1.0";
				var info = a.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
				if (info != null) return info.InformationalVersion.Split('+')[0];
				var v = a.GetName().Version;
				return v.Major + "." + v.Minor + "." + v.Build;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return Path.Combine(dataFolder, "persistent"); } }
		public static string temporaryCachePath { get { return Path.Combine(dataFolder, "cache"); } }
		/// Prints the URL (no browser here).
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
		/// <summary>
		/// Only sets a flag; Unity's Quit shuts the player down.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// A landscape phone screen of 1334x750.
	public static class Screen
	{
		public static int width { get; internal set; } = 1334;
		public static int height { get; internal set; } = 750;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}


	public static class SystemInfo
	{
		/// A stable id, kept in the data folder.
		public static string deviceUniqueIdentifier
		{
			get
			{
				var path = Path.Combine(Application.dataFolder, "device-id");
				if (File.Exists(path)) return File.ReadAllText(path).Trim();
				var id = Guid.NewGuid().ToString("N");
				File.WriteAllText(path, id);
				return id;
			}
		}
		/// <summary>
		/// A fixed name, where Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "MU headless player"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	/// Key/value settings in <data folder>/PlayerPrefs.json, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_values = new Dictionary<string, JsonElement>();
		static string FilePath { get { return Path.Combine(Application.dataFolder, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			s_values = new Dictionary<string, JsonElement>();
			if (!File.Exists(FilePath)) return;
			using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
				foreach (var p in doc.RootElement.EnumerateObject()) s_values[p.Name] = p.Value.Clone();
		}
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values, new JsonSerializerOptions { WriteIndented = true }));
		}
		static void Set(string key, object value)
		{
			s_values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}
		/// <summary>
		/// Each setter writes the whole file at once, where Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return s_values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			JsonElement e;
			return s_values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return s_values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (s_values.Remove(key)) Save(); }
		public static void DeleteAll() { s_values.Clear(); Save(); }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// The pointer as Engine.Click leaves it: button down in the frame after the click, up in the frame after that.
	public static class Input
	{
		internal static Vector3 s_mousePosition;
		internal static int s_downFrame = -1, s_upFrame = -1;
		internal static bool s_pendingClick;

		internal static void Reset() { s_mousePosition = Vector3.zero; s_downFrame = s_upFrame = -1; s_pendingClick = false; }
		internal static void BeginFrame()
		{
			if (s_pendingClick)
			{
				s_pendingClick = false;
				s_downFrame = Time.frameCount;
				s_upFrame = Time.frameCount + 1;
			}
		}

		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == s_downFrame; }
		public static bool GetMouseButton(int button) { return button == 0 && Time.frameCount == s_downFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_upFrame; }
		public static bool anyKeyDown { get { return GetMouseButtonDown(0); } }
		/// <summary>
		/// Only Mouse0, set by a click, ever reads as down; every keyboard key stays up.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButtonDown(0); }
		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButton(0); }
		public static int touchCount { get { return GetMouseButton(0) || GetMouseButtonUp(0) ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			return new Touch { fingerId = 0, position = s_mousePosition, phase = GetMouseButtonUp(0) ? TouchPhase.Ended : TouchPhase.Began };
		}
	}

	public static class QualitySettings
	{
		public static int pixelLightCount { get; set; } = 4;
	}

	public static class ColorUtility
	{
		/// "#RGB", "#RRGGBB", "#RRGGBBAA" or a colour name.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0, 0, 0, 1);
			if (string.IsNullOrEmpty(htmlString)) return false;
			var s = htmlString.Trim();
			if (!s.StartsWith("#"))
			{
				// Unity also accepts other names, such as cyan and magenta, which give false here.
				switch (s.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "green": color = Color.green; return true;
					case "blue": color = Color.blue; return true;
					case "white": color = Color.white; return true;
					case "black": color = Color.black; return true;
					case "yellow": color = Color.yellow; return true;
					case "gray": case "grey": color = Color.gray; return true;
					case "clear": color = Color.clear; return true;
				}
				return false;
			}
			s = s.Substring(1);
			if (s.Length == 3 || s.Length == 4)
			{
				var e = "";
				foreach (var ch in s) e += new string(ch, 2);
				s = e;
			}
			if (s.Length != 6 && s.Length != 8) return false;
			uint v;
			if (!uint.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out v)) return false;
			if (s.Length == 6) v = (v << 8) | 0xff;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
	}

	public static partial class Engine
	{
		internal static Assembly GameAssembly { get { return s_assemblies.Length > 0 ? s_assemblies[0] : null; } }
		/// Set when the game calls Application.Quit.
		public static bool QuitRequested;
	}
}
