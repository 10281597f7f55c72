/*
 * Drives the zombie-survival and treasure-collection modes end to end from one hosting peer. Host
 * writes the lobby statics, starts a server and loads the level. Face, WalkTo and Until then steer
 * the player and advance frames until a condition holds. Each test reads game state from the
 * network manager's Server_PosRotMapAnim and its sibling components (ZombieManager,
 * ZombieSurvive), and reads the HUD through Play.Shows. Host must run first, because every helper
 * uses the net and body fields it sets.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests {
	/// <summary>
	/// The network manager's component, set by Host. Its per-player arrays put this host at index
	/// 0, because Host allows one player and no bots.
	/// </summary>
	Server_PosRotMapAnim net;
	GameObject body;

	/// <summary>This peer alone hosts the level at the lobby's difficulty, one frame in.</summary>
	void Host(string level, int difficulty = 1) {
		Levels.Start(1024, 768, Path.GetTempFileName());
		PlayerPrefs.SetString("UserNameData", "Ann");
		MenuJoinGame.TotalPlayer = 1; MenuJoinGame.StaticBotNum = 0;
		// This is written before the level loads. DifficultyScalesEveryZombieTableOnce shows 0 and
		// 3 give different tables, and the default 1 gives the zombies in J17 100 health.
		ZombieSurvive.DifficultyModeSet = difficulty;
		Network.InitializeServer(1, 25001, false);
		Engine.LoadLevel(level);
		// One frame lets the level's objects start, so the tagged objects looked up below exist.
		Engine.Frame();
		net = GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
		body = GameObject.FindWithTag("Player");
	}

	/// <summary>Turns the player (and the camera up or down) to face a point.</summary>
	void Face(Vector3 point) {
		// d is measured from the body and c from the camera, so the pitch is aimed from the eye
		// rather than from the feet.
		Vector3 d = point - body.transform.position, c = point - Camera.main.transform.position;
		// Yaw only: zeroing the vertical part keeps the body upright.
		body.transform.rotation = Quaternion.LookRotation(new Vector3(d.x, 0, d.z));
		// Pitch is the angle above the horizontal, atan2(height, ground distance), negated because
		// a positive x rotation tilts the view down. A point 1 m higher and 1 m away gives
		// atan2(1, 1) = 45°, so the pivot turns to -45°.
		GameObject.Find("CameraPivot").transform.localRotation = Quaternion.Euler(-Mathf.Atan2(c.y, new Vector3(c.x, 0, c.z).magnitude) * Mathf.Rad2Deg, 0, 0);
	}

	/// <summary>
	/// Walks toward a point until within 0.2 m on the ground plane, giving up after 900 frames. It
	/// re-aims every frame because the direction changes as the body moves, then releases the key
	/// and runs one more frame so the player has stopped before the caller checks anything.
	/// </summary>
	void WalkTo(Vector3 to) {
		for (int f = 0; f < 900; f++) {
			Vector3 d = to - body.transform.position;
			if (new Vector3(d.x, 0, d.z).magnitude < 0.2f) break;
			Face(to);
			Input.Hold("MoveFoward");
			Engine.Frame();
		}
		Input.Release("MoveFoward");
		Engine.Frame();
	}

	static bool Until(Func<bool> done, float seconds) {
		// Allows at most seconds * 60 frames, so 5 s is 300 frames. done runs before every frame,
		// so a lambda can also steer the player, as the firing loop in J17 does.
		for (int f = 0; f < seconds * 60 && !done(); f++) Engine.Frame();
		// Checked once more so that a condition met on the last frame still counts.
		return done();
	}

	[Fact]
	public void J17_ZombiesChaseHitAndDieForScoreUntilAllPlayersAreDead() {
		Host("Warehouse-Zombie");
		var zombies = net.GetComponent<ZombieManager>();
		var survive = net.GetComponent<ZombieSurvive>();
		Engine.RunFor(1.5f);
		// After 1.5 s both the round banner and the HUD counter read round 1.
		Assert.True(Play.Shows("Round 1"));
		Assert.True(Play.Shows("Round :1"));

		Assert.True(Until(() => zombies.Zombies[0] != null, 5));
		var zombie = zombies.Zombies[0];
		var ai = zombie.GetComponent<ZombieAI>();
		// At the default difficulty a new zombie has 100 health and deals 10 per hit.
		Assert.Equal(100, zombies.ZombiesBlood[0]);
		Assert.Equal(10, ai.Damage);
		// It spawns exactly on one of the manager's BornLoc points.
		Assert.Contains(zombies.BornLoc, p => p.position == zombie.transform.position);
		Engine.RunFor(1.5f);
		// Target 0 is this host's player, the only one.
		Assert.Equal(0, ai.EnemyID);
		float far = Vector3.Distance(zombie.transform.position, body.transform.position);
		Engine.RunFor(2);
		// Chasing: over 2 s the gap must shrink by more than 2 m.
		Assert.True(Vector3.Distance(zombie.transform.position, body.transform.position) < far - 2);

		// The player shoots it with the rifle until it falls.
		Assert.True(Until(() => {
			// Re-aimed every frame because the zombie keeps moving. Fire1 stays held until
			// ZBAlive[0] turns false, which must happen within 15 s.
			Face(zombie.transform.position);
			Input.Hold("Fire1");
			return !zombies.ZBAlive[0];
		}, 15));
		Input.Release("Fire1");
		// The dead zombie's slot is cleared at once, but its body stays in the scene until
		// BodyDestroyTime has passed. Unity's overloaded == then reports the destroyed object as
		// null.
		Assert.Null(zombies.Zombies[0]);
		Assert.Equal(1, ZombieManager.TotalDeathZombie);
		// One kill is worth 50 in round 1 at this difficulty.
		Assert.Equal(50, net.Score[0]);
		// One frame so the HUD draws the score popup.
		Engine.Frame();
		Assert.True(Play.Shows("+50"));
		Assert.True(Play.Shows("Score: 50"));
		Engine.RunFor(ai.BodyDestroyTime);
		Assert.True(zombie == null);

		// The others reach the player and hit until nobody is left standing.
		Assert.True(Until(() => net.PlayersHealth[0] < net.FullHealth, 30));
		// After the other zombies land a hit, at least one must be in its attack animation
		// (AnimateID 1) within 1.2 m of the player.
		Assert.Contains(zombies.Zombies, z => z != null && z.GetComponent<ZombieAI>().AnimateID == 1 && Vector3.Distance(z.transform.position, body.transform.position) <= 1.2f);
		// The player no longer shoots, so the game must end within 60 s.
		Assert.True(Until(() => survive.GameEnd, 60));
		Engine.Frame();
		// Collects the text drawn in the game-over window, using the window title exactly as the
		// game spells it.
		var over = GUI.Drawn.Where(i => i.Window == "Gane Over").Select(i => i.Text).ToArray();
		Assert.Contains("Ann : 50", over);
		Assert.Contains("Total Score : 50", over);
		Assert.Contains("1 Zombies was Sacrificed ...", over);
		// The round reached is read from the game, because it depends on how long the player
		// lasted.
		Assert.Contains("You Have Made " + survive.Round + " Rounds", over);
		Assert.True(GameObject.Find("UperCamera").activeSelf);
	}

	[Fact]
	public void J18_TreasureDropsCountsDownLandsAndGoesToWhoWalksIn() {
		Host("Warehouse-Collection");
		// The first treasure appears within 3.5 s.
		Assert.True(Until(() => GameObject.Find("Treasure(Clone)") != null, 3.5f));
		var treasure = GameObject.Find("Treasure(Clone)");
		var text = treasure.transform.Find("Countdown").GetComponent<TextMesh>();
		Engine.Frame();
		Assert.True(Play.Shows("Target emerged! "));
		// The countdown starts at 15 while the treasure is still in the air.
		Assert.Equal("15", text.text);
		var place = treasure.transform.position;
		// It drops from more than 90 units straight above one of the RebornPoint markers, at the
		// same x and z.
		Assert.Contains(GameObject.FindGameObjectsWithTag("RebornPoint"), p => p.transform.position.x == place.x && p.transform.position.z == place.z && place.y > p.transform.position.y + 90);

		// Out of the way of the drop, then wait for it to land and count down.
		WalkTo(Vector3.zero);
		// By the time the walk ends, the banner is gone and the treasure has landed: it is
		// kinematic, resting at y 0.3 to two decimals, with its Ruby effect not emitting.
		Assert.False(Play.Shows("Target emerged! "));
		Assert.True(treasure.rigidbody.isKinematic);
		Assert.Equal(0.3f, treasure.transform.position.y, 2);
		Assert.False(treasure.transform.Find("Ruby").particleEmitter.emit);
		// Within 12 s the countdown runs from 15 down to "R". Only after that does walking in
		// collect it; TreasureTouchedBeforeTheCountdownEndsStays checks the earlier case.
		Assert.True(Until(() => text.text == "R", 12));

		WalkTo(treasure.transform.position);
		// Collecting destroys the treasure and gives 300 to the player who walked in.
		Assert.True(treasure == null);
		Assert.Equal(300, net.Score[0]);
		Engine.Frame();
		Assert.True(Play.Shows("+300"));
		Assert.True(Play.Shows("Ann Got The Target!"));
	}

	[Fact]
	public void LobbyZombieDifficultyHoldsAfterALookAtPractice() {
		// Goes through the real menus rather than setting statics, so it needs the network the
		// lobby announces on.
		Play.RequirePrivateNetwork();
		Levels.Start(1024, 768, Path.GetTempFileName());
		Engine.Frame();
		// Opens and leaves Practice before hosting, with two frames per click so each screen can
		// change.
		foreach (var button in new[] { "Practice", "Back", "Multiplayer", "Host" }) { GUI.Click(button); Engine.Frames(2); }
		Assert.True(Peer.Until(() => Play.Shows("Player : Ready!")));
		// One step right in the Seting window selects Normal.
		GUI.Click(">", "Seting");
		Engine.Frame();
		Assert.True(Play.Shows("Normal"));
		GUI.Click("Start");
		Engine.Frames(2);
		var zombies = GameObject.FindWithTag("NetWorkManager").GetComponent<ZombieManager>();
		Assert.True(Until(() => zombies.Zombies[0] != null, 5));
		// Normal chosen in the lobby must give the same 100 health as DifficultyModeSet 1 in J17,
		// even after Practice was visited.
		Assert.Equal(100, zombies.ZombiesBlood[0]);
	}

	[Fact]
	public void DifficultyScalesEveryZombieTableOnce() {
		Host("Warehouse-Zombie", 3);
		var hell = net.GetComponent<ZombieSurvive>();
		// There are five entries per table. At difficulty 3 the spawn times fall by 0.375 s a
		// step, from 4 to 2.5.
		Assert.Equal(new[] { 200, 300, 400, 600, 800 }, hell.ZBHealth);
		Assert.Equal(new[] { 35, 45, 55, 65, 75 }, hell.ZBDamage);
		Assert.Equal(new[] { 200, 240, 320, 400, 480 }, hell.ZBPrice);
		Assert.Equal(new[] { 3000, 4500, 6000, 9000, 12000 }, hell.BossZBHealth);
		Assert.Equal(new[] { 90, 110, 130, 150, 190 }, hell.BossZBDamage);
		Assert.Equal(new[] { 1000, 1200, 1600, 2000, 2400 }, hell.BossZBPrice);
		Assert.Equal(new[] { 4f, 3.625f, 3.25f, 2.875f, 2.5f }, hell.ZBSpawnRate);
		var zombies = net.GetComponent<ZombieManager>();
		// The manager takes the first entry of each table: 200 health, 35 damage, a 4 s spawn time
		// and a price of 200, with at most 6 zombies.
		Assert.Equal((200, 35, 4f, 200, 6), (zombies.DefaultFullBlood, zombies.ZombieDamage, zombies.SpawnRate, zombies.DefaultZbPrice, zombies.MaxZombieNum));
		Assert.True(Until(() => zombies.Zombies[0] != null, 5));
		// The spawned zombie carries exactly those table values, so nothing scales them a second
		// time at spawn.
		Assert.Equal(200, zombies.ZombiesBlood[0]);
		Assert.Equal(35, zombies.Zombies[0].GetComponent<ZombieAI>().Damage);

		// Hosts again within the same test at difficulty 0. There the spawn times fall by 0.5 s a
		// step, from 4 to 2.
		Host("Warehouse-Zombie", 0);
		var easy = net.GetComponent<ZombieSurvive>();
		Assert.Equal(new[] { 60, 90, 120, 180, 240 }, easy.ZBHealth);
		Assert.Equal(new[] { 3, 4, 6, 7, 9 }, easy.ZBDamage);
		Assert.Equal(new[] { 30, 36, 48, 60, 72 }, easy.ZBPrice);
		Assert.Equal(new[] { 9, 12, 15, 18, 24 }, easy.BossZBDamage);
		Assert.Equal(new[] { 4f, 3.5f, 3, 2.5f, 2 }, easy.ZBSpawnRate);
	}

	[Fact]
	public void RoundsBringBossesHarderZombiesAndMessages() {
		Host("Warehouse-Zombie");
		var survive = net.GetComponent<ZombieSurvive>();
		var zombies = net.GetComponent<ZombieManager>();
		// Rounds are cut to 5 s, so each Until below waits at most 8 s for the next round.
		survive.RoundTime = 5;
		Assert.True(Until(() => survive.Round == 2, 8));
		// Round 2 still uses the first table entry and has no boss.
		Assert.Equal(0, survive.ZBDifficultty);
		Assert.DoesNotContain(zombies.Zombies, z => z != null && z.name == "BossZombie(Clone)");

		Assert.True(Until(() => survive.Round == 3, 8));
		Engine.Frame();
		Assert.True(Play.Shows("Round 3"));
		Assert.True(Play.Shows("OMG!!! The BOSS is COMING!!"));
		Assert.Equal(1, survive.ZBDifficultty);
		// From round 3 the manager uses entry 1: 150 health, 15 damage, 3.5 s spawns, a price of
		// 60 and up to 8 zombies. The boss gets 1500 health and 40 damage.
		Assert.Equal((150, 15, 3.5f, 60, 8), (zombies.DefaultFullBlood, zombies.ZombieDamage, zombies.SpawnRate, zombies.DefaultZbPrice, zombies.MaxZombieNum));
		int boss = Array.FindIndex(zombies.Zombies, z => z != null && z.name == "BossZombie(Clone)");
		Assert.Equal(1500, zombies.ZombiesBlood[boss]);
		Assert.Equal(40, zombies.Zombies[boss].GetComponent<ZombieAI>().Damage);

		Assert.True(Until(() => survive.Round == 4, 8));
		Engine.Frame();
		Assert.True(Play.Shows("It's Just The Beggining....."));
		Assert.True(Until(() => survive.Round == 5, 8));
		Engine.Frame();
		Assert.True(Play.Shows("Ammo Box Is On The Way. "));
		// Round 5 still has exactly one boss alive.
		Assert.Equal(1, zombies.Zombies.Count(z => z != null && z.name == "BossZombie(Clone)"));
	}

	[Fact]
	public void TreasureTouchedBeforeTheCountdownEndsStays() {
		Host("Warehouse-Collection");
		Assert.True(Until(() => GameObject.Find("Treasure(Clone)") != null, 3.5f));
		var treasure = GameObject.Find("Treasure(Clone)");
		var script = treasure.GetComponent<CollectionmodePrefabscript>();
		WalkTo(Vector3.zero);
		// Waits until the treasure's collider is a trigger, then walks in straight away.
		Assert.True(Until(() => treasure.collider.isTrigger, 3));
		WalkTo(treasure.transform.position);
		// A LeftTime from 1 to 9 shows the countdown from 15 is still running. The treasure stays
		// and no score is given.
		Assert.InRange(script.LeftTime, 1, 9);
		Assert.True(treasure != null);
		Assert.Equal(0, net.Score[0]);
		Assert.False(Play.Shows("Ann Got The Target!"));
	}
}
