// Stand-in for the Unity engine's time, input, screen, application, prefs, resources and log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1, fixedDeltaTime = 0.02f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	public enum KeyCode
	{
		None, Escape, Return, Space, UpArrow, DownArrow, LeftArrow, RightArrow, PageUp, PageDown,
		S, Menu, KeypadPlus,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3,
		JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	// Fed from outside (the host or a test): one touch, key presses, the accelerometer, the pads
	// present and their axes. Positions are in pixels from the bottom left, as on a device.
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static Touch? touch;
		public static Vector3 acceleration = new Vector3(0, -1, 0);
		public static string[] joysticks = new string[0];
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
		public static Touch GetTouch(int i) { return touch.Value; }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static string[] GetJoystickNames() { return joysticks; }
		public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0; }

		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			Vector2 last = touch.HasValue ? touch.Value.position : position;
			touch = new Touch { position = position, deltaPosition = position - last, phase = phase };
		}
		public static void PressKey(KeyCode k) { down.Add(k); }

		internal static void EndFrame()
		{
			down.Clear();
			if (touch.HasValue)
			{
				Touch t = touch.Value;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touch = null;
				else touch = new Touch { position = t.position, phase = TouchPhase.Stationary };
			}
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720, sleepTimeout;
	}

	public static class Application
	{
		// Stand-in: builds a level's objects; the game's own scene code is set here at start.
		public static Action<string> SceneBuilder;
		public static string loadedLevelName = "";
		public static bool quitRequested;
		static string pending;

		// Completes at the end of the frame, as in the engine.
		public static void LoadLevel(string level) { pending = level; }

		public static void LoadNow(string level)
		{
			pending = null;
			Frames.Clear();
			loadedLevelName = level;
			SceneBuilder(level);
		}

		internal static void LoadPending() { if (pending != null) LoadNow(pending); }

		public static void Quit() { quitRequested = true; Console.WriteLine("Application.Quit"); }
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
	}

	// Keeps its keys in a plain file, one "type key value" a line, so a save survives a restart.
	public static class PlayerPrefs
	{
		public static string FilePath = "prefs.txt";
		static Dictionary<string, string> keys;
		static string loadedFrom;

		static Dictionary<string, string> Keys
		{
			get
			{
				if (keys != null && loadedFrom == FilePath) return keys;
				keys = new Dictionary<string, string>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) keys[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return keys;
			}
		}

		public static bool HasKey(string k) { return Keys.ContainsKey(k); }
		public static void SetString(string k, string v) { Keys[k] = v; }
		public static string GetString(string k, string def = "") { return Keys.TryGetValue(k, out string v) ? v : def; }
		public static void SetInt(string k, int v) { SetString(k, v.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		/// <summary>
		/// A stored value that is not a number makes Parse throw here, where Unity returns the
		/// default for a key not saved as an int.
		/// </summary>
		public static int GetInt(string k, int def = 0) { return HasKey(k) ? int.Parse(Keys[k], System.Globalization.CultureInfo.InvariantCulture) : def; }
		public static void SetFloat(string k, float v) { SetString(k, v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static float GetFloat(string k, float def = 0) { return HasKey(k) ? float.Parse(Keys[k], System.Globalization.CultureInfo.InvariantCulture) : def; }
		public static void DeleteAll() { Keys.Clear(); Save(); }

		/// <summary>
		/// The file is written only here and in DeleteAll; Unity also saves on quit, which this
		/// stub does not.
		/// </summary>
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Keys) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Text assets are the files under the game's Resources folder, copied beside the program.
	public static class Resources
	{
		/// <summary>
		/// Only files with a .txt name are found, each as a TextAsset, unlike Unity, which loads
		/// every asset type; a missing file gives null.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild;
		public static void Log(object o) { Console.WriteLine("log: " + o); }
	}

	public static class Handheld
	{
		/// <summary>
		/// This does nothing here, unlike Unity, which vibrates the device.
		/// </summary>
		public static void Vibrate() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
