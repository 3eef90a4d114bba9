// Stand-in for Unity's static services: Time, Input (set by the host), Application, Screen,
// SystemInfo, PlayerPrefs (kept in a file under persistentDataPath), Debug, GUI (answered by the
// host), the inspector attributes and the engine's enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time; } }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Keys and touches as the host sets them; a press counts as down for the next frame only.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> sPress = new HashSet<KeyCode>(), sRelease = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }

		/// <summary>Host: a key goes down at the next frame and up at the one after.</summary>
		public static void Press(KeyCode k) { sPress.Add(k); sRelease.Add(k); }
		public static void Hold(KeyCode k) { sPress.Add(k); }
		public static void Release(KeyCode k) { sRelease.Add(k); }

		public static bool GetKey(KeyCode k) { return sHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return sDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return sUp.Contains(k); }
		public static bool anyKeyDown { get { return sDown.Count > 0; } }
		/// <summary>
		/// Mouse buttons always read false in this stub and the host has no way to press one,
		/// whereas Unity reports the real button state.
		/// </summary>
		public static bool GetMouseButton(int b) { return false; }
		public static bool GetMouseButtonDown(int b) { return false; }
		public static bool GetMouseButtonUp(int b) { return false; }

		internal static void BeginFrame()
		{
			foreach (KeyCode k in sPress.Where(k => !sHeld.Contains(k)).ToList()) { sHeld.Add(k); sDown.Add(k); }
			sPress.Clear();
		}
		internal static void EndFrame()
		{
			sDown.Clear();
			sUp.Clear();
			foreach (KeyCode k in sRelease.Where(k => sHeld.Contains(k)).ToList()) { sHeld.Remove(k); sUp.Add(k); sRelease.Remove(k); }
		}
		internal static void Reset() { sHeld.Clear(); sDown.Clear(); sUp.Clear(); sPress.Clear(); sRelease.Clear(); touches = new Touch[0]; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, French, Portuguese, Spanish, Catalan, Italian, Chinese, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
		public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static int loadedLevel { get; internal set; }
		/// <summary>The URLs OpenURL was asked to open, and whether Quit was asked: the host reports them.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested;
		/// <summary>
		/// This only records and logs the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		/// <summary>
		/// This only sets QuitRequested and logs, so nothing here stops the program, where a Unity
		/// player quits.
		/// </summary>
		public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is the same fixed value on every run in this stub, whereas Unity returns an
		/// identifier of the device it runs on.
		/// </summary>
		public static string deviceUniqueIdentifier = "0123456789abcdef";
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> sValues;
		static string sPath;
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (sValues == null || sPath != path)
				{
					sPath = path;
					sValues = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
				}
				return sValues;
			}
		}
		/// <summary>
		/// Every set writes the whole file at once, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
		}
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key, int d = 0) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : d; }
		public static float GetFloat(string key, float d = 0f) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : d; }
		public static string GetString(string key, string d = "") { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : d; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Every message, in order; the host prints them as they come.</summary>
		public static event Action<LogType, string> Logged;
		static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			if (Logged != null) { Logged(type, text); } else { Console.Error.WriteLine(type + ": " + text); }
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
	}

	/// <summary>Immediate-mode GUI answered by the host: it queues the text of the next text field and the label of the next button to press.</summary>
	public static class GUI
	{
		static readonly Queue<string> sTexts = new Queue<string>();
		static readonly Queue<string> sPresses = new Queue<string>();
		public static void TypeText(string text) { sTexts.Enqueue(text); }
		public static void Press(string label) { sPresses.Enqueue(label); }

		/// <summary>
		/// The rect is ignored. This is true only when the label matches the front of the press
		/// queue, and a non-matching label leaves the queue unchanged; Unity returns true when the
		/// user clicks the button.
		/// </summary>
		public static bool Button(Rect r, string label)
		{
			if (sPresses.Count > 0 && sPresses.Peek() == label) { sPresses.Dequeue(); return true; }
			return false;
		}
		/// <summary>
		/// The rect is ignored. Each call takes the next queued text if there is one and otherwise
		/// returns text unchanged, whereas Unity returns what the user typed.
		/// </summary>
		public static string TextField(Rect r, string text)
		{
			return sTexts.Count > 0 ? sTexts.Dequeue() : text;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// Unity also has a constructor taking three types, which this stub lacks, so m_Type2 is
		/// never set.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304, RightShift = 303, Menu = 319, Mouse0 = 323
	}
}
