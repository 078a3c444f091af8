using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts runs through the example's host and reads what a player would see.</summary>
public abstract class Run
{
	/// <summary>A new run of the program on the given stored prefs (name, value pairs).</summary>
	protected static void Start(string scene, params object[] prefs)
	{
		PlayerPrefs.DeleteAll();
		for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		Restart(scene);
	}

	/// <summary>A new run of the program that keeps the stored prefs.</summary>
	protected static void Restart(string scene)
	{
		Host.Launch(scene, true);
		Host.Wait(0.05f);
	}

	protected static bool Seen(string path)
	{
		return Host.Show().Split('\n').Select(l => " " + l.Trim() + " ").Any(l => l.StartsWith(" " + path + " ") || l.Contains("/" + path + " "));
	}

	protected static void Tap(params string[] names)
	{
		foreach (string name in names) Assert.True(Host.Tap(name), name + " is not on screen");
	}

	protected static string Anim(string path) { return Get<PackedSprite>(path).shownAnimation; }
	protected static T Get<T>(string path) where T : Component { return Host.One(path).GetComponent<T>(); }
	protected static int Pref(string key) { return PlayerPrefs.GetInt(key, -1); }
	protected static string Level { get { return Application.loadedLevelName; } }
}
