// Stand-in for the Unity engine's player loop and scene handling: the life cycle of scripts
// (Main, Awake, Start, FixedUpdate, Update, coroutines, Invoke, OnGUI, Destroy), messages by name,
// Instantiate and level loading. The engine can't be had; the host (example/ and the tests) drives
// this class: it registers a builder for each level and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		static readonly List<GameObject> prefabs = new List<GameObject>();
		static bool loading;
		static int pendingLevel = -1;
		static float fixedClock;
		/// <summary>Rounding in the summed clock must not put a timer a frame late.</summary>
		const float Slack = 0.0001f;

		/// <summary>Seconds of game time one frame takes before timeScale.</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>Every line the scripts logged, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Called with each line as it is logged.</summary>
		public static Action<string> OnLog;
		public static bool QuitRequested;

		class Timer {
			public MonoBehaviour owner;
			public string method;
			public float next, repeat;
		}

		/// <summary>Clears the scene, the clock and the registered levels.</summary>
		public static void Reset() {
			objects.Clear(); coroutines.Clear(); timers.Clear(); destroys.Clear(); levels.Clear(); Log.Clear();
			pendingLevel = -1; loading = false; fixedClock = 0; QuitRequested = false;
			Time.Reset();
			Random.seed = 0;
			Input.Reset();
			GUI.Reset();
			Network.Reset();
			Physics.Reset();
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.LinuxPlayer;
		}

		public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>Loads a level now, as the engine does when the player starts or at the end of the frame it was asked for.</summary>
		public static void LoadLevel(string name) { LoadLevel(levels.FindIndex(l => l.Key == name)); }
		public static void LoadLevel(int index) {
			if (index < 0 || index >= levels.Count) { Debug.LogError("Level couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].Key;
			loading = true;
			prefabs.Clear();
			try { levels[index].Value(); }
			finally { loading = false; }
			Network.LevelBuilt(levels[index].Key);
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) Awaken(go);
		}
		internal static void RequestLevel(int index) { pendingLevel = index; }
		internal static void RequestLevel(string name) {
			int index = levels.FindIndex(l => l.Key == name);
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else pendingLevel = index;
		}

		/// <summary>Keeps a root object out of the scene: a prefab that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject root) {
			root.prefab = true;
			prefabs.Add(root);
			return root;
		}
		internal static GameObject FindPrefab(string name) { return prefabs.FirstOrDefault(p => p.name == name); }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static List<GameObject> SceneObjects() { return objects.Where(g => g.InScene).ToList(); }

		internal static void Added(Component c) {
			var go = c.gameObject;
			if (!loading && c is MonoBehaviour mb && go.InScene && go.activeInHierarchy) AwakeOne(mb);
		}

		internal static void Awaken(GameObject go) {
			if (loading || !go.InScene || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) AwakeOne(mb);
			foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		static void AwakeOne(MonoBehaviour mb) {
			mb.awoken = true;
			Messages.TryCall(mb, "Main", new object[0], null, true, out _);
			Messages.TryCall(mb, "Awake", new object[0], null, true, out _);
		}

		internal static void Deactivated(GameObject go) {
			foreach (var co in coroutines) if (co.owner.gameObject == go || IsBelow(co.owner.transform, go)) co.done = true;
		}

		static bool IsBelow(Transform t, GameObject go) {
			for (; t != null; t = t.parent) if (t.gameObject == go) return true;
			return false;
		}

		/// <summary>One frame: Starts, fixed steps with physics, Update, coroutines and Invoke timers, OnGUI, then destruction.</summary>
		public static void Frame() {
			Input.BeginFrame();
			Time.BeginFrame(FrameTime);
			Network.Poll();
			RunStarts();
			while (fixedClock + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0) {
				fixedClock += Time.fixedDeltaTime;
				// Time.time is not changed during these steps, so FixedUpdate sees the frame's
				// time, unlike Unity, where Time.time inside FixedUpdate gives the fixed-step
				// time.
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = FrameTime * Time.timeScale;
			Call("Update");
			RunCoroutines();
			RunTimers();
			Call("LateUpdate");
			GUI.BeginFrame();
			foreach (var mb in Live()) {
				if (!Messages.Has(mb, "OnGUI")) continue;
				// Each script's OnGUI runs once per frame here, unlike Unity, which calls OnGUI
				// several times a frame, once per GUI event such as layout, repaint and input.
				GUI.BeginCall();
				Messages.TryCall(mb, "OnGUI", new object[0], null, true, out _);
			}
			GUI.EndFrame();
			RunDestroys();
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
		}
		public static void Frames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }
		public static void RunFor(float seconds) {
			Frames((int)Math.Round(seconds / (FrameTime * Time.timeScale)));
		}

		/// <summary>The started, enabled behaviours of active scene objects.</summary>
		static List<MonoBehaviour> Live() {
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (go.InScene && go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed) list.Add(mb);
			return list;
		}

		static void RunStarts() {
			foreach (var go in objects.ToArray())
				if (go.InScene && go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabled && !mb.destroyed) {
							mb.started = true;
							Messages.TryCall(mb, "Start", new object[0], null, true, out _);
						}
		}

		static void Call(string message) {
			foreach (var mb in Live())
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
					Messages.TryCall(mb, message, new object[0], null, true, out _);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co) {
			co.resumeAt = float.MaxValue;
			co.waitingFor = null;
			co.stepFrame = Time.frameCount;
			while (!co.done) {
				var e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				switch (e.Current) {
					case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
					case Coroutine c when !c.done: co.waitingFor = c; return;
					case Coroutine _: continue;
					case IEnumerator nested: co.stack.Push(nested); continue;
					default: co.resumeAt = Time.time; return;
				}
			}
		}

		static void RunCoroutines() {
			foreach (var co in coroutines.ToArray()) {
				if (co.done || co.owner.destroyed || co.stepFrame == Time.frameCount) continue;
				// A wait is over once the clock has passed its end, as on the engine's uneven frames.
				if (co.waitingFor != null ? !co.waitingFor.done : co.resumeAt >= Time.time) continue;
				Step(co);
			}
			coroutines.RemoveAll(co => co.done || co.owner.destroyed);
		}

		internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat) {
			timers.Add(new Timer { owner = owner, method = method, next = Time.time + delay, repeat = repeat });
		}

		static void RunTimers() {
			foreach (var t in timers.ToArray()) {
				if (t.owner.destroyed) { timers.Remove(t); continue; }
				if (t.next > Time.time + Slack || !t.owner.gameObject.activeInHierarchy) continue;
				if (t.repeat > 0) t.next += t.repeat; else timers.Remove(t);
				Messages.TryCall(t.owner, t.method, new object[0], null, true, out _);
			}
		}

		internal static void Destroy(Object obj, float delay) {
			if (obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys() {
			foreach (var d in destroys.ToArray()) {
				if (d.Value > Time.time + Slack) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		static void DestroyNow(Object obj) {
			if (obj == null) return;
			if (obj is GameObject go) {
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components) c.destroyed = true;
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			} else if (obj is Component c && !(c is Transform)) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		/// <summary>Copies a hierarchy as the engine does: serialized fields copied, references inside the copy pointed at the copies.</summary>
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool placed) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcRoot = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy;
			try {
				copy = CloneTree(srcRoot, map);
				copy.name = srcRoot.name + "(Clone)";
				foreach (var pair in map.ToArray()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			} finally { loading = wasLoading; }
			if (placed) {
				copy.transform.localPos = position;
				copy.transform.localRot = rotation;
			} else {
				copy.transform.localPos = srcRoot.transform.position;
				copy.transform.localRot = srcRoot.transform.rotation;
			}
			Awaken(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPos = src.transform.localPos;
			go.transform.localRot = src.transform.localRot;
			go.transform.localScl = src.transform.localScl;
			foreach (var c in src.components) {
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(cc);
				map[c] = cc;
			}
			foreach (var child in src.transform.children) {
				var cg = CloneTree(child.gameObject, map);
				cg.transform.SetParentLocal(go.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!engineType && !Serializable(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static bool Serializable(Type t) {
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			switch (value) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when value.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in l) nl.Add(Remap(item, map));
					return nl;
				case string _: return value;
				default:
					var type = value.GetType();
					if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
					// A serializable class is copied by value, as the engine serializes it.
					var clone = memberwiseClone.Invoke(value, null);
					foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						f.SetValue(clone, Remap(f.GetValue(value), map));
					return clone;
			}
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}

	/// <summary>Finds and calls a script's method by name, as the engine's messages do.</summary>
	public static class Messages {
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name) {
			if (cache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name).Length > 0; }

		/// <summary>
		/// Calls the method named name on target: one taking the arguments, or the arguments and a
		/// NetworkMessageInfo when info is given, or fewer parameters than the arguments. A method that
		/// returns IEnumerator runs as a coroutine of target when runCoroutine is set.
		/// </summary>
		public static object TryCall(object target, string name, object[] args, object info, bool runCoroutine, out bool found) {
			found = false;
			MethodInfo best = null;
			object[] callArgs = null;
			foreach (var m in Find(target.GetType(), name)) {
				var ps = m.GetParameters();
				if (info != null && ps.Length == args.Length + 1 && Fits(ps, args, args.Length) && ps[args.Length].ParameterType.IsInstanceOfType(info)) {
					best = m; callArgs = args.Concat(new[] { info }).ToArray(); break;
				}
				if (ps.Length == args.Length && Fits(ps, args, args.Length)) { best = m; callArgs = args; break; }
				if (ps.Length < args.Length && best == null && Fits(ps, args, ps.Length)) { best = m; callArgs = args.Take(ps.Length).ToArray(); }
			}
			if (best == null) {
				if (Find(target.GetType(), name).Length > 0)
					Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + "\nCalling function " + name + " with " + args.Length + " parameter but the function requires " + Find(target.GetType(), name)[0].GetParameters().Length + ".");
				return null;
			}
			found = true;
			object result;
			try { result = best.Invoke(target, callArgs); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
			if (runCoroutine && result is IEnumerator routine && target is MonoBehaviour mb) return mb.StartCoroutine(routine);
			return result;
		}

		static bool Fits(ParameterInfo[] ps, object[] args, int count) {
			for (int i = 0; i < count; i++) {
				var pt = ps[i].ParameterType;
				if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}

		/// <summary>Sends a message to every script of an active object; true when one took it.</summary>
		internal static bool SendTo(GameObject go, string name, object value) {
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			var args = value == null ? new object[0] : new[] { value };
			foreach (var c in go.components.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				TryCall(c, name, args, null, true, out bool found);
				received |= found;
			}
			return received;
		}
	}

	public static class Time {
		static double clock;
		public static float time { get { return (float)clock; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Reset() { clock = 0; deltaTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; }
		internal static void BeginFrame(float frame) {
			frameCount++;
			deltaTime = frame * timeScale;
			clock += deltaTime;
		}
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>The platform the game runs on: a desktop player, unless the host sets a touch one (Android, IPhonePlayer).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>The level is loaded at the end of this frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		/// <summary>
		/// Only a flag is set, which makes Frames stop before its next frame, unlike Unity, which
		/// closes the running player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Debug {
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Warnings and errors go into Log just as Log lines do, with no type or prefix, unlike
		/// Unity, whose console keeps each entry's log type.
		/// </summary>
		public static void LogWarning(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
		/// <summary>
		/// Nothing is drawn or recorded, unlike Unity, which draws the ray as a line in the Scene
		/// view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {}
		static void Write(string line) {
			Engine.Log.Add(line);
			Engine.OnLog?.Invoke(line);
		}
	}

	public static class Screen {
		/// <summary>
		/// The size starts at a fixed 1024 by 768 and changes only through SetResolution, unlike
		/// Unity, where it reports the actual window or display size.
		/// </summary>
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		/// <summary>
		/// The value is only stored and the cursor is never locked or hidden, unlike Unity, where
		/// setting it locks and hides the cursor.
		/// </summary>
		public static bool lockCursor { get; set; }
		/// <summary>
		/// The fullscreen argument is ignored and the new size applies at once, while Unity also
		/// switches between fullscreen and windowed mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Random {
		static System.Random generator = new System.Random(0);
		public static int seed { set { generator = new System.Random(value); } }
		/// <summary>The int overload leaves out max; the float one may return it.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Caching {
		/// <summary>Bytes the asset cache holds; the host may set it.</summary>
		public static long spaceOccupied { get; set; }
		/// <summary>
		/// The stored byte count is always set to zero and true is always returned, while Unity's
		/// cache cleaning can fail and report false.
		/// </summary>
		public static bool CleanCache() { spaceOccupied = 0; return true; }
	}

	/// <summary>Preferences kept in a plain text file, one "key\ttype\tvalue" a line, at the path the host sets.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string path;

		public static string FilePath { get { return path; } set { path = value; values = null; } }

		static Dictionary<string, object> Values() {
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (path == null || !System.IO.File.Exists(path)) return values;
			foreach (var line in System.IO.File.ReadAllLines(path)) {
				var parts = line.Split('\t');
				if (parts.Length < 3) continue;
				string v = string.Join("\t", parts.Skip(2));
				values[parts[0]] = parts[1] == "int" ? int.Parse(v) : parts[1] == "float" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
			}
			return values;
		}

		static void Set(string key, object value) {
			Values()[key] = value;
			if (path == null) return;
			// Every set rewrites the whole file at once, unlike Unity, which keeps changes in
			// memory until PlayerPrefs.Save or quit; with no FilePath the values stay only in
			// memory.
			System.IO.File.WriteAllLines(path, values.Select(p =>
				p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" +
				(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())));
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Values().TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values().TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
