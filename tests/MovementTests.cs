/*
 * Drives the local player in the hosted deathmatch level by keys, mouse and simulated touches. The
 * tests check how far the player moves, which action state CharactorControlerNew reports, which
 * sounds play and how saved preferences take effect. Host sets statics and preferences before the
 * level loads, then picks up the player, its controller and the minimap. Put places the player,
 * Hold and Touches feed input over a span of game time, and Near compares displacements with 0.1 m
 * slack. Static input state outlives a level, so Host clears the movement lock and Dispose clears
 * the MobileInput and GearsManager statics after each test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J14 moving by keys and mouse, J15 playing by touch, J21 saved settings, in the deathmatch level this peer hosts.</summary>
public class MovementTests : IDisposable {
	Server_PosRotMapAnim net;
	GameObject body, miniMap;
	CharactorControlerNew move;

	/// <summary>Hosts the level with the preferences the menus would have saved, 3 s in (bots' avatars arrived).</summary>
	void Host(int bots = 0, bool touch = false, Action prefs = null) {
		// This static flag outlives a level, so it is cleared to stop a lock left by an earlier
		// test from freezing the player.
		CharactorControlerNew.PlayerMovementLocked = false;
		Levels.Start(1024, 768, Path.GetTempFileName());
		// Set before the level loads, like the preferences, so the level starts as it would on a
		// touch device.
		if (touch) Application.platform = RuntimePlatform.Android;
		PlayerPrefs.SetString("UserNameData", "Ann");
		// Runs after the default name is set, so a test can override it, as J21 does.
		prefs?.Invoke();
		MenuJoinGame.TotalPlayer = 1; MenuJoinGame.StaticBotNum = bots;
		MenuJoinGame.StaticDifficult = 0; MenuJoinGame.DeathMatchTime = 300;
		Network.InitializeServer(4, 25001);
		Engine.LoadLevel("Warehouse-DeathMatch");
		net = GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
		// The player object the network manager made, rather than one found by tag.
		body = net.currentPlayer;
		move = body.GetComponent<CharactorControlerNew>();
		miniMap = GameObject.Find("MiniMap");
		Engine.RunFor(3);
	}

	/// <summary>
	/// xUnit calls this after each test. Without it, these statics would carry touch flags and the
	/// shell index into the next test.
	/// </summary>
	public void Dispose() {
		MobileInput.IsUsingMobileInput = MobileInput.IsCrouch = MobileInput.IsRun = MobileInput.IsFire = false;
		MobileInput.rightFingerInput = Vector2.zero;
		GearsManager.BulletShellID = 0;
	}

	/// <summary>Stands the player at a spot of the floor (quarters: Concrete -x-z, Wood +x-z, Metal -x+z, Dirt +x+z), facing +z.</summary>
	void Put(float x, float z, float y = 1) {
		body.transform.position = new Vector3(x, y, z);
		body.transform.rotation = Quaternion.identity;
	}

	/// <summary>Holds the keys for some seconds; how far the player went, the action state while held.</summary>
	Vector3 Hold(float seconds, out Actions state, params string[] keys) {
		var from = body.transform.position;
		foreach (var k in keys) Input.Hold(k);
		Engine.RunFor(seconds);
		// Sampled before the keys are released, so it reports the action while held.
		state = (Actions)CharactorControlerNew.ActionNow;
		foreach (var k in keys) Input.Release(k);
		// One frame after release, so the next Hold starts from a standstill.
		Engine.Frame();
		return body.transform.position - from;
	}

	/// <summary>
	/// The failure message prints both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.1f, expected + " " + actual); }

	static Touch Finger(int id, Vector2 at, TouchPhase phase) {
		return new Touch { fingerId = id, position = at, phase = phase };
	}

	static void Touches(params Touch[] touches) { Input.SetTouches(touches); Engine.Frame(); }

	/// <summary>A finger down at a point for some seconds (none: a tap), then lifted.</summary>
	static void Press(Vector2 at, float seconds = 0) {
		Touches(Finger(0, at, TouchPhase.Began));
		// Stationary is set without a frame of its own, so RunFor sees the finger held for its
		// whole span. With 0 s the press is a two-frame tap.
		Input.SetTouches(Finger(0, at, TouchPhase.Stationary));
		Engine.RunFor(seconds);
		Touches(Finger(0, at, TouchPhase.Ended));
		// An empty touch list removes the finger, so it is not reported as ended again.
		Touches();
	}

	/// <summary>
	/// Returns the pixel centre of the on-screen button whose object is named with "Buttom" after
	/// the name.
	/// </summary>
	static Vector2 Button(string name) { return GameObject.Find(name + "Buttom").guiTexture.pixelInset.center; }

	[Fact]
	public void J14_KeysAndMouseMoveTurnAndSwayThePlayer() {
		Host();
		var avatar = net.GameingPlayer[0].GetComponent<AnimPosRotSycrozine>();
		// In the Concrete quarter facing +z, each 1 s hold measures speed along one axis.
		Put(-10, -10);
		// Walking covers 3 m in 1 s, running doubles that to 6 m, and crouch-walking cuts it to
		// 1.2 m. The held action also reaches the host's avatar as its AnimID, and the steps sound
		// as concrete.
		Near(new Vector3(0, 0, 3), Hold(1, out var state, "MoveFoward"));
		Assert.Equal(Actions.WALKFOWARD, state);
		Assert.Equal((int)Actions.WALKFOWARD, avatar.AnimID);
		Assert.Contains(body.audio.Played, c => c.name.StartsWith("ConcreteStep"));
		Near(new Vector3(0, 0, 6), Hold(1, out state, "MoveFoward", "Run"));
		Assert.Equal(Actions.RUNNING, state);
		Near(new Vector3(0, 0, -3), Hold(1, out state, "MoveBackward"));
		Assert.Equal(Actions.WALKBACKWARD, state);
		Near(new Vector3(3, 0, 0), Hold(1, out state, "MoveRight"));
		Assert.Equal(Actions.WALKRIGHT, state);
		Near(new Vector3(-3, 0, 0), Hold(1, out state, "MoveLeft"));
		Assert.Equal(Actions.WALKLEFT, state);
		Near(new Vector3(0, 0, 1.2f), Hold(1, out state, "left ctrl", "MoveFoward"));
		Assert.Equal(Actions.CRUCHWALKFOWARD, state);
		// Crouching lowers the head below a local height of 0.57.
		Assert.True(move.PlayerHead.transform.localPosition.y < 0.57f);

		Play.Press("Jump");
		Engine.RunFor(0.5f);
		// Half a second after the jump the body is over 1.5 m above its standing height of 1, and
		// falling.
		Assert.True(body.transform.position.y > 2.5f);
		Assert.Equal((int)Actions.FALLINGING, CharactorControlerNew.ActionNow);
		Engine.RunFor(1);
		// A second later it stands at 1 again, and an ordinary jump costs no health.
		Assert.Equal(1, body.transform.position.y, 1);
		Assert.Equal(net.FullHealth, net.PlayersHealth[0]);
		// With the script's own landing speed (1), standing still lands at most once, not every frame.
		move.fallspeed = 1;
		Engine.RunFor(0.5f);
		body.audio.Played.Clear();
		Engine.RunFor(0.5f);
		Assert.DoesNotContain(body.audio.Played, c => c.name == "Drop");
		move.fallspeed = -4;

		var sway = GameObject.Find("Sway").transform;
		Input.SetAxis("Mouse X", 1); Input.SetAxis("Mouse Y", 1);
		Engine.Frames(10);
		// Ten frames at axis 1 turn the body 20°, which is 2° a frame. The pitch reaches 340, that
		// is 20° up, and the sway moves right and up.
		Assert.Equal(20, body.transform.eulerAngles.y, 2);
		Assert.Equal(340, move.MouseY.transform.eulerAngles.x, 2);
		Assert.True(sway.localPosition.x > 0.02f && sway.localPosition.y > 0.005f);
		Input.SetAxis("Mouse X", 0); Input.SetAxis("Mouse Y", 0);
		Engine.RunFor(1);
		// Once the mouse stops, the sway settles back to centre within a second.
		Assert.True(sway.localPosition.magnitude < 0.001f);

		// Jumping up the boxes by the north wall to the ledge; walking off it hurts, once.
		Put(-10.5f, 19);
		body.transform.rotation = Quaternion.Euler(0, 90, 0);
		Input.Hold("MoveFoward"); Input.Hold("Jump");
		// Holds forward and jump together, stopping once the body is past x 7.5 and grounded, or
		// after 900 frames.
		for (int f = 0; f < 900 && !(body.transform.position.x > 7.5f && GroundedDetecter.Ground); f++) Engine.Frame();
		Input.Release("MoveFoward"); Input.Release("Jump");
		Engine.RunFor(1);
		// On the ledge: its top is at 13.95, plus the standing height of 1.
		Assert.Equal(13.95f + 1, body.transform.position.y, 1);
		// 0.6 s of stepping right walks off the ledge. The drop of about 14 m costs health equal
		// to fallDamageValue times the recorded TheFallSpeed, to 3 decimals.
		float hurt = Fall(0.6f);
		Assert.True(hurt > 0);
		Assert.Equal(move.fallDamageValue * move.TheFallSpeed, hurt, 3);
	}

	[Fact]
	public void RunWaitsForItsCooldownAfterRunIsLetGo() {
		Host();
		Put(10, -15);
		// Runs for 0.5 s and lets go, which starts the cooldown.
		Hold(0.5f, out _, "MoveFoward", "Run");
		Input.Hold("MoveFoward"); Input.Hold("Run");
		var from = body.transform.position;
		Engine.RunFor(0.4f);
		// For the first 0.4 s with Run held again the player only walks: 1.2 m in 0.4 s is 3 m/s.
		Near(new Vector3(0, 0, 1.2f), body.transform.position - from);
		Assert.Equal((int)Actions.WALKFOWARD, CharactorControlerNew.ActionNow);
		Engine.RunFor(0.1f);
		// After 0.1 s more it runs: 1.8 m in 0.3 s is 6 m/s.
		Near(new Vector3(0, 0, 1.8f), Hold(0.3f, out var state, "MoveFoward", "Run"));
		Assert.Equal(Actions.RUNNING, state);
	}

	/// <summary>Steps right for some seconds, off a ledge or from thin air; the health lost once landed.</summary>
	float Fall(float seconds) {
		// Health is read before the step; the Drop sound and a return to standing height confirm
		// the landing happened.
		float health = net.PlayersHealth[0];
		body.audio.Played.Clear();
		Hold(seconds, out _, "MoveRight");
		Engine.RunFor(2.5f);
		Assert.Equal(1, body.transform.position.y, 1);
		Assert.Contains(body.audio.Played, c => c.name == "Drop");
		return health - net.PlayersHealth[0];
	}

	[Fact]
	public void FallsHurtOnlyPastTheFallDamageSpeed() {
		Host();
		// Starts 9 m above standing height, so a single frame of stepping (1/60 s) is a fall from
		// thin air.
		Put(-10, -10, 10);
		Assert.Equal(0, Fall(1f / 60));
		// That fall takes no health, and the speed it reached lies between FallDamagedSpeed and
		// fallspeed.
		Assert.InRange(move.TheFallSpeed, move.FallDamagedSpeed, move.fallspeed);
	}

	[Fact]
	public void FootstepsSoundOfTheGroundWalkedOn() {
		Host();
		foreach (var (ground, x, z) in new[] { ("Concrete", -10, -10), ("Wood", 10, -10), ("Metal", -10, 10), ("Dirt", 10, 10) }) {
			Put(x, z);
			body.audio.Played.Clear();
			Hold(1, out _, "MoveFoward");
			Hold(1, out _, "MoveFoward", "Run");
			// 1 s of walking plus 1 s of running gives 5 or 6 steps, all using the clip prefix of
			// that quarter's ground.
			Assert.InRange(body.audio.Played.Count, 5, 6);
			Assert.All(body.audio.Played, c => Assert.StartsWith(ground + "Step", c.name));
		}
	}

	[Fact]
	public void J15_TouchMovesLooksTurnsAimsAtAnEnemyAndPressesButtons() {
		Host(bots: 1, touch: true);
		var gun = GearsManager.CurrentGear.GetComponent<RifleScript>();
		var enemy = net.GameingPlayer[1].transform;
		body.transform.LookAt(new Vector3(enemy.position.x, 1, enemy.position.z));
		// Holding a finger 2 s on the enemy's screen point fires at it: ammo drops and the bot's
		// health reaches 0 or below.
		Press(Camera.main.WorldToScreenPoint(enemy.position), 2);
		Assert.True(gun.AmmoLeft < gun.fullAmmo);
		Assert.True(net.PlayersHealth[1] <= 0);
		Engine.Frames(2);
		Assert.Equal((int)Actions.IDLE, CharactorControlerNew.ActionNow);

		// The bot stays dead for 10 s; its body lies behind.
		Put(-10, -10);
		// LookAt on the enemy's point mirrored through the player's position turns the player
		// directly away from the bot.
		body.transform.LookAt(2 * body.transform.position - new Vector3(enemy.position.x, 1, enemy.position.z));
		float yaw = body.transform.eulerAngles.y;
		var from = body.transform.position;
		Touches(Finger(0, new Vector2(200, 200), TouchPhase.Began));
		// The left finger dragged 60 px up moves the player forward at walking speed: 3 m in 1 s.
		Touches(Finger(0, new Vector2(200, 260), TouchPhase.Moved));
		Engine.RunFor(1);
		Near(body.transform.forward * 3, body.transform.position - from);
		Touches(Finger(0, new Vector2(200, 260), TouchPhase.Ended));

		Touches(Finger(1, new Vector2(700, 500), TouchPhase.Began));
		Touches(Finger(1, new Vector2(710, 500), TouchPhase.Moved));
		// The right finger dragged 10 px right and held 0.2 s turns the player 25° in all.
		Input.SetTouches(Finger(1, new Vector2(710, 500), TouchPhase.Stationary));
		Engine.RunFor(0.2f);
		Touches(Finger(1, new Vector2(710, 500), TouchPhase.Ended));
		Touches();
		Engine.RunFor(0.5f);
		Assert.Equal(25, Mathf.DeltaAngle(yaw, body.transform.eulerAngles.y), 2);

		var still = Finger(0, new Vector2(200, 200), TouchPhase.Stationary);
		Touches(Finger(0, new Vector2(200, 200), TouchPhase.Began));
		// A tap at (800, 384) while the left finger rests turns it 20 to 24° more, 45 to 49° from
		// the start.
		Touches(Finger(1, new Vector2(800, 384), TouchPhase.Began), still);
		Touches(Finger(1, new Vector2(800, 384), TouchPhase.Ended), still);
		Input.SetTouches(still);
		Engine.RunFor(0.5f);
		Touches(Finger(0, new Vector2(200, 200), TouchPhase.Ended));
		Assert.InRange(Mathf.DeltaAngle(yaw, body.transform.eulerAngles.y), 45, 49);

		Press(Button("Jump"));
		Engine.Frames(10);
		Assert.True(body.transform.position.y > 1.5f);
		Engine.RunFor(1.5f);
		Press(Button("Reload"));
		Engine.RunFor(2.5f);
		Assert.Equal(gun.fullAmmo, gun.AmmoLeft);
		Press(Button("Weapon"));
		Engine.RunFor(0.5f);
		// The Weapon button switches to the shotgun. Firing it for 0.5 s below must leave its
		// RifleScript with fewer than 40 rounds.
		Assert.Equal("Shotgun", GearsManager.CurrentGear.name);
		Press(Button("Aim"));
		Engine.RunFor(0.5f);
		Assert.True(GearsManager.IsAiming);
		Press(Button("Aim"));
		Press(Button("Crouch"));
		Assert.True(move.Crouching);
		Press(Button("Crouch"));
		Press(Button("Fire"), 0.5f);
		Assert.True(GearsManager.CurrentGear.GetComponent<RifleScript>().AmmoLeft < 40);

		Touches(Finger(0, new Vector2(200, 200), TouchPhase.Began), Finger(1, Button("Run"), TouchPhase.Began));
		Touches(Finger(0, new Vector2(200, 300), TouchPhase.Moved), Finger(1, Button("Run"), TouchPhase.Stationary));
		from = body.transform.position;
		Engine.RunFor(0.5f);
		// The Run button held with the stick gives 3 m in 0.5 s, which is 6 m/s.
		Assert.Equal(3, (body.transform.position - from).magnitude, 1);
		Touches(Finger(0, new Vector2(200, 300), TouchPhase.Ended), Finger(1, Button("Run"), TouchPhase.Ended));
		Press(Button("Special"));
		// No SpecialGear preference is saved here, and the Special button throws a grenade.
		Assert.NotNull(GameObject.Find("GrenadeServer(Clone)"));
	}

	[Fact]
	public void TouchFireShootsOnATouchPlatformAndTheFireKeyOnADesktop() {
		// Hosts again for each platform. On touch only the Fire button shoots; on a desktop only
		// the Fire1 key does.
		foreach (bool touch in new[] { true, false }) {
			Host(touch: touch);
			var gun = GearsManager.CurrentGear.GetComponent<RifleScript>();
			Press(Button("Fire"), 0.5f);
			int left = gun.AmmoLeft;
			Assert.Equal(touch, left < gun.fullAmmo);
			Input.Hold("Fire1");
			Engine.RunFor(0.5f);
			Input.Release("Fire1");
			Assert.Equal(touch, gun.AmmoLeft == left);
		}
	}

	[Fact]
	public void TouchStickHasADeadZoneAndItsPadStaysInItsRing() {
		Host(touch: true);
		var pad = body.GetComponent<MobileInput>().movePad.transform;
		Put(-10, -10);
		var from = body.transform.position;
		Touches(Finger(0, new Vector2(200, 200), TouchPhase.Began));
		Touches(Finger(0, new Vector2(220, 200), TouchPhase.Moved));
		Engine.RunFor(0.5f);
		// A 20 px drag is inside the dead zone, so the player does not move.
		Assert.Equal(from, body.transform.position);
		Touches(Finger(0, new Vector2(200, 500), TouchPhase.Moved));
		// Dragging 300 px up leaves the pad 100 px above where the finger went down, at (200, 300)
		// in pixels, given as screen fractions 200/1024 and 300/768.
		Assert.Equal(new Vector3(200f / 1024, 300f / 768, 0), pad.position);
		Engine.RunFor(0.5f);
		// Outside the dead zone the player walks at 3 m/s: 1.5 m in 0.5 s.
		Near(new Vector3(0, 0, 1.5f), body.transform.position - from);
		Touches(Finger(0, new Vector2(200, 500), TouchPhase.Ended));
		// On release the pad moves to (-1, -1), outside the screen's 0 to 1 range.
		Assert.Equal(new Vector3(-1, -1, 0), pad.position);
	}

	[Fact]
	public void J21_SavedSettingsTakeEffectInTheMatch() {
		Host(prefs: () => {
			PlayerPrefs.SetString("UserNameData", "Bea");
			PlayerPrefs.SetInt("RenderData", 0); PlayerPrefs.SetInt("MiniMap", 0);
			PlayerPrefs.SetInt("RealPhysics", 1); PlayerPrefs.SetInt("ExplosionPhysics", 0);
			PlayerPrefs.SetFloat("MouseSensityData", 0.5f); PlayerPrefs.SetInt("BlackScope", 1);
			PlayerPrefs.SetInt("FirstWeapon", 3);
		});
		var cam = Camera.main;
		// RenderData 0 gives vertex-lit rendering, MiniMap 0 hides the minimap, and
		// ExplosionPhysics 0 turns explosion physics off.
		Assert.Equal(RenderingPath.VertexLit, cam.renderingPath);
		Assert.False(miniMap.activeSelf);
		Assert.False(GearsManager.ExplosionPhysices);
		// A saved mouse sensitivity of 0.5 gives a sensitivityX of 5 and a touch RotateSpeed of
		// 0.75.
		Assert.Equal(5, body.GetComponent<MouseLook>().sensitivityX);
		Assert.Equal(0.75f, body.GetComponent<MobileInput>().RotateSpeed);
		Assert.Equal("Bea", OnlineName.StaticUserName);
		Assert.True(Play.Shows("Bea Joined The Game!!"));

		// FirstWeapon 3 starts the player with the sniper, and firing it ejects an active bullet
		// shell.
		Assert.Equal("Sniper", GearsManager.CurrentGear.name);
		Play.Press("Fire1");
		Engine.RunFor(0.1f);
		Assert.Contains(GearsManager.BulletShell, s => s != null && s.activeSelf);
		Engine.RunFor(1);
		int normal = cam.cullingMask;
		Play.Press("Fire2");
		// With BlackScope 1, aiming changes the culling mask and clears only depth.
		Assert.NotEqual(normal, cam.cullingMask);
		Assert.Equal(CameraClearFlags.Depth, cam.clearFlags);
	}
}
