// Stand-in for Unity's engine components (UnityEngine): animation, audio, camera, light, sky, colliders, terrain
// and physics. Clips, sounds and materials are blank placeholders made by the host. Only what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Once, Loop }

	public class AnimationClip : Object {
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState {
		internal AnimationClip clip;
		internal float time;
		internal bool playing;
		public float speed = 1f;
	}

	/// <summary>
	/// A Once clip stops when its length has run; a Loop clip keeps playing.
	/// </summary>
	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }
		public AnimationState this[string name] => states[name];
		public bool isPlaying => states.Values.Any(s => s.playing);
		public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.playing;

		public bool Play(string name) {
			Stop();
			states[name].time = 0f;
			states[name].playing = true;
			return true;
		}

		// No blending: the clip takes over, and one already playing goes on.
		public void CrossFade(string name) {
			if (!IsPlaying(name)) Play(name);
		}

		public void Stop() {
			foreach (AnimationState s in states.Values) s.playing = false;
		}

		internal override void Tick() {
			foreach (AnimationState s in states.Values) {
				if (s.playing && (s.time += Time.deltaTime * s.speed) >= s.clip.length && s.clip.wrapMode == WrapMode.Once) s.playing = false;
			}
		}

		internal override void Cloned() {
			states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, speed = p.Value.speed });
		}
	}

	public class AudioClip : Object {
		public float length = 1f;
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	/// <summary>
	/// Plays in real time; a clip that does not loop stops after its length. Play after Pause goes on.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool playOnAwake, loop;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		float time;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }

		public void Stop() {
			isPlaying = false;
			time = 0f;
		}

		internal override void Tick() {
			if (isPlaying && !loop && (time += Time.unscaledDeltaTime * pitch) >= clip.length) Stop();
		}
	}

	/// <summary>
	/// A perspective camera of pixelWidth by pixelHeight pixels.
	/// </summary>
	public class Camera : Behaviour {
		public float farClipPlane = 1000f, fieldOfView = 60f;
		public int pixelWidth = 800, pixelHeight = 480;

		/// <summary>
		/// The camera tagged "MainCamera".
		/// </summary>
		public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

		float Tan => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
		float Aspect => (float)pixelWidth / pixelHeight;

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(0.5f + c.x / (2f * c.z * Tan * Aspect), 0.5f + c.y / (2f * c.z * Tan), c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) =>
			transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * v.z * Tan * Aspect, (v.y - 0.5f) * 2f * v.z * Tan, v.z);

		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(transform.position, ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 1f)) - transform.position);
	}

	public class Light : Behaviour {
		public float intensity = 1f;
	}

	public class Material : Object { }

	public class Skybox : Behaviour {
		public Material material;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	// Touches nothing: the buttons' colliders only take clicks.
	public class BoxCollider : Collider { }

	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}

	public class TerrainCollider : Collider { }

	/// <summary>
	/// Flat at its own height: the heightmap is missing art.
	/// </summary>
	public class Terrain : Behaviour {
		public static Terrain activeTerrain => Engine.Live<Terrain>().FirstOrDefault();
		public float SampleHeight(Vector3 worldPosition) => transform.position.y;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics {
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2) {
			ignored.Add((layer1, layer2));
			ignored.Add((layer2, layer1));
		}

		/// <summary>
		/// The nearest hit on the terrain or a sphere that is not a trigger.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			foreach (Collider c in Engine.Live<Collider>().Where(c => c.enabled && !c.isTrigger)) {
				float d = -1f;
				Vector3 o = ray.origin - c.transform.position;
				if (c is TerrainCollider && ray.direction.y < 0f) {
					d = o.y / -ray.direction.y;
				} else if (c is SphereCollider s) {
					float b = Vector3.Dot(o, ray.direction), q = b * b - Vector3.Dot(o, o) + s.radius * s.radius;
					if (q >= 0f) d = -b - MathF.Sqrt(q);
				}
				if (d >= 0f && d <= maxDistance) {
					maxDistance = d;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, transform = c.transform };
				}
			}
			return hitInfo.transform != null;
		}

		// Two enabled colliders, one a trigger, on layers not ignored, of other objects, that overlap: Enter once,
		// Stay while they stay, Exit when they part, to the scripts on both.
		internal static void TriggerPass() {
			List<Collider> all = Engine.Live<Collider>().Where(c => c.enabled).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if ((a.isTrigger || b.isTrigger) && !ignored.Contains((a.gameObject.layer, b.gameObject.layer))
						&& a.transform.root != b.transform.root && Touch(a, b)) now.Add((a, b));
				}
			}
			foreach ((Collider a, Collider b) in now) Notify(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider a, Collider b) in touching) {
				if (!now.Contains((a, b)) && a && b) Notify(a, b, "OnTriggerExit");
			}
			touching = now;
		}

		static void Notify(Collider a, Collider b, string message) {
			a.SendMessage(message, b);
			b.SendMessage(message, a);
		}

		// Spheres by distance; a sphere touches the terrain when it reaches below its height.
		static bool Touch(Collider a, Collider b) {
			if (b is TerrainCollider) (a, b) = (b, a);
			if (!(b is SphereCollider s)) return false;
			if (a is TerrainCollider) return s.transform.position.y - s.radius < a.transform.position.y;
			return a is SphereCollider r && Vector3.Distance(r.transform.position, s.transform.position) <= r.radius + s.radius;
		}
	}
}
