// Stand-in for Unity's built-in components and assets as plain data: renderers, materials, meshes,
// textures, lights, cameras, audio (no sound is made), rigidbodies and colliders (no physics
// simulation: the host sets velocities, wheel rpm and ground contact, as a physics engine would).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// A plain field in this stub that returns whatever was assigned, while Unity's material
		/// getter gives each renderer its own copy of the shared material on first access.
		/// </summary>
		public Material material;
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class Mesh : Object
	{
		Vector3[] points = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])points.Clone(); } set { points = (Vector3[])value.Clone(); } }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture2D : Object
	{
		readonly Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		/// <summary>
		/// Does nothing in this stub; Unity uploads the changed pixels to the GPU here.
		/// </summary>
		public void Apply() { }
	}

	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour { public LightShadows shadows; }

	public class GUIText : Behaviour { public string text = ""; }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>Orthographic projection centred on the camera, Screen.height pixels for 2 * orthographicSize units.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			// This stub always projects orthographically, while a Unity camera uses perspective
			// unless it is set to orthographic.
			Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float scale = Screen.height / (2 * orthographicSize);
			return new Vector3(Screen.width / 2f + d.x * scale, Screen.height / 2f + d.y * scale, d.z);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int particleCount;
		/// <summary>
		/// Only raises the count in this stub; Unity's emitter spawns that many particles.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	/// <summary>Plays nothing; isPlaying stays true until the clip has played through at its pitch, unless looping.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, playOnAwake = true;
		public AudioVelocityUpdateMode velocityUpdateMode;
		bool playing;
		float startedAt;

		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				if (loop || pitch == 0) return true;
				float remaining = pitch > 0 ? clip.length - time : time;
				return (Time.time - startedAt) * Mathf.Abs(pitch) < remaining;
			}
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	/// <summary>Forces and torques are recorded, not simulated.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
		public float mass = 1;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 totalForce, totalTorque;
		public int torqueCount;
		public void AddForce(Vector3 force) { totalForce += force; }
		public void AddTorque(Vector3 torque) { totalTorque += torque; torqueCount++; }
	}

	public class Collider : Component
	{
		public bool isTrigger, enabled = true;
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
	public class SphereCollider : Collider { public float radius = 0.5f; }
	public class MeshCollider : Collider { public bool convex; }

	public struct JointSpring { public float spring, damper, targetPosition; }
	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }

	public struct WheelHit
	{
		public Vector3 point;
		public Collider collider;
		public float forwardSlip, sidewaysSlip;
	}

	/// <summary>rpm and the ground under the wheel (ground, groundPoint) are set by the host.</summary>
	public class WheelCollider : Collider
	{
		public float suspensionDistance, mass = 1, radius = 0.5f, motorTorque, brakeTorque, steerAngle, rpm;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		public Collider ground;
		public float forwardSlip, sidewaysSlip;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (ground == null) return false;
			hit.collider = ground;
			// The hit point is always one radius below the wheel's transform here, whatever the
			// suspension travel, unlike Unity's suspension raycast.
			hit.point = transform.position - transform.up * radius;
			hit.forwardSlip = forwardSlip;
			hit.sidewaysSlip = sidewaysSlip;
			return true;
		}
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public static readonly List<KeyValuePair<Collider, Collider>> Ignored = new List<KeyValuePair<Collider, Collider>>();
		public static void IgnoreCollision(Collider a, Collider b) { Ignored.Add(new KeyValuePair<Collider, Collider>(a, b)); }
	}
}
