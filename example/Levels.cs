// The levels the scripts load, built in code as the scenes would hold them: level 0 is the menu,
// "StartMenuScene"; each match level is named "Map-Mode", as the lobby and practice screens build
// the name; "Tutorial", which the menu loads; "Test", for the scripts no menu or match uses, which
// the host opens as the editor opens a scene. Art that is missing is a blank placeholder.
using System;
using System.Linq;
using UnityEngine;

public static class Levels {
	public static readonly string[] ModeNames = { "DeathMatch", "Zombie", "Collection", "Online" };
	public static readonly string[] DeathMatchMaps = { "Warehouse", "Harbor" };
	public static readonly string[] ZombieMaps = { "Warehouse", "Harbor" };
	public static readonly string[] CollectionMaps = { "Warehouse" };
	/// <summary>The touch buttons' names, as the controls screen saves them and the match reads them.</summary>
	public static readonly string[] TouchButtons = { "Fire", "Aim", "Jump", "Run", "Crouch", "Reload", "Weapon", "Special" };

	/// <summary>A fresh engine with the levels registered, on the menu.</summary>
	public static void Start(int width, int height, string prefs) {
		Engine.Reset();
		Screen.SetResolution(width, height, false);
		PlayerPrefs.FilePath = prefs;
		Engine.AddLevel("StartMenuScene", Menu);
		foreach (var map in DeathMatchMaps) Engine.AddLevel(map + "-DeathMatch", () => Match.Build(map, "DeathMatch"));
		foreach (var map in ZombieMaps) Engine.AddLevel(map + "-Zombie", () => Match.Build(map, "Zombie"));
		foreach (var map in CollectionMaps) Engine.AddLevel(map + "-Collection", () => Match.Build(map, "Collection"));
		// The lobby lists no maps for the Online mode: Start names its level after the map shown last, the collection mode's.
		foreach (var map in CollectionMaps) Engine.AddLevel(map + "-Online", Online);
		Engine.AddLevel("Tutorial", Tutorial);
		Engine.AddLevel("Test", Test);
		Engine.LoadLevel(0);
	}

	public static Texture Blank(string name) { return new Texture2D(64, 64) { name = name }; }
	public static AudioClip Clip(string name, float length = 1) { return new AudioClip { name = name, length = length }; }

