// Stand-in for the engine's built-in components: cameras, colliders, bodies and joints as plain data,
// and drawing and sound as plain state with no device behind them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;

		/// <summary>The first active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				return Engine.objects.Where(go => go.active && go.tag == "MainCamera")
					.Select(go => go.camera).FirstOrDefault(c => c && c.enabled);
			}
		}

		public static Camera mainCamera { get { return main; } }

		float Extent(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Ray ScreenPointToRay(Vector3 p)
		{
			float x = (p.x / Screen.width * 2 - 1) * Screen.width / Screen.height, y = p.y / Screen.height * 2 - 1, e = Extent(1);
			Quaternion r = transform.rotation;
			if (orthographic) return new Ray(transform.position + r * new Vector3(x * e, y * e, 0), r * Vector3.forward);
			return new Ray(transform.position, r * new Vector3(x * e, y * e, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float e = Extent(l.z);
			return new Vector3((l.x / e * Screen.height / Screen.width + 1) * Screen.width / 2, (l.y / e + 1) * Screen.height / 2, l.z);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			// The hit is left empty in this stub; Unity fills in its point, normal and distance.
			hit = new RaycastHit();
			float d;
			return bounds.IntersectRay(ray, out d) && d <= distance;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The world box around the rotated and scaled collider.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 e = Vector3.Scale(transform.lossyScale, size) * 0.5f, s = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					Vector3 a = transform.rotation * new Vector3(i == 0 ? e.x : 0, i == 1 ? e.y : 0, i == 2 ? e.z : 0);
					s += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
				}
				return new Bounds(transform.TransformPoint(center), s * 2);
			}
		}
	}

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	/// <summary>Body data; forces and torques are summed for the host to read, not integrated.</summary>
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, force, torque;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public CollisionDetectionMode collisionDetectionMode;
		public void AddForce(Vector3 f) { force += f; }
		public void AddRelativeTorque(float x, float y, float z) { torque += new Vector3(x, y, z); }
		public void SetMaxAngularVelocity(float max) { maxAngularVelocity = max; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
	}

	public sealed class FixedJoint : Joint { }

	public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }
	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring;
		public override string ToString() { return mode + " spring " + positionSpring; }
	}

	public sealed class ConfigurableJoint : Joint
	{
		public Vector3 targetAngularVelocity, targetPosition;
		public JointDrive angularXDrive, yDrive;
		public bool configuredInWorldSpace;
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
	}

	public sealed class ContactPoint
	{
		public Vector3 point;
	}

	public sealed class Collision
	{
		public Collider collider;
		public Vector3 impactForceSum;
		public ContactPoint[] contacts;
	}

	public sealed class Material
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public override string ToString() { return string.Join(" ", colors.Select(p => p.Key + "=" + p.Value)); }
	}

	public class Renderer : Component
	{
		Material shared;
		public bool enabled = true;
		public Material material { get { return shared ?? (shared = new Material()); } }
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission, maxEmission;
		public Vector3 localVelocity;
		public int emitted;
		/// <summary>
		/// Emit only counts calls here, whereas Unity creates particles.
		/// </summary>
		public void Emit() { emitted++; }
	}

	public sealed class AudioClip : Object
	{
		public readonly string name;
		public readonly float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public override string ToString() { return name; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip, lastOneShot;
		public float volume = 1, pitch = 1, lastOneShotVolume;
		public bool loop, playOnAwake = true, isPlaying;
		public int plays;
		public AudioRolloffMode rolloffMode;

		/// <summary>
		/// isPlaying stays set once a clip is played and is never cleared in this stub, while Unity
		/// clears it when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip; plays++; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			lastOneShot = clip;
			lastOneShotVolume = volumeScale;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
