using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>A second game process: the example host, driven by its typed commands, while this process keeps running its own frames.</summary>
sealed class Peer : IDisposable {
	readonly Process process;
	readonly List<string> lines = new List<string>();

	public Peer() {
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " --prefs " + Path.GetTempFileName()) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		process.BeginOutputReadLine();
	}

	/// <summary>This process hosts a lobby from the menu as the player named, once its own entry is listed.</summary>
	public static void Host(string name) {
		Play.RequirePrivateNetwork();
		Levels.Start(1024, 768, Path.GetTempFileName());
		Engine.Frame();
		GUI.Click("Multiplayer");
		Engine.Frame();
		GUI.Type("UserName", name);
		Engine.Frame();
		GUI.Click("Host");
		Until(() => Play.Shows(name + " : Ready!"));
	}

	/// <summary>A second game process joins that lobby as the player named.</summary>
	public static Peer Join(string name) {
		var peer = new Peer();
		peer.Type("click Multiplayer");
		peer.Type("type @UserName " + name);
		peer.Type("click Join");
		Xunit.Assert.True(Until(() => Play.Shows(name + " : Ready!")));
		return peer;
	}

	public void Type(string command) { process.StandardInput.WriteLine(command); process.StandardInput.Flush(); }

	/// <summary>Runs this process's frames until done() holds, at most seconds long.</summary>
	public static bool Until(Func<bool> done, float seconds = 10) {
		var clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Engine.Frame();
			Thread.Sleep(15);
		}
		return true;
	}

	/// <summary>True once the other process prints a line containing text.</summary>
	public bool Printed(string text, float seconds = 10) { return Until(() => { lock (lines) return lines.Any(l => l.Contains(text)); }, seconds); }

	/// <summary>How many active objects of that name the other process lists (its objects command), asked again until expected, at most 10 s.</summary>
	public int Objects(string name, int expected) {
		int count = 0;
		Until(() => {
			int from;
			lock (lines) from = lines.Count;
			Type("objects " + name);
			Until(() => false, 0.3f);
			lock (lines) count = lines.Skip(from).Count(l => l.StartsWith(name + " "));
			return count == expected;
		});
		return count;
	}

	/// <summary>True once the other process's screen shows an item whose line contains text.</summary>
	public bool Shows(string text, float seconds = 10) {
		int seen = 0;
		return Until(() => {
			lock (lines) {
				if (lines.Skip(seen).Any(l => l.Contains(text))) return true;
				seen = lines.Count;
			}
			Type("show");
			Thread.Sleep(30);
			return false;
		}, seconds);
	}

	public void Dispose() {
		try { Type("quit"); process.WaitForExit(3000); } catch (IOException) {}
		if (!process.HasExited) process.Kill();
	}
}
