// The engine's host side: starts a run, runs frames, turns the player's actions into touches, keys,
// tilt and physics events, and says what is on screen. The example and the tests both use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// A frame lasts a sixtieth of a second, so Wait(1) runs 60 frames and every finger frame
	/// advances time by this much.
	/// </summary>
	public const float FrameTime = 1f / 60;
	/// <summary>
	/// Values of every writable static field in the scripts' assembly, read once at the first
	/// Launch and written back at each Launch. A later run then starts from the launch values, not
	/// from what the previous run left behind.
	/// </summary>
	static Dictionary<FieldInfo, object> launchStatics;
	/// <summary>
	/// Wheels that have landed and not yet lifted; StayOnGround sends each of them a contact on
	/// every physics step, and each Launch empties the set.
	/// </summary>
	static readonly HashSet<GameObject> grounded = new HashSet<GameObject>();

	/// <summary>A new run of the program: the scripts' statics as at launch, prefs kept or cleared, the scene loaded.</summary>
	public static void Launch(string scene, bool keepPrefs = false)
	{
		// This setup runs once per process: scene registration, the physics-step hook and the
		// snapshot would otherwise be repeated on every Launch.
		if (launchStatics == null)
		{
			Scenes.Register();
			Engine.PhysicsStep += StayOnGround;
			launchStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(MainMenuController).Assembly.GetTypes())
			{
				// Static constructors run before the fields are read, so the snapshot holds the
				// values they set and not the type defaults.
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				// Constants and readonly fields are left out because they cannot be reassigned.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) launchStatics[f] = f.GetValue(null);
			}
		}
		// Statics are restored before the engine reset and the scene load, so scripts in the new
		// scene start from launch values.
		foreach (KeyValuePair<FieldInfo, object> p in launchStatics) p.Key.SetValue(null, p.Value);
		Engine.Reset();
		grounded.Clear();
		// Without keepPrefs the saved preferences are wiped, as on a fresh install.
		if (!keepPrefs) PlayerPrefs.DeleteAll();
		Application.LoadLevel(scene);
	}

	public static void Wait(float seconds)
	{
		// The frame count is rounded: Wait(0.05) gives 0.05 × 60 = 3 frames, Wait(0.01) gives 0.6,
		// which rounds to 1, and anything under half a frame runs none.
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
	}

	/// <summary>Every object named so, or found by a path such as "Track3/Lock" from an object so named.</summary>
	public static GameObject[] Find(string name)
	{
		// The split keeps at most two parts: "Track3/Lock" becomes "Track3" and "Lock", and any
		// further slashes stay in the second part for transform.Find. Objects lacking that child
		// are dropped, and an empty result throws ArgumentException, which Program reports.
		string[] parts = name.Split(new[] { '/' }, 2);
		GameObject[] found = Engine.Objects.Where(go => go.name == parts[0])
			.Select(go => parts.Length == 1 ? go.transform : go.transform.Find(parts[1]))
			.Where(t => t != null).Select(t => t.gameObject).ToArray();
		if (found.Length == 0) throw new ArgumentException("there is no " + name);
		return found;
	}

	public static GameObject One(string name) { return Find(name)[0]; }

	static Camera CameraOf(GameObject go)
	{
		// The first PackedSprite on the object or its children decides the camera; objects without
		// one use the main camera.
		PackedSprite ps = go.GetComponentsInChildren<PackedSprite>().FirstOrDefault();
		return ps ? ps.renderCamera : Camera.main;
	}

	/// <summary>The middle of the part of the object that is on screen, or null.</summary>
	static Vector2? Spot(GameObject go)
	{
		Camera cam = CameraOf(go);
		if (!go.active || !cam) return null;
		// An object with no collider is treated as a zero-size box at its position, so its spot is
		// that position on screen.
		Bounds b = go.collider ? go.collider.bounds : new Bounds(go.transform.position, Vector3.zero);
		Vector3 lo = cam.WorldToScreenPoint(b.min), hi = cam.WorldToScreenPoint(b.max);
		// The box is clipped to the screen, so a partly visible object gets the middle of its
		// visible part: with lo.x = -100, hi.x = 100 and a width of 480, x0 = 0, x1 = 100 and the
		// spot's x is 50.
		float x0 = Math.Max(Math.Min(lo.x, hi.x), 0), x1 = Math.Min(Math.Max(lo.x, hi.x), Screen.width);
		float y0 = Math.Max(Math.Min(lo.y, hi.y), 0), y1 = Math.Min(Math.Max(lo.y, hi.y), Screen.height);
		// A box wholly off screen leaves x0 > x1 or y0 > y1. For a perspective camera, a far
		// corner at or behind the camera's plane also gives null.
		if (x0 > x1 || y0 > y1 || (!cam.orthographic && hi.z <= 0)) return null;
		return new Vector2((x0 + x1) / 2, (y0 + y1) / 2);
	}

	/// <summary>One frame with one finger at a screen point in the given phase.</summary>
	public static void Finger(Vector2 at, TouchPhase phase)
	{
		// The touch lasts for exactly one frame and is then cleared, so frames run later by Wait
		// see no finger.
		Input.touches = new[] { new Touch { fingerId = 1, phase = phase, position = at } };
		Engine.Frame(FrameTime);
		Input.touches = new Touch[0];
	}

	/// <summary>A finger down on the object's on-screen spot, up a frame later; false when it is not on screen.</summary>
	public static bool Tap(string name)
	{
		// Among objects of the same name, the first one that is on screen is tapped.
		Vector2? spot = Find(name).Select(Spot).FirstOrDefault(s => s != null);
		if (spot == null) return false;
		Finger(spot.Value, TouchPhase.Began);
		Finger(spot.Value, TouchPhase.Ended);
		return true;
	}

	/// <summary>A finger held at x, y (fractions of the screen from the bottom left).</summary>
	public static void Hold(float x, float y, float seconds)
	{
		Vector2 at = new Vector2(x * Screen.width, y * Screen.height);
		Finger(at, TouchPhase.Began);
		// The Began and Ended frames are counted in the total. Hold(…, 0.5) is 30 frames: one
		// Began, 28 Stationary and one Ended. Under three frames only Began and Ended run, so a
		// hold always takes at least two frames.
		for (int i = (int)Math.Round(seconds / FrameTime) - 2; i > 0; i--) Finger(at, TouchPhase.Stationary);
		Finger(at, TouchPhase.Ended);
	}

	/// <summary>A finger down at x1, y1, moved in steps to x2, y2 over the seconds, and lifted there.</summary>
	public static void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		// Frames = steps + 1, so a 0.5 s drag gives 29 steps over 30 frames. Short drags are kept
		// to at least one step, which means two frames.
		int steps = Math.Max((int)Math.Round(seconds / FrameTime) - 1, 1);
		// Step i is at fraction i / steps of the way, in screen fractions scaled to pixels. The
		// first frame is Began, the last is Ended, and the rest are Moved.
		for (int i = 0; i <= steps; i++)
			Finger(new Vector2((x1 + (x2 - x1) * i / steps) * Screen.width, (y1 + (y2 - y1) * i / steps) * Screen.height),
				i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved);
	}

	/// <summary>
	/// Only the y axis of the tilt changes; x and z keep their current values.
	/// </summary>
	public static void Tilt(float y) { Input.acceleration = new Vector3(Input.acceleration.x, y, Input.acceleration.z); }
	/// <summary>
	/// The side is matched to a DeviceOrientation name ignoring case; an unknown name throws
	/// ArgumentException.
	/// </summary>
	public static void Orient(string side) { Input.deviceOrientation = (DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), side, true); }

	public static void Key(string name)
	{
		// The key is added before the frame, so scripts see it as pressed in that frame.
		Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
		Engine.Frame(FrameTime);
	}

	static GameObject Truck()
	{
		// The truck is found by layer 8, which Scenes gives it, not by name.
		GameObject truck = Engine.Objects.FirstOrDefault(go => go.layer == 8);
		if (truck == null) throw new ArgumentException("there is no truck here");
		return truck;
	}

	public static void Enter(string trigger)
	{
		// The message goes at once, outside any frame, with the truck's collider as the collider
		// that entered.
		One(trigger).transform.SendMessage("OnTriggerEnter", Truck().collider, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Builds a contact with the object named Ground, placed half a unit below the wheel's centre,
	/// with the force as the upward impact. A scene without Ground throws ArgumentException.
	/// </summary>
	static Collision Contact(GameObject wheel, float force)
	{
		return new Collision
		{
			collider = One("Ground").collider,
			impactForceSum = new Vector3(0, force, 0),
			contacts = new[] { new ContactPoint { point = wheel.transform.position - new Vector3(0, 0.5f, 0) } }
		};
	}

	static void StayOnGround()
	{
		// The set is copied before iterating, and wheels that no longer test true as objects are
		// skipped.
		foreach (GameObject wheel in grounded.ToArray())
			if (wheel) wheel.transform.SendMessage("OnCollisionStay", Contact(wheel, 0), SendMessageOptions.DontRequireReceiver);
	}

	public static void Land(string wheel, float force)
	{
		GameObject w = One(wheel);
		// The wheel joins the set before the enter message, so every later physics step sends it a
		// zero-force stay until Lift.
		grounded.Add(w);
		w.transform.SendMessage("OnCollisionEnter", Contact(w, force), SendMessageOptions.DontRequireReceiver);
	}

	public static void Lift(string wheel)
	{
		GameObject w = One(wheel);
		grounded.Remove(w);
		w.transform.SendMessage("OnCollisionExit", Contact(w, 0), SendMessageOptions.DontRequireReceiver);
	}

	public static void Snap(string wheel)
	{
		// Only a ConfigurableJoint with a finite breakForce can be snapped; the default is
		// infinite, and Scenes keeps that default on both joints it makes.
		ConfigurableJoint joint = One(wheel).GetComponents<ConfigurableJoint>().FirstOrDefault(j => !float.IsInfinity(j.breakForce));
		if (!joint) throw new ArgumentException(wheel + " has no joint that can break");
		// Scripts hear OnJointBreak with the joint's break force before the joint component is
		// destroyed.
		joint.transform.SendMessage("OnJointBreak", joint.breakForce, SendMessageOptions.DontRequireReceiver);
		UnityEngine.Object.Destroy(joint);
	}

	/// <summary>
	/// Move sets the world position, while Turn below sets the local rotation from Euler angles in
	/// degrees.
	/// </summary>
	public static void Move(string name, float x, float y, float z) { One(name).transform.position = new Vector3(x, y, z); }
	public static void Turn(string name, float x, float y, float z) { One(name).transform.localRotation = Quaternion.Euler(x, y, z); }

	/// <summary>The application is suspended, then resumed.</summary>
	public static void Pause()
	{
		// Every active object receives pause true, and then false in a second pass. The active
		// list is rebuilt for each pass, so an object deactivated while pausing gets no resume.
		foreach (bool paused in new[] { true, false })
			foreach (GameObject go in Engine.Objects.Where(go => go.active).ToArray())
				go.transform.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
	}

	static string Path(GameObject go)
	{
		Transform parent = go.transform.parent;
		// Builds a slash-separated path from the root down, in the same "parent/child" form that
		// Find accepts for one level.
		return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
	}

	static PackedSprite[] ClockDigits(GameObject go)
	{
		GameClock game = go.GetComponent<GameClock>();
		ClockDisplay menu = go.GetComponent<ClockDisplay>();
		// GameClock is preferred over ClockDisplay; objects with neither give null.
		return game ? game.ps : menu ? menu.ps : null;
	}

	/// <summary>Drawn: active, renderer on, sprite not hidden, and its sprite manager's renderer on.</summary>
	static bool Drawn(GameObject go)
	{
		PackedSprite ps = go.GetComponent<PackedSprite>();
		Renderer r = go.renderer;
		// An inactive object, a missing or disabled renderer, or a hidden sprite counts as not
		// drawn.
		if (!go.active || !r || !r.enabled || (ps && ps.IsHidden())) return false;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			if (t.GetComponent<SpriteManager>()) return t.renderer.enabled;
		return true;
	}

	/// <summary>What is on screen, the sounds playing, the level, time scale and screen orientation.</summary>
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendFormat("level {0}, time scale {1}, orientation {2}\n", Application.loadedLevelName, Time.timeScale, iPhoneSettings.screenOrientation);
		// Digits that belong to clocks are collected so they are not listed one by one; each clock
		// prints them as a single string instead.
		HashSet<GameObject> digits = new HashSet<GameObject>(Engine.Objects.Select(ClockDigits).Where(d => d != null).SelectMany(d => d).Select(d => d.gameObject));
		foreach (GameObject go in Engine.Objects)
		{
			// Objects are listed only when they are drawn, on screen and not clock digits.
			if (digits.Contains(go) || !Drawn(go) || Spot(go) == null) continue;
			PackedSprite[] clock = ClockDigits(go);
			PackedSprite ps = go.GetComponent<PackedSprite>();
			s.Append("  " + Path(go));
			// A digit with no animation prints as 0, Colon as ":", Dot as "."; any other animation
			// name is printed as it is, so digits "1", "Colon", "2", "3" read "1:23".
			if (clock != null) s.Append(" " + string.Concat(clock.Select(d => d.shownAnimation == "" ? "0" : d.shownAnimation == "Colon" ? ":" : d.shownAnimation == "Dot" ? "." : d.shownAnimation)));
			else if (ps && ps.shownAnimation != "") s.Append(" [" + ps.shownAnimation + "]");
			// Drawn has already checked that a renderer exists; the alpha is printed to two
			// decimals only when it is below 1.
			if (go.renderer.material.color.a < 1) s.Append(" alpha " + go.renderer.material.color.a.ToString("0.00"));
			s.Append("\n");
		}
		foreach (AudioSource a in Engine.Objects.Where(go => go.active).SelectMany(go => go.GetComponents<AudioSource>()))
		{
			// A source can give both lines: a playing clip, and the last one-shot it was asked to
			// play.
			if (a.isPlaying && a.clip) s.AppendFormat("  sound {0}, volume {1:0.##}, pitch {2:0.##}\n", a.clip, a.volume, a.pitch);
			if (a.lastOneShot) s.AppendFormat("  last one-shot {0}, volume {1:0.##}\n", a.lastOneShot, a.lastOneShotVolume);
		}
		// Any listener volume other than 1 is reported as muted.
		if (AudioListener.volume != 1) s.Append("  all sound muted\n");
		return s.ToString().TrimEnd();
	}

	static string Value(object v)
	{
		// Floats are printed with up to two decimals, independent of locale: 1.5f gives "1.5" and
		// 2f gives "2".
		if (v is float) return ((float)v).ToString("0.##", CultureInfo.InvariantCulture);
		// Arrays are printed element by element through this same method, so nested arrays nest
		// their brackets.
		if (v is Array) return "[" + string.Join(", ", ((Array)v).Cast<object>().Select(Value)) + "]";
		// Null and Unity objects that test false both print as "none".
		return v == null || (v is UnityEngine.Object && !(UnityEngine.Object)v) ? "none" : v.ToString();
	}

	/// <summary>One object's place and the state that the stand-ins keep for each of its components.</summary>
	public static string Look(string name)
	{
		GameObject go = One(name);
		StringBuilder s = new StringBuilder();
		s.AppendFormat("{0} at {1}, rotation {2}, layer {3}{4}\n", Path(go), go.transform.position, go.transform.rotation, go.layer, go.active ? "" : ", inactive");
		foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			s.Append("  " + c.GetType().Name);
			Type t = c.GetType();
			// Fields and properties are printed only for engine components and PackedSprite, one
			// class level at a time up to Component. Script components show only whether they are
			// disabled.
			if (t.Assembly == typeof(Camera).Assembly || c is PackedSprite)
				for (; t != typeof(Component); t = t.BaseType)
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
					// DeclaredOnly restricts each pass to its own level, so inherited members are
					// not printed twice.
					foreach (FieldInfo f in t.GetFields(flags)) s.Append(" " + f.Name + "=" + Value(f.GetValue(c)));
					foreach (PropertyInfo p in t.GetProperties(flags)) s.Append(" " + p.Name + "=" + Value(p.GetValue(c)));
				}
			else if (c is Behaviour && !((Behaviour)c).enabled) s.Append(" disabled");
			if (c is PackedSprite && ((PackedSprite)c).IsHidden()) s.Append(" hidden");
			s.Append("\n");
		}
		return s.ToString().TrimEnd();
	}

	public static string Prefs()
	{
		// Each non-empty line of the prefs text is split on tabs, and its second and third fields
		// are printed as "key = value".
		return string.Join("\n", PlayerPrefs.Text().Split('\n').Where(l => l != "").Select(l => l.Split('\t')).Select(f => f[1] + " = " + f[2]));
	}

	/// <summary>
	/// Parsing ignores the locale, so "0.5" reads the same everywhere; a malformed number throws
	/// FormatException, which Program reports.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Carries out one typed command; returns what it says, or null.</summary>
	public static string Command(string line)
	{
		// Words are separated by runs of spaces or tabs; a blank line does nothing and returns
		// null.
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return null;
		// A command given too few words throws IndexOutOfRangeException on its missing word, and
		// Program reports this as too few values.
		switch (words[0])
		{
			case "wait": Wait(Number(words[1])); break;
			// A tap prints nothing unless the object is not on screen.
			case "tap": return Tap(words[1]) ? null : words[1] + " is not on screen";
			case "hold": Hold(Number(words[1]), Number(words[2]), Number(words[3])); break;
			case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), Number(words[5])); break;
			case "tilt": Tilt(Number(words[1])); break;
			case "orient": Orient(words[1]); break;
			case "key": Key(words[1]); break;
			case "enter": Enter(words[1]); break;
			case "land": Land(words[1], Number(words[2])); break;
			case "lift": Lift(words[1]); break;
			case "snap": Snap(words[1]); break;
			case "move": Move(words[1], Number(words[2]), Number(words[3]), Number(words[4])); break;
			case "turn": Turn(words[1], Number(words[2]), Number(words[3]), Number(words[4])); break;
			case "pause": Pause(); break;
			case "show": return Show();
			case "look": return Look(words[1]);
			case "prefs": return Prefs();
			default: return "unknown command: " + words[0];
		}
		// Actions print nothing; only tap failures, show, look, prefs and unknown commands return
		// text.
		return null;
	}
}
