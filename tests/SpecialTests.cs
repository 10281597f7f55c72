/*
 * Checks the special weapons and the bots in a hosted deathmatch. Host saves the SpecialGear
 * preference and sets the lobby statics before the level loads. PressSpecial presses the on-screen
 * special button with a simulated touch. Until here counts game time rather than frames, All finds
 * spawned clones by name, and StandStill parks bots as fixed targets. Index 0 of the network
 * manager's arrays is this host, and bots start at 1.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The special weapon button (grenade or air strike, as the equipment screen saved) and the lobby's bots.</summary>
public class SpecialTests {
	Server_PosRotMapAnim net;
	GameObject body;

	void Host(int bots, int special = 0, int difficulty = 0) {
		Levels.Start(1024, 768, Path.GetTempFileName());
		PlayerPrefs.SetString("UserNameData", "Ann");
		PlayerPrefs.SetInt("SpecialGear", special);
		MenuJoinGame.TotalPlayer = 1; MenuJoinGame.StaticBotNum = bots;
		MenuJoinGame.StaticDifficult = difficulty; MenuJoinGame.DeathMatchTime = 300;
		Network.InitializeServer(4, 25001);
		Engine.LoadLevel("Warehouse-DeathMatch");
		Engine.Frame();
		net = GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
		body = GameObject.FindWithTag("Player");
	}

	/// <summary>A finger on the special weapon button, held past a tap so the view doesn't turn; the time it went down.</summary>
	float PressSpecial() {
		// Aims at the centre of the button's pixel rectangle.
		var r = body.GetComponent<MobileInput>().SpecialWeaponButtom.pixelInset;
		var at = new Vector2(r.x + r.width / 2, r.y + r.height / 2);
		Input.SetTouches(new Touch { fingerId = 0, position = at, phase = TouchPhase.Began });
		Engine.Frame();
		// Read after the Began frame, so a grenade's fuse can be timed from this moment.
		float down = Time.time;
		Input.SetTouches(new Touch { fingerId = 0, position = at, phase = TouchPhase.Stationary });
		Engine.RunFor(0.2f);
		Input.SetTouches(new Touch { fingerId = 0, position = at, phase = TouchPhase.Ended });
		Engine.Frame();
		// Clears the touch list so the ended finger is not reported again.
		Input.SetTouches();
		return down;
	}

	/// <summary>Runs frames until done() holds, at most seconds of game time.</summary>
	static bool Until(System.Func<bool> done, float seconds) {
		// Returns false once Time.time passes the end before done holds.
		for (float end = Time.time + seconds; !done(); Engine.Frame()) if (Time.time > end) return false;
		return true;
	}

	static void Click(Vector3 at) { Input.mousePosition = at; Play.Press("mouse 0"); }
	static GameObject[] All(string name) { return GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == name).ToArray(); }
	Vector3 Ahead(float metres) { return body.transform.position + body.transform.forward * metres; }

	/// <summary>Bots stand where put: their bodies off, their avatars still following them.</summary>
	void StandStill(params Vector3[] places) {
		for (int i = 0; i < places.Length; i++) {
			// Bot i+1, because slot 0 is the host.
			net.BotPlayer[i + 1].SetActive(false);
			net.BotPlayer[i + 1].transform.position = places[i];
		}
		Engine.RunFor(0.5f);
	}

	[Fact]
	public void J12_GrenadeFliesExplodesAfterItsFuseHurtsPushesAndGoes() {
		Host(1);
		Engine.RunFor(1);
		var gears = GameObject.FindWithTag("GearManager").GetComponent<GearsManager>();
		// The bot is parked 8.9 m straight ahead.
		StandStill(Ahead(8.9f));
		float thrown = PressSpecial();
		var first = All("GrenadeServer(Clone)").Single();
		var fuse = first.GetComponent<GrenadeExplode>().DelayTime;
		// The grenade leaves at 15 along z. The held gear hides during the throw and is back 0.4 s
		// later.
		Assert.Equal(15, first.rigidbody.velocity.z, 0.01f);
		Assert.False(gears.gear[gears.GearUsing].activeSelf);
		Engine.RunFor(0.4f);
		Assert.True(gears.gear[gears.GearUsing].activeSelf);
		PressSpecial();
		var second = All("GrenadeServer(Clone)").Single(g => g != first);
		// Runs to 0.1 s before the first fuse ends, that is thrown + fuse - 0.1 - now. At that
		// point both grenades lie within 0.5 m of each other, nothing has exploded and the bot
		// still has 200.
		Engine.RunFor(thrown + fuse - 0.1f - Time.time);
		float gap = Vector3.Distance(first.transform.position, second.transform.position);
		Assert.True(gap < 0.5f);
		Assert.Empty(All("Explosion(Clone)"));
		Assert.Equal(200, net.PlayersHealth[1]);
		Engine.RunFor(0.3f);
		// 0.3 s later there is one explosion, the bot has lost 100 and the grenades have been
		// pushed apart.
		Assert.Single(All("Explosion(Clone)"));
		Assert.False(first.renderer.enabled);
		Assert.Equal(100, net.PlayersHealth[1]);
		Assert.True(Vector3.Distance(first.transform.position, second.transform.position) > gap);
		Engine.RunFor(2.5f);
		// 2.5 s on, the first grenade is gone.
		Assert.True(first == null);
		// Each explosion's own effect (CreateExplodeEffect) outlives it by a second.
		Assert.Empty(All("Explosion(Clone)"));
		Assert.Equal(2, All("ExplosionEffect(Clone)").Length);
		Engine.RunFor(0.5f);
		Assert.Single(All("ExplosionEffect(Clone)"));
	}

	[Fact]
	public void J13_AirStrikeFromTheSkyCameraHitsWhereMarkedAndReturns() {
		Host(1, special: 1);
		Engine.RunFor(1);
		var eye = net.SkyEyeObj;
		var sky = eye.GetComponent<SkyEye>();
		var bot = net.BotPlayer[1];
		// The bot stands 8 m ahead as the target.
		bot.transform.position = Ahead(8);
		PressSpecial();
		// The button fades the screen and locks movement. 2 s later the sky camera is on and the
		// body off, the Fire and Exit buttons show, and the cursor is free.
		Assert.True(Play.Shows("Fade"));
		Assert.True(CharactorControlerNew.PlayerMovementLocked);
		Engine.RunFor(2);
		Assert.True(eye.activeSelf);
		Assert.False(body.activeSelf);
		Assert.True(sky.FireButtom.gameObject.activeSelf && sky.ExitButtom.gameObject.activeSelf);
		Assert.False(Screen.lockCursor);
		// Escape leaves the sky camera; 2.2 s later the body is back, movement is unlocked and the
		// fade is gone.
		Play.Press("escape");
		Engine.RunFor(2.2f);
		Assert.False(eye.activeSelf);
		Assert.True(body.activeSelf);
		Assert.False(CharactorControlerNew.PlayerMovementLocked);
		Assert.False(Play.Shows("Fade"));

		// A second strike comes 30 s later.
		Engine.RunFor(30);
		PressSpecial();
		Engine.RunFor(2.2f);
		var from = eye.transform.position;
		Input.Hold("d"); Engine.RunFor(0.5f); Input.Release("d");
		Input.Hold("space"); Engine.Frames(10); Input.Release("space");
		// Holding d for 0.5 s moves the sky camera more than 2.5 m in x, and space held for 10
		// frames zooms the field of view to 20.
		Assert.True(eye.transform.position.x > from.x + 2.5f);
		Assert.Equal(20, eye.camera.fieldOfView);
		// Clicking the bot's screen point marks a target within 1.2 m of it.
		Click(eye.camera.WorldToScreenPoint(bot.transform.position));
		Assert.True(sky.Selected);
		Assert.True(Vector3.Distance(sky.Target, bot.transform.position) < 1.2f);
		var fire = sky.FireButtom.pixelInset;
		// A click 10 px inside the Fire button's corner launches one real missile and
		// NumberOfmissle others.
		Click(new Vector3(fire.x + 10, fire.y + 10));
		Assert.Single(All("RealMissile(Clone)"));
		Assert.Equal(sky.NumberOfmissle, All("Missile(Clone)").Length);
		Engine.RunFor(2.5f);
		Assert.True(body.activeSelf);
		// 2.5 s later the player is back, the bot has lost 100 and the main camera has played the
		// exploasion clip. 2 s more and the sky camera and the real missile are gone.
		Assert.Equal(100, net.PlayersHealth[1]);
		Assert.Contains("exploasion", GameObject.FindWithTag("MainCameraRoot").animation.Played);
		Engine.RunFor(2);
		Assert.False(eye.activeSelf);
		Assert.Empty(All("RealMissile(Clone)"));
	}

	[Fact]
	public void SpecialButtonRunsTheGearTheEquipmentScreenSaved() {
		Host(0);
		Engine.RunFor(1);
		PressSpecial();
		// With SpecialGear 0 the button throws a grenade, with no fade.
		Assert.Single(All("GrenadeServer(Clone)"));
		Assert.False(Play.Shows("Fade"));
		// Changing the preference mid-match switches the next press to the air strike: no new
		// grenade appears, and the fade shows.
		PlayerPrefs.SetInt("SpecialGear", 1);
		Engine.RunFor(1);
		PressSpecial();
		Assert.Single(All("GrenadeServer(Clone)"));
		Assert.True(Play.Shows("Fade"));
		Engine.RunFor(2);
		// Leaves the sky camera so movement is unlocked again.
		Play.Press("escape");
		Engine.RunFor(2.2f);
		Assert.False(CharactorControlerNew.PlayerMovementLocked);
	}

	[Fact]
	public void J20_BotsCloseInShootDieAndComeBack() {
		Host(1, difficulty: 2);
		var bot = net.BotPlayer[1];
		var ai = bot.GetComponent<AIMutipleyer>();
		var avatar = net.GameingPlayer[1];
		// Opposite corners are 30 m apart on each axis, about 42.4 m, so being under 40 m after 2
		// s shows the bot closed in.
		body.transform.position = new Vector3(-15, 1.05f, -15);
		bot.transform.position = new Vector3(15, 1.05f, 15);
		Engine.RunFor(2);
		Assert.Same(net.GameingPlayer[0], ai.Enemy);
		Assert.Equal((int)Actions.WALKFOWARD, ai.AnimStatus);
		Assert.True(Vector3.Distance(bot.transform.position, body.transform.position) < 40);
		Assert.True(Vector3.Distance(bot.transform.position, avatar.transform.position) < 0.5f);
		// The bot's avatar follows within 0.5 m and plays the bot's animation.
		Assert.Equal(ai.AnimStatus, avatar.GetComponent<AnimPosRotSycrozine>().AnimID);

		// Within 60 s the bot starts hitting. It fires while standing, from 15 m up to
		// AttackRange, and each loss at difficulty 2 is a multiple of 12.
		Assert.True(Until(() => net.PlayersHealth[0] < 200, 60));
		Assert.Equal((int)Actions.IDLEFIRING, ai.AnimStatus);
		Assert.InRange(Vector3.Distance(bot.transform.position, body.transform.position), 15, ai.AttackRange);
		Assert.Equal(0, (200 - net.PlayersHealth[0]) % 12);

		// The player walks up to it and shoots it down with the rifle.
		body.transform.position = bot.transform.position + bot.transform.forward * 5;
		// The player is placed 5 m in front of the bot and turned to face it; 0.5 s lets the aim
		// settle.
		var to = bot.transform.position - body.transform.position;
		body.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
		Engine.RunFor(0.5f);
		Input.Hold("Fire1");
		Assert.True(Until(() => ai.Dead, 5));
		Input.Release("Fire1");
		Engine.RunFor(0.2f);
		// The kill and the death are counted, the kill message runs from the host's name to the
		// bot's name, and a dead-soldier body of either team is left behind.
		Assert.Equal(1, net.PlayerKilled[0]);
		Assert.Equal(1, net.PlayerDead[1]);
		Assert.Contains(net.DieMessage, m => m.StartsWith("Ann ") && m.EndsWith(" " + net.PlayerName[1]));
		Assert.Equal((int)Actions.DEATH, avatar.GetComponent<AnimPosRotSycrozine>().AnimID);
		Assert.NotEmpty(All("SoldierBlueDead(Clone)").Concat(All("SoldierRedDead(Clone)")));

		// After LiveRestoreTime the bot is back with 200 health, on a RebornPoint.
		Engine.RunFor(net.LiveRestoreTime);
		Assert.False(ai.Dead);
		Assert.Equal(200, net.PlayersHealth[1]);
		Assert.Contains(GameObject.FindGameObjectsWithTag("RebornPoint"), p => Vector3.Distance(p.transform.position, bot.transform.position) < 1);
	}

	[Fact]
	public void GrenadeAndMissileDamageFallOffWithDistance() {
		Host(5);
		var grenade = new Vector3(0, 0.5f, 0);
		var missile = new Vector3(0, 0, -8);
		// Avatars are 0.8 wide: each bounds edge is 1, 3 or 6 m from the grenade, 2 or 5.5 m from the missile.
		StandStill(new Vector3(1.4f, 1.05f, 0), new Vector3(-3.4f, 1.05f, 0), new Vector3(0, 1.05f, 6.4f), new Vector3(2.4f, 1.05f, -8), new Vector3(-5.9f, 1.05f, -8));
		// Launches the grenade as player 0, at the origin 0.5 m up.
		net.GrenateLaunch(0, grenade, Vector3.forward);
		Engine.RunFor(5.2f);
		// Losses by bounds-edge distance from the grenade: 80 at 1 m, 40 at 3 m, 0 at 6 m. Bot 1
		// at x 1.4 has its edge at 1.4 - 0.4 = 1.0 m.
		Hurt(80, 40, 0, 0, 0);
		net.SkyEyeNetWorkLaunch(missile);
		Engine.RunFor(2);
		// The missile adds only to bot 4, whose edge is 2.4 - 0.4 = 2 m away, costing it 60. Bot
		// 5's edge is 5.5 m away and it loses nothing.
		Hurt(80, 40, 0, 60, 0);
	}

	/// <summary>Each bot's loss, the game truncating the fraction.</summary>
	void Hurt(params int[] damage) {
		// Bots start at 200 health, so an expected 80 passes as a loss of 79 or 80.
		for (int i = 0; i < damage.Length; i++) Assert.InRange(200 - net.PlayersHealth[i + 1], damage[i] - 1, damage[i]);
	}

	[Fact]
	public void BotDifficultyPicksItsDamageAndSpread() {
		// Difficulty 4 hits for 25 and difficulty 0 for 4.
		foreach (var (difficulty, damage) in new[] { (4, 25), (0, 4) }) {
			Host(1, difficulty: difficulty);
			var bot = net.BotPlayer[1];
			var rifle = (RifleScript_AI)bot.GetComponentInChildren(typeof(RifleScript_AI));
			// Puts the bot 15 m from the player along z, on the side toward z = 0.
			bot.transform.position = body.transform.position + new Vector3(0, 0, body.transform.position.z > 0 ? -15 : 15);
			Engine.RunFor(1.5f);
			float health = net.PlayersHealth[0];
			int ammo = rifle.AmmoLeft;
			// At difficulty 4 every shot in 2.5 s hits, so the loss is shots times 25. At
			// difficulty 0, at most one shot in four hits over 10 s.
			Engine.RunFor(difficulty == 4 ? 2.5f : 10);
			int shots = ammo - rifle.AmmoLeft;
			float lost = health - net.PlayersHealth[0];
			// The loss is a whole number of hits.
			Assert.Equal(0, lost % damage);
			if (difficulty == 4) Assert.Equal(shots * damage, lost);
			else Assert.InRange(lost / damage, 0, shots / 4);
		}
	}
}
