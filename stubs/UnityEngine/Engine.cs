// Stand-in for the engine's player loop, driven by the host: scenes built by registered builders,
// frames with the lifecycle calls, physics steps, messages by name and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A load destroys every root object here, while Unity spares objects marked with
	/// DontDestroyOnLoad.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<MonoBehaviour> building;
		static string pendingLevel;
		static bool inFrame;
		static double physicsTime;

		internal static int frameCount;
		/// <summary>Called after each physics step, for the host's own physics events.</summary>
		public static event Action PhysicsStep;
		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		public static void Register(string scene, Action builder) { scenes[scene] = builder; }

		/// <summary>Unloads everything and puts time, input and the application back as at launch.</summary>
		public static void Reset()
		{
			Clear();
			Time.timeScale = 1;
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
			Input.touches = new Touch[0];
			Input.keysDown.Clear();
			Input.acceleration = Vector3.zero;
			Input.deviceOrientation = DeviceOrientation.Unknown;
			AudioListener.volume = 1;
			Application.hasQuit = false;
			iPhoneSettings.screenOrientation = iPhoneScreenOrientation.Unknown;
			physicsTime = 0;
		}

		internal static void LoadLevel(string scene)
		{
			if (inFrame) pendingLevel = scene;
			else Load(scene);
		}

		static void Load(string scene)
		{
			Action builder;
			if (!scenes.TryGetValue(scene, out builder))
			{
				Debug.LogError("Level '" + scene + "' is not in the build");
				return;
			}
			Clear();
			Application.loadedLevelName = scene;
			Time.timeSinceLevelLoad = 0;
			building = new List<MonoBehaviour>();
			try { builder(); }
			finally
			{
				List<MonoBehaviour> created = building;
				building = null;
				created.ForEach(Wake);
			}
		}

		static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
				if (ReferenceEquals(go.transform.parent, null)) Destroy(go);
			routines.Clear();
			pendingLevel = null;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.awoken || !mb.gameObject.active) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
		}

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (ReferenceEquals(mb, null)) return;
			behaviours.Add(mb);
			if (building != null) building.Add(mb);
			else Wake(mb);
		}

		internal static void Activated(GameObject go, bool on)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (on && !mb.awoken) Wake(mb);
				else if (mb.awoken && mb.enabled) Call(mb, on ? "OnEnable" : "OnDisable");
				if (!on) StopCoroutines(mb, null);
			}
		}

		internal static void Enabled(Behaviour b, bool on)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (!ReferenceEquals(mb, null) && mb.awoken && mb.gameObject.active) Call(mb, on ? "OnEnable" : "OnDisable");
		}

		internal static void Destroy(Object o)
		{
			GameObject go = o as GameObject;
			if (!ReferenceEquals(go, null))
			{
				foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
				go.transform.parent = null;
				foreach (Component c in go.components.ToArray()) Destroy(c);
				objects.Remove(go);
				go.destroyed = true;
				return;
			}
			Component comp = (Component)o;
			MonoBehaviour mb = comp as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				if (mb.awoken && mb.enabled && mb.gameObject.active) Call(mb, "OnDisable");
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, null);
				behaviours.Remove(mb);
			}
			comp.gameObject.components.Remove(comp);
			comp.destroyed = true;
		}

		/// <summary>One frame of dt real seconds.</summary>
		public static void Frame(float dt)
		{
			inFrame = true;
			frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.realtimeSinceStartup += dt;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (MonoBehaviour mb in Running(false))
			{
				if (mb.started || !IsLive(mb, false)) continue;
				mb.started = true;
				IEnumerator routine = Call(mb, "Start") as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, null);
			}
			// Physics steps are fixed at 0.02 s, which is Unity's default. Unlike Unity, there is
			// no Time.fixedDeltaTime through which a game could change the step.
			for (physicsTime += Time.deltaTime; physicsTime >= 0.02; physicsTime -= 0.02)
			{
				Each("FixedUpdate");
				DriveJoints();
				if (PhysicsStep != null) PhysicsStep();
			}
			Each("Update");
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && c.Ready()) c.Step();
			routines.RemoveAll(c => c.done);
			Each("LateUpdate");
			Input.keysDown.Clear();
			inFrame = false;
			if (pendingLevel != null) Load(pendingLevel);
		}

		static bool IsLive(MonoBehaviour mb, bool mustHaveStarted)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.active && (mb.started || !mustHaveStarted);
		}

		static MonoBehaviour[] Running(bool mustHaveStarted)
		{
			return behaviours.Where(mb => IsLive(mb, mustHaveStarted)).ToArray();
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour mb in Running(true))
				if (IsLive(mb, true)) Call(mb, method);
		}

		/// <summary>The one physics rule kept: a velocity drive sets its body's spin, capped by the body's max.</summary>
		static void DriveJoints()
		{
			foreach (GameObject go in objects)
				foreach (ConfigurableJoint j in go.components.OfType<ConfigurableJoint>())
				{
					Rigidbody rb = go.rigidbody;
					if (go.active && rb && j.angularXDrive.mode == JointDriveMode.Velocity)
						rb.angularVelocity = Vector3.ClampMagnitude(j.targetAngularVelocity, rb.maxAngularVelocity);
				}
		}

		internal static IEnumerable<GameObject> Below(GameObject go)
		{
			if (!go.active) return Enumerable.Empty<GameObject>();
			return new[] { go }.Concat(go.transform.children.SelectMany(t => Below(t.gameObject)));
		}

		static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal static object Call(MonoBehaviour mb, string name, object value = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 1 && value == null && p[0].ParameterType.IsValueType) value = Activator.CreateInstance(p[0].ParameterType);
			try { return m.Invoke(mb, p.Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static void Deliver(IEnumerable<GameObject> targets, string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets.ToList())
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
					if (!mb.destroyed && Method(mb.GetType(), method) != null)
					{
						received = true;
						Call(mb, method, value);
					}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine(owner, routine, name);
			routines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in routines)
				if (c.owner == owner && (name == null || c.name == name)) c.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string name;
		internal bool done;
		readonly IEnumerator routine;
		object waitingFor;
		int frame;
		float until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			this.owner = owner;
			this.routine = routine;
			this.name = name;
		}

		internal bool Ready()
		{
			if (waitingFor is WaitForSeconds) return Time.time >= until;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
			// A download ends here within one check, because Finish waits on the fetch and so
			// blocks the frame. Unity's WWW instead keeps the coroutine waiting over later frames
			// until the download is done.
			if (waitingFor is WWW) return ((WWW)waitingFor).Finish();
			return Engine.frameCount > frame;
		}

		internal void Step()
		{
			try
			{
				if (routine.MoveNext())
				{
					waitingFor = routine.Current;
					frame = Engine.frameCount;
					if (waitingFor is WaitForSeconds) until = Time.time + ((WaitForSeconds)waitingFor).seconds;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			done = true;
		}
	}
}
