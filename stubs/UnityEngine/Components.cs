// Stand-in for UnityEngine (Unity 4): built-in components and assets as state only (Camera, Light, renderers, materials, meshes, textures, colliders, Rigidbody that settles, Animation, audio, particles, TextMesh); nothing drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float fieldOfView { get; set; } = 60f;
		public bool isOrthoGraphic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		// The first enabled active camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		// The ray from the camera through a screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = rect;
			float w = Screen.width * r.width, h = Screen.height * r.height, aspect = w / h;
			float nx = (position.x - Screen.width * r.x) / w * 2f - 1f, ny = (position.y - Screen.height * r.y) / h * 2f - 1f;
			Transform t = transform;
			if (isOrthoGraphic)
				return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize) + t.forward * nearClipPlane, t.forward);
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			Vector3 d = t.forward + t.right * (nx * tan * aspect) + t.up * (ny * tan);
			return new Ray(t.position + d * nearClipPlane, d);
		}
	}

	public enum LightShadows { None, Hard, Soft }

	public sealed class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
	}

	public sealed class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	// material/materials give this renderer its own copies of the shared materials on first use, as Unity does.
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		readonly HashSet<Material> own = new HashSet<Material>();

		public bool enabled { get; set; } = true;
		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
		public Material material { get { Own(0); return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials
		{
			get { for (int i = 0; i < shared.Length; i++) Own(i); return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		void Own(int i)
		{
			if (i >= shared.Length || shared[i] == null || own.Contains(shared[i])) return;
			shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
			own.Add(shared[i]);
		}
	}

	public sealed class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public int[] triangles { get; set; } = new int[0];
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider { }

	// A force wakes the body; settleTime seconds of game time later it comes to rest in a random axis-aligned orientation and sleeps.
	public sealed class Rigidbody : Component
	{
		public static float settleTime = 1.5f;
		/// <summary>
		/// A new body reports sleeping until it is woken, unlike Unity, where a body starts awake.
		/// </summary>
		bool sleeping = true;
		float settleAt;

		public bool freezeRotation { get; set; }
		/// <summary>
		/// The force and its position are ignored, unlike Unity, which accelerates the body: they
		/// only wake it and start the settle timer, so a call at Time.time 10 leaves it resting
		/// from 11.5 on.
		/// </summary>
		public void AddForce(Vector3 force) { WakeUp(); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { WakeUp(); }
		public void WakeUp() { sleeping = false; settleAt = Time.time + settleTime; }
		public void Sleep() { sleeping = true; }

		public bool IsSleeping()
		{
			if (!sleeping && Time.time >= settleAt)
			{
				sleeping = true;
				if (!freezeRotation) transform.rotation = Quaternion.Euler(0, 90 * Random.Range(0, 4), 0) * rest[Random.Range(0, 6)];
			}
			return sleeping;
		}

		// one rotation per face turned up (then any of four turns about world up: 24 in all)
		static readonly Quaternion[] rest =
		{
			Quaternion.identity, Quaternion.Euler(90, 0, 0), Quaternion.Euler(180, 0, 0),
			Quaternion.Euler(270, 0, 0), Quaternion.Euler(0, 0, 90), Quaternion.Euler(0, 0, 270)
		};
	}

	public class TrackedReference { }
	public class Motion : Object { }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Motion
	{
		public float length { get; set; } = 1f; // set by the host that builds the clip
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		internal string stateName;
		internal bool playing;
		internal float start, from; // game time of the last (re)start, state time then
		float m_speed = 1f;

		public string name { get { return stateName; } }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public float speed { get { return m_speed; } set { Rebase(); m_speed = value; } }
		public float time { get { return playing ? from + (Time.time - start) * m_speed : from; } set { from = value; start = Time.time; } }

		void Rebase() { from = time; start = Time.time; }
		internal bool Ends { get { return (wrapMode == WrapMode.Once || wrapMode == WrapMode.Default) && m_speed > 0f; } }
		internal float EndsAt { get { return start + (length - from) / m_speed; } }
	}

	// Play marks a state playing; a Once/Default state stops after its length (by game time), then the next queued one starts.
	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> queue = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			var s = this[newName];
			if (s == null) states.Add(s = new AnimationState { stateName = newName });
			s.clip = clip;
		}

		public AnimationState this[string name] { get { foreach (var s in states) if (s.stateName == name) return s; return null; } }

		public bool Play(string animation, PlayMode mode)
		{
			Advance();
			var s = this[animation];
			if (s == null) return false;
			// Only StopAll halts the other states, while Unity's StopSameLayer stops them too,
			// since every state sits in layer 0 unless moved.
			if (mode == PlayMode.StopAll) { foreach (var o in states) if (o != s) Halt(o); queue.Clear(); }
			if (!s.playing) { s.playing = true; s.start = Time.time; }
			return true;
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow) { Play(animation, mode); return s; }
			this.queue.Add(s);
			Advance();
			return s;
		}

		public bool IsPlaying(string name) { Advance(); var s = this[name]; return s != null && s.playing; }

		public void Stop() { foreach (var s in states) Halt(s); queue.Clear(); }

		static void Halt(AnimationState s) { s.playing = false; s.from = 0f; }

		void Advance()
		{
			float now = Time.time;
			while (true)
			{
				float end = float.NegativeInfinity;
				bool busy = false;
				foreach (var s in states)
				{
					if (!s.playing) continue;
					if (s.Ends && s.EndsAt <= now) { end = Math.Max(end, s.EndsAt); Halt(s); }
					else busy = true;
				}
				if (busy || queue.Count == 0) return;
				var q = queue[0];
				queue.RemoveAt(0);
				q.playing = true; q.from = 0f; q.start = end > float.NegativeInfinity ? end : now;
			}
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f; // set by the host that builds the clip
	}

	public sealed class AudioSource : Behaviour
	{
		bool on;
		float startAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return on && clip != null && Time.time >= startAt && (loop || Time.time < startAt + clip.length); } }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { on = true; startAt = Time.time + delay; }
		public void Stop() { on = false; }
		/// <summary>
		/// Empty in this stub, unlike Unity, which plays the clip from a temporary object at the
		/// position and then destroys it.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>
		/// Starts false and changes only through Play and Stop, unlike Unity, where a system plays
		/// on awake by default and a non-looping one stops by itself.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
