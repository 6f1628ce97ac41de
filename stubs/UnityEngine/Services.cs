// Part of the stand-in for the Unity engine API that the game's scripts call (not the engine itself):
// time, input events, screen, application, log and PlayerPrefs, kept by the frame loop in Engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = seconds * timeScale;
			time += deltaTime;
			// Advances only by the seconds passed to Advance, unlike Unity, where it follows the
			// real clock.
			realtimeSinceStartup += seconds;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		Repaint = 7
	}

	public class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>
		/// Always 0 in this stub, unlike Unity, where it counts the touches currently on the
		/// screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }

		/// <summary>
		/// The fullscreen argument is ignored here, while Unity applies it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		internal static string s_Level = "";

		public static string loadedLevelName { get { return s_Level; } }
		/// <summary>
		/// Fixed at true and false in this stub, whereas Unity's values depend on where the game
		/// runs.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		/// <summary>
		/// Always NotReachable here, unlike Unity, which reports the device's network state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		// Set by Quit; the host decides when the program ends.
		public static bool quitRequested { get; private set; }

		public static void LoadLevel(string name) { Engine.s_PendingLevel = name; }
		/// <summary>
		/// Only logs the URL, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
	}

	public static class Debug
	{
		// Everything logged since the last Engine.Reset, for the host to read.
		public static readonly List<string> Logged = new List<string>();
		public static bool echo = true;

		static void Write(string kind, object message)
		{
			string line = kind + Convert.ToString(message, CultureInfo.InvariantCulture);
			Logged.Add(line);
			if (echo) Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Kept in memory; Save() writes them to a file that the first use after a start reads back.
	public static class PlayerPrefs
	{
		public static string filePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> s_Values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(filePath))
					foreach (string line in File.ReadAllLines(filePath))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						if (f[1] == "i") s_Values[f[0]] = int.Parse(f[2], CultureInfo.InvariantCulture);
						else s_Values[f[0]] = float.Parse(f[2], CultureInfo.InvariantCulture);
					}
				return s_Values;
			}
		}

		internal static void Unload() { s_Values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values)
				lines.Add(kv.Key + "\t" + (kv.Value is int ? "i" : "f") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			File.WriteAllLines(filePath, lines);
		}
	}
}
