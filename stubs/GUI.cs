// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIUtility, GUIStyle, GUISkin): written here
// from the engine's documented behaviour, since the engine can't be had. Engine.Frame runs one OnGUI pass
// a frame; every pass records what it drew (GUI.Drawn, GUI.Show) and the host clicks buttons and types
// into text fields between frames (GUI.Click, GUI.ClickAt, GUI.Type).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine {

	[Serializable]
	public class GUIStyle {
		public int fontSize { get; set; }
	}

	/// <summary>A ScriptableObject in the engine; the scripts only pass it to GUI.skin.</summary>
	public class GUISkin : Object {}

	public static class GUIUtility {
		/// <summary>Scales the GUI around a point: matrix = T(pivot) * S(scale) * T(-pivot) * matrix.</summary>
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) {
			GUI.matrix = GUI.Translation(pivotPoint.x, pivotPoint.y) * Matrix4x4.Scale(new Vector3(scale.x, scale.y, 1))
				* GUI.Translation(-pivotPoint.x, -pivotPoint.y) * GUI.matrix;
		}
	}

	public static class GUI {
		public delegate void WindowFunction(int id);

		/// <summary>One thing drawn in an OnGUI pass.</summary>
		public sealed class Item {
			/// <summary>"label", "button", "field", "texture" or "window".</summary>
			public string Kind;
			/// <summary>Caption, the field's text, the window's title or the texture's name.</summary>
			public string Text;
			/// <summary>Title of the window it was drawn in, or null.</summary>
			public string Window;
			/// <summary>Where it is on screen, after GUI.matrix and the window and scroll view offsets.</summary>
			public Rect Screen;
			/// <summary>The name given by SetNextControlName, or null.</summary>
			public string Name;
			public Color Color;
			/// <summary>Wholly outside the screen or its window or scroll view: the player can't see it.</summary>
			public bool Clipped;
			internal Rect clip;
		}

		sealed class Pending {
			public string key, text, window;
			public int occurrence, seen;
			public bool hasPoint, hit;
			public float x, y;
		}

		struct State {
			public Vector2 offset;
			public Rect clip;
			public string window;
			public Matrix4x4 matrix;
			public Color color;
			public GUISkin skin;
		}

		static List<Item> drawing = new List<Item>();
		static IReadOnlyList<Item> drawn = new Item[0];
		static readonly Stack<State> scrolls = new Stack<State>();
		static readonly List<Pending> types = new List<Pending>();
		static Pending click;
		static Vector2 offset;
		static Rect clip;
		static string window, nextName;
		static int fieldCount;
		static bool inCall;

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		/// <summary>Null stands for the engine's built-in skin.</summary>
		public static GUISkin skin { get; set; }
		/// <summary>The control FocusControl named last: where typing goes.</summary>
		public static string Focused { get; private set; }

		/// <summary>What the last complete OnGUI pass drew, in drawing order.</summary>
		public static IReadOnlyList<Item> Drawn { get { return drawn; } }
		/// <summary>Whether the click asked for before the last frame reached a button.</summary>
		public static bool LastClickHit { get; private set; }
		/// <summary>Whether every text asked for by Type before the last frame reached its field.</summary>
		public static bool LastTypeHit { get; private set; }

		/// <summary>The next pass, the n-th button (from 0) with this caption, in the window with this title if given, returns true.</summary>
		public static void Click(string caption, string window = null, int occurrence = 0) {
			click = new Pending { key = caption, window = window, occurrence = occurrence };
		}
		/// <summary>The next pass, the first button drawn under this screen point returns true.</summary>
		public static void ClickAt(float x, float y) {
			click = new Pending { hasPoint = true, x = x, y = y };
		}
		/// <summary>The next pass, the text field named so (or the n-th field drawn, from 0) returns this text.</summary>
		public static void Type(string nameOrIndex, string text) {
			types.Add(new Pending { key = nameOrIndex, text = text });
		}

		/// <summary>The last complete pass, one line an item.</summary>
		public static string Show() {
			var sb = new StringBuilder();
			foreach (var it in drawn) {
				sb.Append(it.Kind).Append(' ').Append(Quote(it.Text)).Append(" [")
					.Append(Num(it.Screen.x)).Append(',').Append(Num(it.Screen.y)).Append(',')
					.Append(Num(it.Screen.width)).Append(',').Append(Num(it.Screen.height)).Append(']');
				if (it.Name != null) sb.Append(" name ").Append(Quote(it.Name));
				if (it.Window != null) sb.Append(" in ").Append(Quote(it.Window));
				var c = it.Color;
				if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1)
					sb.Append(" color ").Append(Num(c.r)).Append(',').Append(Num(c.g)).Append(',').Append(Num(c.b)).Append(',').Append(Num(c.a));
				if (it.Clipped) sb.Append(" clipped");
				sb.Append('\n');
			}
			return sb.ToString();
		}
		static string Quote(string s) { return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\""; }
		static string Num(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

		public static void Label(Rect position, string text) { Record("label", position, text ?? ""); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text ?? ""); }

		public static bool Button(Rect position, string text) { return DoButton(position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text); }

		static bool DoButton(Rect position, string text) {
			var it = Record("button", position, text ?? "");
			if (click == null || click.hit || it.Clipped) return false;
			if (click.hasPoint) click.hit = Contains(it.Screen, click.x, click.y) && Contains(it.clip, click.x, click.y);
			else if (it.Text == click.key && (click.window == null || click.window == window)) click.hit = click.seen++ == click.occurrence;
			return click.hit;
		}

		public static void DrawTexture(Rect position, Texture image) {
			CheckOnGUI();
			if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
			Record("texture", position, image.name);
		}

		public static string TextField(Rect position, string text, int maxLength) {
			CheckOnGUI();
			string name = nextName;
			int index = fieldCount++;
			text = text ?? "";
			foreach (var t in types) {
				if (t.hit || !(t.key == name && name != null || int.TryParse(t.key, out int n) && n == index)) continue;
				t.hit = true;
				text = t.text ?? "";
				break;
			}
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			Record("field", position, text).Name = name;
			return text;
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { Focused = name; }

		/// <summary>Draws the window and runs func at once, its controls placed inside the window's rect.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			var it = Record("window", clientRect, text ?? "");
			var saved = Save();
			offset = new Vector2(offset.x + clientRect.x, offset.y + clientRect.y);
			clip = Intersect(clip, it.Screen);
			window = text ?? "";
			int depthBefore = scrolls.Count;
			try { func(id); }
			finally {
				while (scrolls.Count > depthBefore) scrolls.Pop();
				Restore(saved);
			}
			return clientRect;
		}

		/// <summary>Controls up to EndScrollView are placed at position less the scroll position, clipped to position.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			CheckOnGUI();
			scrollPosition = new Vector2(Math.Max(0, Math.Min(scrollPosition.x, viewRect.width - position.width)),
				Math.Max(0, Math.Min(scrollPosition.y, viewRect.height - position.height)));
			scrolls.Push(Save());
			clip = Intersect(clip, ToScreen(position));
			offset = new Vector2(offset.x + position.x - scrollPosition.x - viewRect.x, offset.y + position.y - scrollPosition.y - viewRect.y);
			return scrollPosition;
		}
		public static void EndScrollView() {
			CheckOnGUI();
			if (scrolls.Count > 0) Restore(scrolls.Pop());
		}

		internal static Matrix4x4 Translation(float x, float y) {
			var m = Matrix4x4.identity;
			m.m03 = x; m.m13 = y;
			return m;
		}

		static State Save() { return new State { offset = offset, clip = clip, window = window, matrix = matrix, color = color, skin = skin }; }
		static void Restore(State s) { offset = s.offset; clip = s.clip; window = s.window; matrix = s.matrix; color = s.color; skin = s.skin; }

		static Item Record(string kind, Rect position, string text) {
			CheckOnGUI();
			var screen = ToScreen(position);
			var it = new Item { Kind = kind, Text = text, Window = window, Screen = screen, Color = color, clip = clip,
				Clipped = !(screen.x < clip.x + clip.width && screen.x + screen.width > clip.x && screen.y < clip.y + clip.height && screen.y + screen.height > clip.y) };
			if (kind == "button" || kind == "field") { it.Name = nextName; nextName = null; }
			drawing.Add(it);
			return it;
		}

		static Rect ToScreen(Rect r) {
			var a = matrix.MultiplyPoint3x4(new Vector3(r.x + offset.x, r.y + offset.y, 0));
			var b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width + offset.x, r.y + r.height + offset.y, 0));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		static Rect Intersect(Rect a, Rect b) {
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0, Math.Min(a.x + a.width, b.x + b.width) - x), Math.Max(0, Math.Min(a.y + a.height, b.y + b.height) - y));
		}

		static bool Contains(Rect r, float x, float y) { return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height; }

		static void CheckOnGUI() {
			if (!inCall) throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
		}

		internal static void Reset() {
			drawing = new List<Item>();
			drawn = new Item[0];
			scrolls.Clear(); types.Clear();
			click = null; LastClickHit = false; LastTypeHit = false;
			Focused = null; nextName = null; window = null; inCall = false;
			depth = 0; fieldCount = 0;
			color = Color.white; matrix = Matrix4x4.identity; skin = null;
		}

		internal static void BeginFrame() {
			drawing = new List<Item>();
			fieldCount = 0;
			if (click != null) { click.hit = false; click.seen = 0; }
		}

		/// <summary>Each OnGUI call starts with the engine's defaults.</summary>
		internal static void BeginCall() {
			inCall = true;
			matrix = Matrix4x4.identity; color = Color.white; skin = null;
			offset = new Vector2(0, 0);
			clip = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
			window = null; nextName = null;
			scrolls.Clear();
		}

		internal static void EndFrame() {
			inCall = false;
			drawn = drawing.AsReadOnly();
			LastClickHit = click != null && click.hit;
			LastTypeHit = types.Count > 0 && types.TrueForAll(t => t.hit);
			click = null;
			types.Clear();
		}
	}
}
