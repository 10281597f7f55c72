using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests {
	Server_PosRotMapAnim net;
	GameObject body;
	GearsManager gears;

	/// <summary>This peer alone hosts the deathmatch with bots, the given preferences saved first; two seconds in, the avatars placed and the weapon drawn.</summary>
	void Host(int bots, params (string key, int value)[] prefs) {
		Levels.Start(1024, 768, Path.GetTempFileName());
		PlayerPrefs.SetString("UserNameData", "Ann");
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		MenuJoinGame.TotalPlayer = 1; MenuJoinGame.StaticBotNum = bots;
		MenuJoinGame.StaticDifficult = 0; MenuJoinGame.DeathMatchTime = 300;
		Network.InitializeServer(4, 25001);
		Engine.LoadLevel("Warehouse-DeathMatch");
		Engine.RunFor(2);
		net = GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
		body = GameObject.FindWithTag("Player");
		gears = GameObject.FindWithTag("GearManager").GetComponent<GearsManager>();
	}

	RifleScript Held { get { return gears.gear[gears.GearUsing].GetComponent<RifleScript>(); } }

	/// <summary>Turns the player (and the camera up or down) to face a point.</summary>
	void Face(Vector3 point) {
		Vector3 d = point - body.transform.position, c = point - Camera.main.transform.position;
		body.transform.rotation = Quaternion.LookRotation(new Vector3(d.x, 0, d.z));
		GameObject.Find("CameraPivot").transform.localRotation = Quaternion.Euler(-Mathf.Atan2(c.y, new Vector3(c.x, 0, c.z).magnitude) * Mathf.Rad2Deg, 0, 0);
	}

	static bool Until(Func<bool> done, float seconds) {
		for (int f = 0; f < seconds * 60 && !done(); f++) Engine.Frame();
		return done();
	}

	static bool Shows(params string[] texts) { return texts.All(Play.Shows); }
	static bool AtRebornPoint(GameObject go) { return GameObject.FindGameObjectsWithTag("RebornPoint").Any(p => Vector3.Distance(p.transform.position, go.transform.position) < 0.1f); }

	[Fact]
	public void J8_ShootingAnotherPlayerKillsScoresAndRestores() {
		Host(1, ("RealPhysics", 1));
		var avatar = net.GameingPlayer[1];
		var muzzle = avatar.GetComponentInChildren(typeof(FlashSycro)) as FlashSycro;
		var blood = GameObject.FindWithTag("ParticleNet").GetComponent<ParticleNet>().Bloodcache;
		body.transform.position = avatar.transform.position + new Vector3(0, 0, -4);
		bool flashed = false, botFlashed = false, shelled = false;
		float first = -1;
		Input.Hold("Fire1");
		Assert.True(Until(() => {
			Face(avatar.transform.position);
			flashed |= Held.GunFlash.renderer.enabled;
			botFlashed |= muzzle.WeaponMuzzle[muzzle.CurrentWeaponID].renderer.enabled;
			shelled |= GearsManager.BulletShell[0].activeSelf && GearsManager.BulletShell[0].rigidbody.velocity != Vector3.zero;
			if (first < 0 && net.PlayersHealth[1] < net.FullHealth) {
				first = Time.time;
				Assert.Equal(175, net.PlayersHealth[1]);
			}
			return net.PlayersHealth[1] <= 0;
		}, 3));
		Input.Release("Fire1");
		float killed = Time.time;
		// Eight rounds of 25 at one per fireRate (0.1 s, a frame more as the clock falls).
		Assert.Equal(22, Held.AmmoLeft);
		Assert.InRange(killed - first, 0.7f, 0.85f);
		// Blood at each of the eight hits (the bot's hits on Ann bleed too).
		Assert.Equal(8, blood.Count(b => b.particleEmitter.Emitted == 1 && Vector3.Distance(b.transform.position, avatar.transform.position) < 1));
		Assert.True(flashed && botFlashed && shelled);

		Engine.Frame();
		Assert.Contains(net.DieRandom, verb => Play.Shows("Ann " + verb + " " + net.PlayerName[1]));
		Assert.Equal((1, 1, 300, 500), (net.PlayerKilled[0], net.PlayerDead[1], net.Score[0], net.PlayerPrice[0]));
		Assert.True(Shows("Score: 300", "+300"));

		Assert.True(Until(() => net.PlayersHealth[1] == net.FullHealth, 11));
		Assert.InRange(Time.time - killed, net.LiveRestoreTime - 0.1f, net.LiveRestoreTime + 0.1f);
		Assert.True(AtRebornPoint(net.BotPlayer[1]));
		Assert.False(net.BotPlayer[1].GetComponent<AIMutipleyer>().Dead);
	}

	[Fact]
	public void J9_ReloadFillsTheMagazineFromTheReserve() {
		Host(0);
		Input.Hold("Fire1");
		Assert.True(Until(() => Held.AmmoLeft == 0, 5));
		Engine.Frame();
		Input.Release("Fire1");
		Assert.True(RifleScript.Loading);
		Engine.RunFor(2.6f);
		Assert.Equal((30, 90), (Held.AmmoLeft, Held.TotalAmmo));

		Input.Hold("Fire1");
		Engine.Frames(20);
		Input.Release("Fire1");
		int spent = 30 - Held.AmmoLeft;
		Assert.InRange(spent, 2, 4);
		Play.Press("Reload");
		Engine.RunFor(2.6f);
		Assert.Equal((30, 90 - spent), (Held.AmmoLeft, Held.TotalAmmo));
		Assert.True(Shows("Rifle", "30", "/", "ammo: " + (90 - spent)));

		Play.Press("2");
		Engine.RunFor(0.6f);
		Assert.True(Shows("Shotgun", "8", "/", "ammo: 16"));
		Input.Hold("Fire1");
		Engine.Frame();
		Input.Release("Fire1");
		Engine.Frames(3);
		Assert.Equal(35, Held.AmmoLeft);
		Assert.True(Shows("7", "/", "8"));
	}

	[Fact]
	public void J10_AimingDownTheSights() {
		Host(0, ("SecondWeapon", 3), ("BlackScope", 1));
		var cam = Camera.main;
		var lookX = body.GetComponent<MouseLook>();
		var lookY = GameObject.Find("CameraPivot").GetComponent<MouseLook>();
		Assert.Equal((2f, 2f), (lookX.sensitivityX, lookY.sensitivityY));
		Play.Press("Fire2");
		Engine.RunFor(0.6f);
		Assert.InRange(cam.fieldOfView, 39.9f, 40.1f);
		Assert.Equal((1f, 1f, 0.5f), (lookX.sensitivityX, lookY.sensitivityY, Held.accuracy));
		Assert.True(Vector3.Distance(new Vector3(0, -0.2f, -0.2f), Held.Anim.transform.localPosition) < 0.01f);
		Assert.False(Play.Shows("Crosshair"));

		Play.Press("Fire2");
		Engine.RunFor(0.6f);
		Assert.InRange(cam.fieldOfView, 59.9f, 60.1f);
		Assert.Equal((2f, 2f, 2f), (lookX.sensitivityX, lookY.sensitivityY, Held.accuracy));
		Assert.True(Held.Anim.transform.localPosition.magnitude < 0.01f);
		Assert.True(Play.Shows("Crosshair"));

		Play.Press("Fire2");
		Play.Press("2");
		Engine.RunFor(0.6f);
		Assert.Equal("Sniper", Held.WeaponName);
		Assert.Equal((2f, 2f), (lookX.sensitivityX, lookY.sensitivityY));
		Play.Press("Fire2");
		Engine.RunFor(0.6f);
		Assert.InRange(cam.fieldOfView, 14.9f, 15.1f);
		Assert.Equal((212992, CameraClearFlags.Depth), (cam.cullingMask, cam.clearFlags));
		Play.Press("Fire2");
		Assert.Equal((-1377537, CameraClearFlags.Skybox), (cam.cullingMask, cam.clearFlags));
	}

	[Fact]
	public void J11_SwitchingAndPickingUpWeapons() {
		// Ann hosts from the lobby, Joe joins from a second game process and Ann starts the match.
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe")) {
			GUI.Click("Start");
			Engine.Frames(2);
			net = GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
			Assert.True(Peer.Until(() => Server_PosRotMapAnim.StartGame && net.GameingPlayer[1] != null));
			Peer.Until(() => false, 2);
			body = GameObject.FindWithTag("Player");
			gears = GameObject.FindWithTag("GearManager").GetComponent<GearsManager>();

			Func<string> held = () => gears.gear[gears.GearUsing].name;
			Assert.Equal(("Rifle", 1), (held(), gears.GearUsingID));
			Play.Press("2");
			Assert.Equal(("Shotgun", 2), (held(), gears.GearUsingID));
			Assert.False(gears.totalgearID[1].activeSelf);
			Assert.True(gears.totalgearID[2].activeSelf);
			Input.SetAxis("Mouse ScrollWheel", -1);
			Engine.Frame();
			Input.SetAxis("Mouse ScrollWheel", 0);
			Assert.Equal("Rifle", held());
			Input.SetAxis("Mouse ScrollWheel", 1);
			Engine.Frame();
			Input.SetAxis("Mouse ScrollWheel", 0);
			Assert.Equal("Shotgun", held());
			Play.Press("1");
			Assert.Equal("Rifle", held());

			// Use on the sniper lying on the ground: the rifle in hand is dropped, the sniper taken.
			var sniper = GameObject.Find("SniperGear");
			body.transform.position = new Vector3(2, 1.05f, 2);
			Face(sniper.transform.position);
			Engine.Frame();
			Play.Press("Use");
			Assert.Equal(("Sniper", 3), (held(), gears.GearUsingID));
			Assert.Equal(new[] { 3, 2 }, gears.gearUsedID);
			Assert.True(gears.totalgearID[3].activeSelf);
			Assert.False(gears.totalgearID[1].activeSelf);
			Assert.Null(GameObject.Find("SniperGear"));
			Assert.NotNull(GameObject.Find("RifleGear(Clone)"));

			// Joe's avatar here: named when pointed at, and holding what Joe switches to.
			var avatar = net.GameingPlayer[1];
			// Ann's own avatar catches up with her first, out of the line to Joe's wherever he was born.
			Peer.Until(() => false, 1);
			Face(avatar.transform.position);
			Engine.Frame();
			Assert.True(Play.Shows("#Joe"));
			var model = avatar.GetComponentInChildren(typeof(FlashSycro)) as FlashSycro;
			Assert.Equal(1, model.CurrentWeaponID);
			joe.Type("key 2");
			Assert.True(Peer.Until(() => model.CurrentWeaponID == 2, 3));
			Assert.True(model.Weapon[2].activeSelf);
			Assert.False(model.Weapon[1].activeSelf);

			// Ann falls to her death and comes back: Joe's game shows both without taking her for a bot.
			net.LiveRestoreTime = 1;
			net.RefreshBlood(net.FullHealth, 0);
			Assert.True(Peer.Until(() => net.PlayersHealth[0] == net.FullHealth, 3));
			Assert.False(joe.Printed("Exception", 1));
		}
	}

	[Fact]
	public void KillPriceAndScoreRule() {
		Host(2);
		Action<float, int, int> damage = (amount, id, attacker) => { net.StartCoroutine(net.RefreshBloodServer(amount, id, attacker)); Engine.Frame(); };
		// Ann kills bot 1 at his price 300: her kill, his death; her price (1+1)/(0+1)*200+100.
		damage(150, 1, 0);
		Assert.Equal((0, 50f), (net.PlayerKilled[0], net.PlayersHealth[1]));
		damage(150, 1, 0);
		Assert.Equal((1, 1, 300, 500), (net.PlayerKilled[0], net.PlayerDead[1], net.Score[0], net.PlayerPrice[0]));
		// The dead and the newly restored take no more damage and give no more kills.
		damage(200, 1, 0);
		Assert.Equal((1, 300, -100f), (net.PlayerKilled[0], net.Score[0], net.PlayersHealth[1]));

		// Bot 2 kills Ann: he scores her price as it stood, 500, and his rises to 500.
		damage(200, 0, 2);
		Assert.Equal((1, 1, 500, 500), (net.PlayerKilled[2], net.PlayerDead[0], net.Score[2], net.PlayerPrice[2]));
		Assert.False(net.PlayerRoot.GetComponent<CurrectPlayerDie>().IsPLayerLive);
		Engine.RunFor(net.LiveRestoreTime);
		Assert.True(net.PlayerRoot.GetComponent<CurrectPlayerDie>().IsPLayerLive);
		Assert.True(AtRebornPoint(body));
		Assert.Equal(net.FullHealth, net.PlayersHealth[0]);
		Engine.RunFor(3.1f);

		// Nobody's kill (a zombie, a fall): a death and a line, no kill or score for anyone.
		damage(200, 0, -1);
		Assert.True(Play.Shows("Ann was Dead......QwQ"));
		Assert.Equal((2, 1, 1, 500), (net.PlayerDead[0], net.PlayerKilled[0], net.PlayerKilled[2], net.Score[2]));
		// One's own grenade scores nothing.
		damage(200, 2, 2);
		Assert.Equal((1, 500), (net.PlayerDead[2], net.Score[2]));
	}

	[Fact]
	public void HealthComesBackAfterRestoreTimeUnhurt() {
		Host(1);
		net.StartCoroutine(net.RefreshBloodServer(50, 1, 0));
		Engine.RunFor(0.5f);
		net.StartCoroutine(net.RefreshBloodServer(50, 1, 0));
		Engine.RunFor(net.RestoreTime - 0.4f);
		// Past RestoreTime since the first hit, but not since the second.
		Assert.Equal(100, net.PlayersHealth[1]);
		Engine.RunFor(0.5f);
		Assert.Equal(net.FullHealth, net.PlayersHealth[1]);
		Assert.Equal(0, net.PlayerDead[1]);
	}

	[Fact]
	public void ReloadMovesOnlyWhatTheMagazineLacks() {
		Host(0);
		// (magazine, reserve) before and after, the magazine holding 30.
		var cases = new[] { ((10, 100), (30, 80)), ((10, 5), (15, 0)), ((30, 50), (30, 50)), ((0, 0), (0, 0)) };
		foreach (var (before, after) in cases) {
			Held.AmmoLeft = before.Item1; Held.TotalAmmo = before.Item2;
			Play.Press("Reload");
			Assert.Equal(before != after, RifleScript.Loading);
			Engine.RunFor(2.6f);
			Assert.Equal(after, (Held.AmmoLeft, Held.TotalAmmo));
			Assert.False(RifleScript.Loading);
		}
	}
}
