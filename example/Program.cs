// The example host: the engine's part for these scripts. It registers the levels, starts on the
// menu and runs frames at a fixed step in real time, taking one typed command a line (see README.md).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

static class Program {
	static int Main(string[] args) {
		int width = 1024, height = 768;
		string prefs = "playerprefs.txt";
		var platform = Application.platform;
		// Options come in pairs, so a last option without a value is skipped. A bad number or
		// platform name throws before anything starts.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--width") width = int.Parse(args[i + 1]);
			else if (args[i] == "--height") height = int.Parse(args[i + 1]);
			else if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--platform") platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
		}
		Engine.OnLog = Console.WriteLine;
		Levels.Start(width, height, prefs);
		// The platform read before Levels.Start is written back after it, so the default or the
		// --platform value is what holds.
		Application.platform = platform;
		// As the engine, each run draws other random numbers (the tests keep the reset's seed 0).
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		var typed = new BlockingCollection<string>();
		// Console input is read on a background thread, so a frame never waits for a line. At end
		// of input, CompleteAdding lets the loop stop once every line has run.
		new Thread(() => { string read; while ((read = Console.ReadLine()) != null) typed.Add(read); typed.CompleteAdding(); }) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		while (!Engine.QuitRequested) {
			// A typed command is taken only when no frames are pending. After one, continue skips
			// the frame and the sleep, so queued lines run back to back. With "frames 3", the next
			// three passes each count down and run a frame before input is read again.
			if (waitFrames == 0) {
				if (typed.TryTake(out string line)) {
					try { Run(line.Trim()); }
					catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException) { Console.WriteLine("? " + line); }
					continue;
				}
				if (typed.IsCompleted) break;
			} else waitFrames--;
			Frame();
			// Due times are counted from the start. If FrameTime were 0.02, frame 50 would be due
			// at 1000 ms, so at 950 the loop sleeps 50; after a slow frame it skips sleeping until
			// it catches up.
			int ahead = (int)(Engine.FrameTime * 1000 * frames - clock.ElapsedMilliseconds);
			if (ahead > 0) Thread.Sleep(ahead);
		}
		return 0;
	}

	static int waitFrames;
	static long frames;

	/// <summary>One frame at the fixed step, kept to real time.</summary>
	static void Frame() {
		Engine.Frame();
		frames++;
	}

	static void Run(string line) {
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (verb) {
			case "": break;
			case "frames": waitFrames = words.Length > 0 ? int.Parse(words[0]) : 1; break;
			case "click": Click(rest); Frame(); if (!GUI.LastClickHit) Console.WriteLine("? no such button: " + rest); break;
			case "type": Type(rest); Frame(); if (!GUI.LastTypeHit) Console.WriteLine("? no such field: " + rest); break;
			case "key": Input.Hold(rest); Frame(); Input.Release(rest); Frame(); break;
			case "hold": Input.Hold(rest); break;
			case "release": Input.Release(rest); break;
			// The last word is the value, and the rest, spaces kept, is the axis name.
			case "axis": Input.SetAxis(string.Join(" ", words.Take(words.Length - 1)), Number(words[words.Length - 1])); break;
			case "mouse":
				Input.mousePosition = new Vector3(Number(words[0]), Number(words[1]), 0);
				if (words.Length > 2 && words[2] == "click") {
					// GUI coordinates count down from the top, while mouse coordinates count up
					// from the bottom.
					GUI.ClickAt(Number(words[0]), Screen.height - Number(words[1]));
					Input.Hold("mouse 0"); Frame(); Input.Release("mouse 0");
				}
				Frame();
				break;
			case "touch":
				// Each touch takes four words: finger ID, x, y and phase. Leftover words are
				// dropped.
				var touches = new Touch[words.Length / 4];
				for (int i = 0; i < touches.Length; i++)
					touches[i] = new Touch { fingerId = int.Parse(words[4 * i]), position = new Vector2(Number(words[4 * i + 1]), Number(words[4 * i + 2])),
						phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[4 * i + 3], true) };
				Input.SetTouches(touches);
				Frame();
				break;
			case "show": Console.Write(GUI.Show()); break;
			case "load": Engine.LoadLevel(rest); Frame(); break;
			case "objects":
				foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
					if (t.name.Contains(rest)) Console.WriteLine(t.name + " " + t.position + " " + t.eulerAngles);
				break;
			case "quit": Engine.QuitRequested = true; break;
			default: Console.WriteLine("? " + line); break;
		}
	}

	/// <summary>"CAPTION [in WINDOW] [#N]": the N-th such button, counting from 1.</summary>
	static void Click(string rest) {
		int occurrence = 0, hash = rest.LastIndexOf(" #");
		// "#2" selects occurrence 1, counting from 0; a # not followed by a number stays in the
		// caption.
		if (hash >= 0 && int.TryParse(rest.Substring(hash + 2), out occurrence)) { rest = rest.Substring(0, hash); occurrence--; }
		else occurrence = 0;
		// The last " in " splits caption from window; one at position 0 does not split.
		int within = rest.LastIndexOf(" in ");
		if (within > 0) GUI.Click(rest.Substring(0, within), rest.Substring(within + 4), occurrence);
		else GUI.Click(rest, null, occurrence);
	}

	/// <summary>"[@NAME | #N] TEXT": into the named field, the N-th field (from 1), or the focused one, else the first.</summary>
	static void Type(string rest) {
		// With no field focused, the first one, index 0, is used.
		string field = GUI.Focused ?? "0";
		if (rest.StartsWith("@") || rest.StartsWith("#")) {
			int space = rest.IndexOf(' ');
			string target = space < 0 ? rest.Substring(1) : rest.Substring(1, space - 1);
			// "#2" becomes index 1, while "@NAME" keeps the name.
			field = rest[0] == '@' ? target : (int.Parse(target) - 1).ToString();
			rest = space < 0 ? "" : rest.Substring(space + 1);
		}
		GUI.Type(field, rest);
	}

	/// <summary>
	/// Invariant culture keeps a point as the decimal separator whatever the locale.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
}
