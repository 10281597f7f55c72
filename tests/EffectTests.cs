/*
 * Loads game levels and checks timed and screen effects. These are a bullet hole that is parented
 * to its wall and removed on time, full-screen textures and a quit button, and dead bodies limited
 * to one per two seconds. The remaining ones are the minimap culling being reset on disconnect, a
 * bounce pad with a cleared cache, and an aiming turret with timed log lines. Load and the
 * deathmatch test both start from Levels.Start with a 1024 by 768 screen and a new temporary file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The short-lived and screen effects where the game has them: the menu, the match level, and the "Test" level for the scripts that neither uses.</summary>
public class EffectTests {
	static void Load(string level) {
		Levels.Start(1024, 768, Path.GetTempFileName());
		Engine.LoadLevel(level);
	}

	/// <summary>
	/// Clones share one name, so all untagged objects are listed and then filtered by name, because
	/// GameObject.Find returns only one object.
	/// </summary>
	static GameObject[] All(string name) { return GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == name).ToArray(); }

	[Fact]
	public void J25_ShortLivedObjectsGoOnTime() {
		Load("Test");
		var wall = GameObject.Find("Wall");
		RifleScript.ObjectShootingAt = wall.transform;
		Engine.Frame();
		Assert.Null(GameObject.Find("Gone"));
		var hole = GameObject.Find("BulletHole");
		Assert.Same(wall.transform, hole.transform.parent);
		wall.transform.position += Vector3.up;
		// The hole is a child of the wall, so its world position follows the wall's move. A y of 1
		// assumes the hole started at height 0.
		Assert.Equal(1, hole.transform.position.y, 3);
		Engine.RunFor(29.5f);
		// The test compares with != so that the engine object's own equality is used, which counts
		// a destroyed object as null. The hole must survive 29.5 s and be gone by 30.5 s.
		Assert.True(hole != null);
		Engine.RunFor(1);
		Assert.True(hole == null);
	}

	[Fact]
	public void J25_ScreenTexturesAndQuitButton() {
		Load("Test");
		Engine.Frame();
		var full = new Rect(0, 0, 1024, 768);
		Assert.Equal(full, GUI.Drawn.Single(i => i.Text == "Blood").Screen);
		Assert.Equal(full, GUI.Drawn.Single(i => i.Text == "Splash").Screen);
		Assert.Equal(new Rect(312, 384, 150, 30), GUI.Drawn.Single(i => i.Text == "You Died,Click to Quit").Screen);
		GameObject.Find("Splash").GetComponent<ShowTexture>().show = false;
		Engine.Frame();
		Assert.False(Play.Shows("Splash"));
		GUI.Click("You Died,Click to Quit");
		Engine.Frame();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J25_DeadBodiesOnePerTwoSecondsCullingAndWallpaper() {
		Levels.Start(1024, 768, Path.GetTempFileName());
		MenuJoinGame.TotalPlayer = 1; MenuJoinGame.StaticBotNum = 0;
		Network.InitializeServer(4, 25001);
		Engine.LoadLevel("Warehouse-DeathMatch");
		Engine.Frame();
		var camera = GameObject.Find("MiniMap").camera;
		// 1 << 14 | 1 is 16385, which means layers 0 and 14. After disconnecting, only layer 0 is
		// left.
		Assert.Equal(1 << 14 | 1, camera.cullingMask);
		Assert.StartsWith("Wallpaper", GameObject.Find("ConcreteWall").renderer.material.mainTexture.name);

		var avatar = GameObject.Find("NetWorkManager").GetComponent<Server_PosRotMapAnim>().GameingPlayer[0];
		string body = avatar.GetComponent<Playdead>().DeadSoldier.name + "(Clone)";
		// Two deaths in one frame must leave one body. A third death after 2.1 s, past the
		// two-second gap, adds the second body.
		avatar.SendMessage("Die", 3);
		avatar.SendMessage("Die", 3);
		Engine.Frame();
		Assert.Single(All(body));
		Engine.RunFor(2.1f);
		avatar.SendMessage("Die", 3);
		Engine.Frame();
		Assert.Equal(2, All(body).Length);
		Network.Disconnect();
		Engine.Frame();
		Assert.Equal(1, camera.cullingMask);
	}

	[Fact]
	public void J25_BounceAndCache() {
		Caching.spaceOccupied = 1000;
		Load("Test");
		Assert.Equal(0, Caching.spaceOccupied);
		var body = GameObject.FindWithTag("Player").rigidbody;
		// The loop is capped at 100 frames, so a pad that never bounces fails the assertion
		// instead of looping forever.
		for (int i = 0; i < 100 && body.velocity.y <= 0; i++) Engine.Frame();
		Assert.True(body.velocity.y > 0);
		Assert.Equal("Boing", GameObject.Find("BouncePad").audio.Played.Single().name);
	}

	[Fact]
	public void J25_AimAgentAndTimedPrints() {
		Load("Test");
		Engine.Frame();
		// The first log line is expected to be one 60 Hz frame, 1/60 s.
		Assert.Equal(1f / 60, float.Parse(Engine.Log[0]), 4);
		Assert.Equal("Oh Shot", Engine.Log[1]);
		Play.Press("mouse 0");
		Engine.RunFor(5);
		var aim = GameObject.Find("Turret").GetComponent<AutoTest>();
		Assert.Equal(90, aim.transform.eulerAngles.y, 1);
		Assert.Equal(Quaternion.LookRotation(new Vector3(10, 5, 0) - aim.transform.position).eulerAngles.x, aim.Obj1.eulerAngles.x, 1);
		Assert.True(Vector3.Distance(GameObject.Find("Walker").transform.position, new Vector3(10, 0, 0)) < 0.2f);
		// The timed print must come 5 s after the first log line, with one and a half frames of
		// slack.
		Assert.InRange(float.Parse(Engine.Log[2]) - float.Parse(Engine.Log[0]), 5, 5 + 1.5f / 60);
	}
}
