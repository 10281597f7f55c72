// Stand-in for the Unity engine's data components: Camera, Animation, AudioSource, Light, Renderer and
// Material, textures, GUITexture, TextMesh and ParticleEmitter, with only what the game's scripts use.
// Nothing is drawn or heard; animation and sound time is worked out from Time.time when read, and the
// host can see what was played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		/// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (var go in Engine.SceneObjects()) {
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>A ray from the near plane through a screen point (pixels, origin bottom-left), full-screen perspective.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			var local = new Vector3((position.x / Screen.width * 2 - 1) * tanHalf * aspect, (position.y / Screen.height * 2 - 1) * tanHalf, 1);
			var rot = transform.rotation;
			return new Ray(transform.position + rot * (local * nearClipPlane), (rot * local).normalized);
		}

		/// <summary>Screen pixels of a world point; z is its distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			float z = local.z == 0 ? 1e-6f : local.z;
			return new Vector3((local.x / (z * tanHalf * aspect) + 1) * 0.5f * Screen.width, (local.y / (z * tanHalf) + 1) * 0.5f * Screen.height, local.z);
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object {
		/// <summary>Seconds; the host sets it.</summary>
		public float length { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>One clip's playback on an Animation; its time runs with Time.time while enabled.</summary>
	public sealed class AnimationState {
		readonly Animation owner;
		float t, spd = 1, stamp, stopAt = -1;
		bool on;

		internal AnimationState(Animation owner, string name, AnimationClip clip) { this.owner = owner; this.name = name; this.clip = clip; stamp = Time.time; }

		public string name { get; set; }
		public AnimationClip clip { get; }
		public float length { get { return clip.length; } }
		public float weight { get; set; }
		public float speed { get { Sync(); return spd; } set { Sync(); spd = value; } }
		public float time { get { Sync(); return t; } set { Sync(); t = value; } }
		public bool enabled { get { Sync(); return on; } set { Sync(); on = value; stopAt = -1; } }

		WrapMode Mode() {
			var m = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
			return m == WrapMode.Default ? WrapMode.Once : m;
		}

		/// <summary>Brings the state up to Time.time: advances time, ends a finished Once clip (rewound, as the engine does) and a faded-out one.</summary>
		internal void Sync() {
			float now = Time.time;
			if (now < stamp) stamp = now;
			if (on) {
				bool faded = stopAt >= 0 && stopAt <= now;
				t += ((faded ? stopAt : now) - stamp) * spd;
				if (Mode() == WrapMode.Once && (spd >= 0 ? t >= length - Slack : t < 0)) { on = false; t = 0; }
				else if (faded) { on = false; t = 0; stopAt = -1; }
			}
			stamp = now;
		}

		/// <summary>Seconds of float error in the summed frame times that an end may be early by.</summary>
		internal const float Slack = 1e-4f;

		internal void Start() { Sync(); on = true; weight = 1; stopAt = -1; }
		internal void Stop() { Sync(); on = false; t = 0; stopAt = -1; }
		internal void FadeOut(float seconds) { Sync(); if (on && stopAt < 0) stopAt = Time.time + seconds; }
	}

	public class Animation : Behaviour {
		/// <summary>The default clip.</summary>
		public AnimationClip clip;
		public WrapMode wrapMode;
		// The clips the host gave (AddClip), kept so Instantiate copies them; the states are this copy's own.
		[SerializeField] List<AnimationClip> clipList = new List<AnimationClip>();
		[SerializeField] List<string> clipNames = new List<string>();
		[NonSerialized] List<AnimationState> stateList;
		/// <summary>Host: the names of the states played (Play, CrossFade), in order.</summary>
		public readonly List<string> Played = new List<string>();

		List<AnimationState> States() {
			if (stateList == null) {
				stateList = new List<AnimationState>();
				for (int i = 0; i < clipList.Count; i++) stateList.Add(new AnimationState(this, clipNames[i], clipList[i]));
			}
			// The default clip has a state of its own name too.
			if (clip != null && !clipList.Contains(clip)) {
				clipList.Add(clip); clipNames.Add(clip.name);
				stateList.Add(new AnimationState(this, clip.name, clip));
			}
			return stateList;
		}

		public void AddClip(AnimationClip clip, string newName) {
			var states = States();
			int i = clipNames.IndexOf(newName);
			if (i >= 0) { clipList.RemoveAt(i); clipNames.RemoveAt(i); states.RemoveAll(s => s.name == newName); }
			clipList.Add(clip); clipNames.Add(newName);
			states.Add(new AnimationState(this, newName, clip));
		}

		/// <summary>The state of that name, or null as in the engine.</summary>
		public AnimationState this[string name] { get { return States().FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return States().Any(s => s.enabled); } }

		AnimationState Find(string name) {
			var s = this[name];
			if (s == null) Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
			return s;
		}

		/// <summary>Stops the other states and plays this one on from its time (Rewind restarts it).</summary>
		public bool Play(string animation) {
			var s = Find(animation);
			if (s == null) return false;
			foreach (var o in States()) if (o != s) o.Stop();
			s.Start();
			Played.Add(animation);
			return true;
		}
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		/// <summary>Plays this state; the others fade out over fadeLength seconds, then stop.</summary>
		public void CrossFade(string animation, float fadeLength) {
			var s = Find(animation);
			if (s == null) return;
			foreach (var o in States()) if (o != s) o.FadeOut(fadeLength);
			s.Start();
			Played.Add(animation);
		}
		/// <summary>Stopping also rewinds, as in the engine.</summary>
		public void Stop(string name) { this[name]?.Stop(); }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
	}

	public class AudioClip : Object {
		/// <summary>Seconds; the host sets it.</summary>
		public float length { get; set; } = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] float startedAt = -1;
		[NonSerialized] AudioClip current;
		/// <summary>Host: every clip this source played (Play and PlayOneShot), in order.</summary>
		public readonly List<AudioClip> Played = new List<AudioClip>();

		/// <summary>The clip started by Play plays until its length has passed; a loop plays on. One-shots don't count.</summary>
		public bool isPlaying {
			get {
				if (current == null) return false;
				if (Time.time < startedAt) startedAt = Time.time;
				if (loop || Time.time < startedAt + current.length - AnimationState.Slack) return true;
				current = null;
				return false;
			}
		}

		public void Play() {
			if (clip == null) return;
			current = clip;
			startedAt = Time.time;
			Played.Add(clip);
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Played.Add(clip); }
	}

	public class Light : Behaviour {}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object {
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() {}
		public Material(Material source) {
			name = source.name;
			color = source.color;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
		}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out var t) ? t : null; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool own;

		/// <summary>This renderer's own copy of the shared material, made on first use as in the engine.</summary>
		public Material material {
			get {
				if (!own) { shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" }; own = true; }
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer {}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Rect pixelInset;

		/// <summary>True when a screen point lies inside pixelInset, offset by the transform's position times the screen size.</summary>
		public bool HitTest(Vector3 screenPosition) {
			var p = transform.position;
			float x = pixelInset.x + p.x * Screen.width, y = pixelInset.y + p.y * Screen.height;
			return screenPosition.x >= x && screenPosition.x < x + pixelInset.width && screenPosition.y >= y && screenPosition.y < y + pixelInset.height;
		}
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
		/// <summary>Host: how many particles Emit was asked for.</summary>
		public int Emitted;
		public void Emit() { Emitted++; }
	}
}
