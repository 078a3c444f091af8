// Stand-in for the engine's services: time, input, screen, prefs, application, log, downloads,
// the device settings and the genuine check (always refusing here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public static class Time
	{
		/// <summary>
		/// These are plain writable fields that the engine loop and host set. In Unity, deltaTime,
		/// time, realtimeSinceStartup and timeSinceLevelLoad are read-only, and of these only
		/// timeScale can be assigned.
		/// </summary>
		public static float deltaTime, time, realtimeSinceStartup, timeSinceLevelLoad;
		public static float timeScale = 1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape, Menu }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Input as the host sets it for the coming frame.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation;
		public static bool multiTouchEnabled;
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 320 and writable here, while Unity reports the real display size through
		/// read-only properties.
		/// </summary>
		public static int width = 480, height = 320;
	}

	public static class Physics
	{
		public static int solverIterationCount = 6;
	}

	/// <summary>Kept in memory and, where the host names a file, read from it and written back on each change.</summary>
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		static string file;

		public static void UseFile(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(f => f.Length == 3))
				values[f[1]] = f[0] == "i" ? (object)int.Parse(f[2]) : f[2];
		}

		public static string Text()
		{
			return string.Concat(values.Select(p => (p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + p.Value + "\n"));
		}

		static void Changed()
		{
			if (file != null) File.WriteAllText(file, Text());
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; Changed(); }
		public static void SetString(string key, string value) { values[key] = value; Changed(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Changed(); }
		public static void DeleteAll() { values.Clear(); Changed(); }
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static bool hasQuit;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Only raises the hasQuit flag that the tests read, whereas Unity's Quit ends the
		/// application.
		/// </summary>
		public static void Quit() { hasQuit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>A download over http; text is "" when the fetch fails.</summary>
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> fetch;

		public WWW(string url)
		{
			try { fetch = client.GetStringAsync(url); }
			catch (Exception) { fetch = Task.FromResult(""); }
		}

		internal bool Finish()
		{
			try { fetch.Wait(); }
			catch (Exception) { }
			return true;
		}

		public string text { get { return Finish() && fetch.IsCompletedSuccessfully ? fetch.Result : ""; } }
	}

	public static class iPhoneUtils
	{
		public static bool isApplicationGenuineAvailable { get { return true; } }
		/// <summary>No store answers here: the check always refuses.</summary>
		public static bool isApplicationGenuine { get { return false; } }
	}

	public enum iPhoneScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class iPhoneSettings
	{
		public static iPhoneScreenOrientation screenOrientation;
	}

	public static class iPhoneKeyboard
	{
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}
}