	public static GameObject Make(string name, Transform parent = null, string tag = null) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (tag != null) go.tag = tag;
		return go;
	}

	static Texture[] Pictures(string[] names) { return names.Select(Blank).ToArray(); }

	static void Menu() {
		var camera = Make("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(0, 1.5f, -6);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraSetRending>();
		var cameraTran = camera.AddComponent<Cameratran>();
		cameraTran.TheCamera = camera.transform;
		cameraTran.smoothTime = 2;
		cameraTran.CameraPos = new[] { new Vector3(0, 1.5f, -6), new Vector3(1.5f, 1.2f, -2.5f) };
		cameraTran.CameraRot = new[] { Vector3.zero, new Vector3(5, -20, 0) };
		Cameratran.status = 0;

		var scenery = Make("Scenery");
		var soldier = Make("Soldier", scenery.transform, "BotDetected");
		soldier.transform.position = new Vector3(0, 1, 0);
		soldier.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		soldier.AddComponent<MenuSoldierRotate>().CameraObj = camera;
		var music = Make("Music", scenery.transform);
		music.AddComponent<AudioSource>();
		music.AddComponent<random>().Songs = new[] { Clip("Song1", 120), Clip("Song2", 150) };
		Make("Preload", null, "Preload");
		Make("CacheCleaner").AddComponent<CacheCleaner>();

		var menu = Make("Menu");
		var basic = menu.AddComponent<MenuBasic>();
		var config = menu.AddComponent<MultipalyerConfig>();
		config.BroadCastHere = true;
		basic.ThreeDBackGround = scenery;

		var lobby = Make("Lobby");
		var join = lobby.AddComponent<MenuJoinGame>();
		join.MenuObject = menu;
		join.PlayerName = new string[66];
		join.LoadBackground = Pictures(new[] { "Loading1", "Loading2" });
		join.ModeName = ModeNames;
		join.ModePics = Pictures(ModeNames);
		join.DeathMatchMapStr = DeathMatchMaps;
		join.DeathMatchMapPics = Pictures(DeathMatchMaps);
		join.ZombiePicsStr = ZombieMaps;
		join.ZombiePicsMap = Pictures(ZombieMaps);
		join.CollectPicsStr = CollectionMaps;
		join.CollectPicsMap = Pictures(CollectionMaps);
		join.ZombieDiffStr = new[] { "Easy", "Normal", "Hard", "Hell" };
		join.LobbyStyle = new GUIStyle(); join.ModifyAble = new GUIStyle(); join.RedStyle = new GUIStyle();
		join.RoomStyle = new GUIStyle(); join.RoomStyle0 = new GUIStyle();
		config.LobbyObj = lobby;
		lobby.SetActive(false);

		var practice = Make("Practice");
		var single = practice.AddComponent<ZombieSurviveSinglePlayer>();
		single.MenuObj = menu;
		single.DifficultSring = new[] { "Easy", "Normal", "Hard", "Hell" };
		single.MapNameArray = ZombieMaps;
		single.MapPics = Pictures(ZombieMaps);
		single.ModeName = ZombieMaps.Select(m => "Zombie").ToArray();
		single.ModeID = ZombieMaps.Select(m => 1).ToArray();
		basic.PracticeObj = practice;
		practice.SetActive(false);

		var equipment = Make("Equipment");
		var equip = equipment.AddComponent<Equip>();
		equip.MenuObj = menu;
		equip.WeaponTex = Pictures(Match.Weapons);
		equip.SG = Pictures(Match.SpecialGears);
		equip.FirstWeaponObj = Previews(equipment.transform, "FirstWeapon", 1);
		equip.SecondWeaponObj = Previews(equipment.transform, "SecondWeapon", 2);
		basic.EquipmentObj = equipment;
		equipment.SetActive(false);

		var controls = Make("Controls");
		var customize = controls.AddComponent<MobileInputCustomize>();
		customize.MenuObj = menu;
		customize.ThreeDBackGround = scenery;
		customize.Buttoms = TouchButtons.Select((name, i) => {
			var button = Make(name + "Buttom", controls.transform);
			button.AddComponent<GUITexture>().texture = Blank(name);
			var setup = button.AddComponent<ButtomsSetup>();
			setup.ValuaName = name;
			setup.DefaultValue = Match.TouchButtonInset(i);
			return button.guiTexture;
		}).ToArray();
		basic.ControlsObj = controls;
		controls.SetActive(false);
	}

	/// <summary>A level whose players are made by PosRotNew, each peer's through Network.Instantiate.</summary>
	static void Online() {
		Make("Ground").AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
		var players = Make("Players");
		var online = players.AddComponent<PosRotNew>();
		online.PlayerPrefab = Engine.Prefab(Make("OnlinePlayer"));
		online.PlayerPrefab.AddComponent<AnimPosRotSycrozine>();
		online.OnlinePlayerObject = new GameObject[64];
		online.OnlinePlayerData = new NetworkPlayer[64];
	}

	/// <summary>The tutorial's overlay with a trigger point that hides it and moves the player on, and the exit back to the menu.</summary>
	static void Tutorial() {
		var ground = Make("Ground", null, "Concrete");
		ground.transform.position = new Vector3(0, -0.5f, 20);
		ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 60);
		var tutorial = Make("Tutorial");
		tutorial.AddComponent<TutorialGUI>().TutorialTexture = Blank("Instructions");
		var next = Make("NextPoint", tutorial.transform);
		next.transform.position = new Vector3(0, 0, 30);
		var point = Make("TriggerPoint", tutorial.transform);
		point.transform.position = new Vector3(0, 1, 5);
		point.AddComponent<trigger>().NextPoint = next.transform;
		var exit = Make("Exit", tutorial.transform);
		exit.transform.position = new Vector3(0, 1, 35);
		exit.AddComponent<TriggedChangeScence>();
		foreach (var box in new[] { point, exit }) {
			box.AddComponent<BoxCollider>().size = new Vector3(20, 2, 1);
			box.collider.isTrigger = true;
		}
		Make("Preload", null, "Preload");
		Match.Player(Make("PlayerRoot"));
	}

	/// <summary>The scripts that no menu or match uses, each on an object as its own code expects.</summary>
	static void Test() {
		Make("Ground").AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
		var target = Make("Target");
		target.transform.position = new Vector3(10, 5, 0);
		var turret = Make("Turret").AddComponent<AutoTest>();
		turret.LookAtPos = target.transform;
		turret.Obj1 = Make("Barrel", turret.transform).transform;
		var walker = Make("Walker");
		walker.AddComponent<NavMeshAgent>();
		walker.AddComponent<TestNavMesh>().Target = target.transform;
		Make("Timer").AddComponent<FuckingTest>();
		Make("Blood").AddComponent<DeadPlayerSc>().BloodTexture = Blank("Blood");
		Make("Splash").AddComponent<ShowTexture>().textureToShow = (Texture2D)Blank("Splash");
		Make("DeadCamera").AddComponent<Deadcam>();
		var pad = Make("BouncePad");
		pad.transform.position = new Vector3(-5, 1, 0);
		pad.AddComponent<BoxCollider>().isTrigger = true;
		pad.AddComponent<AudioSource>();
		pad.AddComponent<BumpRigid>().Bouncing = Clip("Boing");
		var body = Make("Body", null, "Player");
		body.transform.position = new Vector3(-5, 4, 0);
		body.AddComponent<BoxCollider>();
		body.AddComponent<Rigidbody>();
		Make("Gone").AddComponent<Destroy>();
		var wall = Make("Wall");
		wall.transform.position = new Vector3(0, 2, 10);
		wall.AddComponent<BoxCollider>().size = new Vector3(10, 4, 1);
		Make("BulletHole").AddComponent<BulletHoleDestroy>();
	}

	/// <summary>The weapon models shown on the equipment screen: slot 0 is empty, weapon i is slot i + 1.</summary>
	static GameObject Previews(Transform parent, string key, int shown) {
		var holder = Make(key + "Preview", parent);
		var preview = holder.AddComponent<MenuPlayerEquipment>();
		preview.KeyName = key;
		preview.CurrentID = shown;
		preview.Gears = new[] { "None" }.Concat(Match.Weapons).Select(w => {
			var gear = Make(w, holder.transform);
			gear.SetActive(false);
			return gear;
		}).ToArray();
		return holder;
	}
}
