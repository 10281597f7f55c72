// Stand-in for the Unity engine's Input (keys, buttons, axes, mouse, touches): the host sets what is
// held and where, and each frame the stand-in works out Down and Up, and how far each touch moved, from the
// change, as the engine does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum KeyCode {
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Space, Return, Escape, Tab, Backspace, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		static readonly HashSet<string> held = new HashSet<string>(), wasHeld = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0], lastTouches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		/// <summary>Host: holds a key ("tab", "escape", "1", "a"), a button ("Fire1") or a mouse button ("mouse 0") from the next frame.</summary>
		public static void Hold(string name) { held.Add(name.ToLowerInvariant()); }
		public static void Release(string name) { held.Remove(name.ToLowerInvariant()); }
		/// <summary>Host: an axis keeps its value until set again.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }
		/// <summary>Host: the touches of the next frame.</summary>
		public static void SetTouches(params Touch[] touches) { touchList = touches.ToArray(); }

		internal static void Reset() {
			held.Clear(); wasHeld.Clear(); down.Clear(); up.Clear(); axes.Clear();
			touchList = lastTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		internal static void BeginFrame() {
			down.Clear(); up.Clear();
			foreach (var n in held) if (!wasHeld.Contains(n)) down.Add(n);
			foreach (var n in wasHeld) if (!held.Contains(n)) up.Add(n);
			wasHeld.Clear();
			wasHeld.UnionWith(held);
			// A touch has moved by its position less the same finger's position the frame before; a new one not at all.
			for (int i = 0; i < touchList.Length; i++) {
				var last = lastTouches.Where(t => t.fingerId == touchList[i].fingerId).ToArray();
				touchList[i].deltaPosition = last.Length > 0 && touchList[i].phase != TouchPhase.Began ? touchList[i].position - last[0].position : Vector2.zero;
			}
			lastTouches = touchList.ToArray();
		}

		static string Name(KeyCode key) {
			switch (key) {
				case KeyCode.Space: return "space";
				case KeyCode.Return: return "return";
				case KeyCode.Escape: return "escape";
				case KeyCode.Tab: return "tab";
				case KeyCode.Backspace: return "backspace";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
			}
			string n = key.ToString();
			return n.StartsWith("Alpha") ? n.Substring(5) : n.ToLowerInvariant();
		}

		public static bool GetKey(string name) { return held.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return up.Contains(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetButton(string buttonName) { return GetKey(buttonName); }
		public static bool GetButtonDown(string buttonName) { return GetKeyDown(buttonName); }
		public static bool GetButtonUp(string buttonName) { return GetKeyUp(buttonName); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }
	}
}
