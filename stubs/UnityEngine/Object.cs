// Stand-in for the engine's object model: objects that compare equal to null once destroyed,
// game objects with their components, behaviours, and transforms with parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!Alive(a) && !Alive(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object o)
		{
			// Destruction happens at once here, with OnDisable and OnDestroy sent on the spot.
			// Unity delays the destroy until after the current Update loop, so the object stays
			// usable until then.
			if (Alive(o)) Engine.Destroy(o);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.objects)
				if (go.active)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool activeSelf = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool active
		{
			get { return activeSelf; }
			set { if (value != activeSelf) { activeSelf = value; Engine.Activated(this, value); } }
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Engine.Below(this).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.Deliver(new[] { gameObject }, method, value, options);
		}

		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }

		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent) chain.Add(t.gameObject);
			Engine.Deliver(chain, method, value, options);
		}

		public void SendMessageUpwards(string method, SendMessageOptions options) { SendMessageUpwards(method, null, options); }

		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.Deliver(Engine.Below(gameObject), method, value, options);
		}

		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set { if (value != isEnabled) { isEnabled = value; Engine.Enabled(this, value); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, Engine.Call(this, methodName) as IEnumerator, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position, worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
				parentTransform = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
				// The world place stays; the local values are worked out anew under the new parent.
				localRotation = IsRoot ? worldRotation : Quaternion.Inverse(value.rotation) * worldRotation;
				localScale = IsRoot ? worldScale : Divide(worldScale, value.lossyScale);
				position = worldPosition;
			}
		}

		bool IsRoot { get { return ReferenceEquals(parentTransform, null); } }
		public Vector3 lossyScale { get { return IsRoot ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Quaternion rotation { get { return IsRoot ? localRotation : parentTransform.rotation * localRotation; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 position
		{
			get { return IsRoot ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = IsRoot ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Finds "a/b" below this transform, or "/Root/child" from the scene's roots.</summary>
		public Transform Find(string path)
		{
			IEnumerable<Transform> level = children;
			if (path.StartsWith("/"))
			{
				level = Engine.objects.Select(go => go.transform).Where(t => t.IsRoot);
				path = path.Substring(1);
			}
			Transform found = null;
			foreach (string part in path.Split('/'))
			{
				found = level.FirstOrDefault(t => t.name == part);
				if (ReferenceEquals(found, null)) return null;
				level = found.children;
			}
			return found;
		}
	}
}
