using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds a level in code, as a scene would hold it, and drives it as a player would.</summary>
static class Play {
	/// <summary>A fresh engine with an empty preferences file, the level built and loaded.</summary>
	public static void Level(Action build, params (string name, Action build)[] others) {
		Engine.Reset();
		PlayerPrefs.FilePath = Path.GetTempFileName();
		Screen.SetResolution(1024, 768, false);
		Engine.AddLevel("Test", build);
		foreach (var level in others) Engine.AddLevel(level.name, level.build);
		Engine.LoadLevel("Test");
	}

	public static GameObject Make(string name, Transform parent = null) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component {
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>Holds a key or button for one frame.</summary>
	public static void Press(string name) {
		Input.Hold(name);
		Engine.Frame();
		Input.Release(name);
		Engine.Frame();
	}

	/// <summary>Hosting announces the lobby by multicast: only inside the private network namespace that .ci/run sets up.</summary>
	public static void RequirePrivateNetwork() {
		Xunit.Assert.True(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().All(n => n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback), "run inside the private network namespace (.ci/run)");
	}

	public static bool Shows(string text) { return GUI.Drawn.Any(i => i.Text == text); }
	public static bool Logged(string line) { return Engine.Log.Contains(line); }
}
