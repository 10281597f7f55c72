// The match levels, "Map-Mode": one builder for the parts every mode shares, the mode adding its own.
using System;
using System.Linq;
using UnityEngine;
using static Levels;

public static partial class Match {
	/// <summary>The weapons of the equipment screen, in its order; GearsManager's totalgearID holds them from slot 1, slot 0 being melee.</summary>
	public static readonly string[] Weapons = { "Rifle", "Shotgun", "Sniper" };
	public static readonly string[] SpecialGears = { "Grenade", "AirStrike" };
	/// <summary>Layers: the avatars' root colliders (tag BotDetected) and their hit boxes (tag Enemy).</summary>
	public const int AvatarLayer = 11, HitBoxLayer = 12;
	/// <summary>What shots hit (surfaces and hit boxes) and what blasts and name labels look for (surfaces and avatars).</summary>
	public const int ShotMask = 1 | 1 << HitBoxLayer, BodyMask = 1 | 1 << AvatarLayer;
	/// <summary>Player and bot slots: IDs index Server_PosRotMapAnim's arrays up to 64.</summary>
	public const int Slots = 64;

	/// <summary>The default inset of touch button i, in the 1280-wide units the button scripts scale from.</summary>
	public static Rect TouchButtonInset(int i) { return new Rect(1130 - i % 4 * 140, 40 + i / 4 * 140, 120, 120); }

	/// <summary>
	/// Builds the scene every mode shares, in the order the wiring needs: surfaces, the explosion
	/// prefabs that grenades and missiles take, the network manager, the particle and sound pools,
	/// the touch buttons, the player, its gears and the sky view, then chat and minimap, and only
	/// then the mode's own parts. Objects are handed to one another through fields, so each must
	/// exist before the line that stores it.
	/// </summary>
	public static void Build(string map, string mode) {
		// Only the map named Harbor gets the larger ground. Half 30 gives a 60 by 60 floor, and
		// any other name gets 20, a 40 by 40 floor.
		float half = map == "Harbor" ? 30 : 20;
		Ground(half);
		// One explosion prefab serves both grenades and both missiles below. Its
		// CreateExplodeEffect holds the effect prefab, which DestroyAfter gives 3 seconds against
		// the explosion's 2.
		var explosion = Engine.Prefab(Make("Explosion"));
		explosion.AddComponent<DestroyAfter>().destroyAfter = 2;
		var effect = Engine.Prefab(Make("ExplosionEffect"));
		effect.AddComponent<ParticleEmitter>();
		effect.AddComponent<DestroyAfter>().destroyAfter = 3;
		explosion.AddComponent<CreateExplodeEffect>().Explosion = effect;

		var manager = Make("NetWorkManager", null, "NetWorkManager");
		var net = manager.AddComponent<Server_PosRotMapAnim>();
		// Every per-slot array gets Slots entries, so any player or bot ID from 0 to 63 indexes
		// all of them.
		net.PlayerName = new string[Slots];
		net.GameingPlayer = new GameObject[Slots];
		net.BotPlayer = new GameObject[Slots];
		// FullHealth, RegularSize, PriceChangeRate and baseprice are read just after AddComponent.
		// They are the component's initial values, not ones set here.
		net.PlayersHealth = Enumerable.Repeat(net.FullHealth, Slots).ToArray();
		net.DieBuffer = Enumerable.Repeat(true, Slots).ToArray();
		// The price sum is cast to int, which truncates: a sum of 10.7 would give every slot 10.
		net.PlayerPrice = Enumerable.Repeat((int)(net.PriceChangeRate + net.baseprice), Slots).ToArray();
		net.DieMessage = new string[0];
		net.DieRandom = new[] { "killed", "shot down", "took out", "finished off" };
		net.BotNames = new[] { "Hector_AI", "Idiot_AI", "Sun_AI", "Moon_AI", "Rock_AI" };
		net.MyGUIStyle = new GUIStyle { fontSize = net.RegularSize };
		net.MyGUIStyle2 = new GUIStyle();
		net.ButtonClick = Clip("Click");
		// Index 0 is the red soldier and 1 the blue one; both are prefabs built by Avatar.
		net.Player = new[] { Avatar("SoldierRed"), Avatar("SoldierBlue") };
		net.AIBotPrefab = Bot();
		// The server and client grenades are built alike and differ only in name.
		net.granadeServer = Grenade("GrenadeServer", explosion);
		net.granadeClient = Grenade("GrenadeClient", explosion);

		var particles = Make("ParticleNet", null, "ParticleNet");
		// The pool's order is its index: 0 is Untagged, then come the four surface tags that
		// Ground gives floors and walls, then Spark and Blood. Each emitter is made with emit off.
		particles.AddComponent<ParticleNet>().Pre = new[] { "Untagged", "Concrete", "Wood", "Metal", "Dirt", "Spark", "Blood" }.Select(n => {
			var effect = Engine.Prefab(Make(n + "Hit"));
			effect.AddComponent<ParticleEmitter>().emit = false;
			effect.AddComponent<ParticleScript>();
			return effect;
		}).ToArray();
		// The sound index follows the weapon ID of totalgearID: 0 is KnifeFire, then 1 RifleFire,
		// 2 ShotgunFire and 3 SniperFire.
		Make("SoundEffectRemote").AddComponent<SoundEffectRemote>().SoundEffect = new[] { "Knife" }.Concat(Weapons).Select(w => Clip(w + "Fire")).ToArray();

		var touch = Make("TouchScreen");
		// TouchButtons must hold at least eight names, because buttons 0 to 7 are wired to
		// MobileInput below and a shorter list throws there.
		var buttons = TouchButtons.Select((name, i) => {
			var button = Touch(name + "Buttom", touch.transform, new Rect());
			var setup = button.gameObject.AddComponent<ButtomSetupIngame>();
			setup.ValuaName = name;
			// Buttons fill rows of four from the right. For i = 5, x is 1130 - 140 = 990 and y is
			// 40 + 140 = 180, at size 120.
			setup.DefaultValue = TouchButtonInset(i);
			return button;
		}).ToArray();

		var root = Make("PlayerRoot");
		root.AddComponent<CurrectPlayerDie>();
		root.AddComponent<OnlineName>();
		// Player returns the mover on the body; the body and its pose objects are then reached
		// through the mover's fields.
		var move = Player(root);
		var body = move.gameObject;
		var mobile = body.AddComponent<MobileInput>();
		body.AddComponent<RicieveDamage>();
		var bullet = body.AddComponent<Bullet_time>();
		bullet.bulletsound = Clip("SlowDown"); bullet.bulletsounds = Clip("SpeedUp");
		// Sway must keep that name under the fall pose, because it is looked up by it.
		GameObject pivot = move.MouseY, cam = move.MainCamera, sway = move.WeaponFallAnim.transform.Find("Sway").gameObject;
		move.NetWorkManager = manager;

		// The gear manager sits under Sway, so every held weapon follows all the nested pose
		// animations above it.
		var gears = Child("GearManager", sway, "GearManager");
		gears.AddComponent<AudioSource>();
		var gm = gears.AddComponent<GearsManager>();
		var launcher = Child("GrenadeLauncher", cam);
		// The launcher sits half a unit in front of the camera, along its forward axis.
		launcher.transform.localPosition = new Vector3(0, 0, 0.5f);
		launcher.AddComponent<GrenadeLauncher>();
		var shell = Engine.Prefab(Make("BulletShell"));
		shell.AddComponent<BoxCollider>().size = new Vector3(0.02f, 0.02f, 0.05f);
		shell.AddComponent<Rigidbody>();
		// The pickup ray starts at the camera and reaches 20 units against surfaces and avatars.
		gm.NetManager = manager; gm.RayStart = cam; gm.range = 20; gm.RayCastlayerMask = BodyMask;
		// The crosshair is 20 square with its centre at (640, 360), the middle of a 1280 by 720
		// area.
		gm.crossfade = Blank("Crosshair"); gm.CrossPos = new Rect(630, 350, 20, 20);
		gm.PickUp = Clip("PickUp"); gm.Nothing = Clip("Nothing");
		gm.GrenadeLauncher = launcher; gm.BulletShellAssigned = shell;
		// These are the two carried-weapon slots, matching SelectedGearF and SelectedGearS.
		gm.gear = new GameObject[2]; gm.gearUsedID = new int[2];
		// Weapons 1 and 2 by default, as the equipment screen saves them; GearStart 1 ends on slot 0.
		gm.SelectedGearF = 1; gm.SelectedGearS = 2; gm.GearStart = 1;
		// Both arrays have Weapons.Length + 1 entries, indexed by weapon ID: 0 is the knife and 1
		// to 3 are the entries of Weapons.
		gm.totalgearprefab = Enumerable.Range(0, Weapons.Length + 1).Select(i => Engine.Prefab(Pickup(i))).ToArray();
		gm.totalgearID = Enumerable.Range(0, Weapons.Length + 1).Select(i => i == 0 ? Child("Knife", gears) : Gun(i, gears, cam, body, pivot, particles)).ToArray();
		// Every held weapon starts inactive.
		foreach (var gun in gm.totalgearID) gun.SetActive(false);
		// A scene copy of each gun's pickup (the knife gets none) lies at x -2, 0 and 2 for IDs 1
		// to 3, 4 units north of the centre. At y 0.25, half the pickup's 0.5 height, it rests on
		// the floor tops at 0.
		for (int i = 1; i <= Weapons.Length; i++) Pickup(i).transform.position = new Vector3(i * 2 - 4, 0.25f, 4);

		var eye = Make("SkyEye");
		// The sky view looks straight down from 60 up. With a 30-degree field of view it spans
		// about 2 × 60 × tan 15° ≈ 32 units vertically.
		eye.transform.position = new Vector3(0, 60, 0);
		eye.transform.rotation = Quaternion.Euler(90, 0, 0);
		eye.AddComponent<Camera>().fieldOfView = 30;
		var skyEye = eye.AddComponent<SkyEye>();
		// The fire button is placed from Screen.width as it is at build time, in pixels, not in
		// the 1280-wide units of the other touch buttons.
		var fire = Touch("SkyEyeFire", null, new Rect(Screen.width - 140, 20, 120, 120));
		var exit = Touch("SkyEyeExit", null, new Rect(20, 20, 120, 120));
		// Both sky-view buttons start hidden, and so does the sky view itself below.
		fire.gameObject.SetActive(false); exit.gameObject.SetActive(false);
		skyEye.FireButtom = fire; skyEye.ExitButtom = exit; skyEye.SkyEyeController = root;
		skyEye.LockCurser = Make("LockCursor");
		// The lock cursor is parked 1000 below the ground.
		skyEye.LockCurser.transform.position = new Vector3(0, -1000, 0);
		// The decoy missile is handed over as its Rigidbody, and the real one, the only one with
		// RealMissleDamage, as its object.
		skyEye.MissleType = Missile("Missile", explosion, false).rigidbody;
		skyEye.RealMissle = Missile("RealMissile", explosion, true);
		skyEye.FlySpeed = 40; skyEye.DropRange = 2; skyEye.NumberOfmissle = 2; skyEye.TouchScreenScale = 0.05f; skyEye.ScaleRate = 0.1f;
		eye.SetActive(false);
		var sky = root.AddComponent<SkyeyeControl>();
		sky.SkyEyeObj = eye; sky.Player = body; sky.TouchScreen = touch; sky.SkyEyeButtomFire = fire.gameObject; sky.ExitButtom = exit.gameObject;
		sky.fadeOutTexture = (Texture2D)Blank("Fade"); sky.CoolTime = 30;

		// The combined mask is 1 | 4096 | 2048 = 6145: surfaces, hit boxes and avatars.
		mobile.cameraPivot = pivot.transform; mobile.Masking = ShotMask | BodyMask;
		root.AddComponent<SpecialWeaponManage>().SpecialGear = new[] { gears, root };
		mobile.SpecialWeaponManage = root;
		mobile.FireButtom = buttons[0]; mobile.AimingButtom = buttons[1]; mobile.jumpButton = buttons[2]; mobile.RunButton = buttons[3];
		mobile.CrouchButtom = buttons[4]; mobile.Reload = buttons[5]; mobile.WeaponImage = buttons[6]; mobile.SpecialWeaponButtom = buttons[7];
		// Outline and pad are centred on their object's position: 200 square from -100, and 80
		// square from -40.
		mobile.moveOutline = Touch("MoveOutline", touch.transform, new Rect(-100, -100, 200, 200));
		mobile.movePad = Touch("MovePad", touch.transform, new Rect(-40, -40, 80, 80));
		mobile.CrouchTexture = new[] { Blank("Crouch"), Blank("Crouching") };

		// The network manager gets the player only here, once Player has built it.
		net.PlayerRoot = root; net.currentPlayer = body; net.SkyEyeObj = eye;
		var chat = manager.AddComponent<ChattingSystem>();
		chat.WelcomeText = "Welcome to " + map + "!"; chat.WelcomeText2 = "Press C to chat";
		// The lines are laid 916 tall and the newest lowest: the window shows the last 300.
		chat.scrollPosition = new Vector2(0, 616);
		// objectWithScript2 and objectWithScript3 both get the camera pivot.
		chat.objectWithScript1 = body; chat.objectWithScript2 = pivot; chat.objectWithScript3 = pivot; chat.GunManager = gears;

		var miniMap = Make("MiniMap");
		// Like the sky view, the minimap camera looks straight down, from 50 up.
		miniMap.transform.position = new Vector3(0, 50, 0);
		miniMap.transform.rotation = Quaternion.Euler(90, 0, 0);
		miniMap.AddComponent<Camera>();
		miniMap.AddComponent<MiniMap>();
		miniMap.AddComponent<PeerCullingMask>();

		// Mode names are matched exactly, and any other name gets only the shared scene. Zombie
		// and Collection add their parts through Modes with the map name, and DeathMatch runs 300
		// by TotalTime.
		if (mode == "DeathMatch") {
			var match = manager.AddComponent<DeathMatch>();
			match.TotalTime = 300; match.GUIForm = new GUIStyle(); match.WinningStyle = new GUIStyle(); match.MobileButtom = touch;
		}
		if (mode == "Zombie") Modes.Zombie(map);
		if (mode == "Collection") Modes.Collection(map);
	}

	/// <summary>The local player's body under root, tagged Player: CharactorControlerNew moves it, MouseLook turns it and its camera pivot; the weapon poses under the camera.</summary>
	public static CharactorControlerNew Player(GameObject root) {
		var body = Child("Player", root, "Player");
		// The body starts at 1.05, the same height as ResetPoint and the reborn points. Feet at -1
		// local then sit at 0.05, just above the floor tops at 0, and Head at 1.65.
		body.transform.position = new Vector3(0, 1.05f, 0);
		body.AddComponent<CharacterController>().radius = 0.4f;
		var move = body.AddComponent<CharactorControlerNew>();
		// Horizontal look turns the whole body, while vertical look turns only the camera pivot,
		// so the body stays upright.
		body.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
		var feet = Child("Feet", body);
		feet.transform.localPosition = new Vector3(0, -1, 0);
		feet.AddComponent<GroundedDetecter>();
		var head = Child("Head", body);
		head.transform.localPosition = new Vector3(0, 0.6f, 0);
		var pivot = Child("CameraPivot", head);
		pivot.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
		var cameraRoot = Child("CameraRoot", pivot, "MainCameraRoot");
		Clips(cameraRoot, "FireRecoilOnCamera", "exploasion");
		var cam = Child("Main Camera", cameraRoot, "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraSetRending>();
		// Weapons, RunPose, FallPose and Sway are nested in that order, so each one's animation
		// applies on top of the ones above it.
		var weapons = Child("Weapons", cam);
		Clips(weapons, "IdleAnim", "Walk", "Run");
		var runPose = Child("RunPose", weapons);
		Clips(runPose, "ToRun", "ToWalk");
		var fallPose = Child("FallPose", runPose);
		Clips(fallPose, "Fall");
		var sway = Child("Sway", fallPose);
		sway.AddComponent<MonementAnim>();

		move.MouseX = body; move.MouseY = pivot; move.PlayerHead = head; move.MainCamera = cam;
		move.playerWeapons = weapons; move.RuningAnim = runPose; move.WeaponFallAnim = fallPose;
		// A jump lands at a fall speed of 2 × jumpspeed (12), so damage starts only past that.
		move.walkspeed = 3; move.runspeed = 6; move.crouchHight = 0; move.fallspeed = -4; move.FallDamagedSpeed = -15;
		move.drop = new[] { Clip("Drop") }; move.FallEffect = Clip("Fall");
		// Step sounds follow the floor tags, plus Snow, which no floor here has.
		move.concrete = Steps("Concrete"); move.wood = Steps("Wood"); move.metal = Steps("Metal"); move.dirt = Steps("Dirt"); move.snow = Steps("Snow");
		return move;
	}

	/// <summary>Floor quarters and papered walls, one surface tag each; four reborn points and the zombies' ResetPoint; boxes up to a ledge.</summary>
	static void Ground(float half) {
		var tags = new[] { "Concrete", "Wood", "Metal", "Dirt" };
		var wallpapers = new[] { Blank("Wallpaper1"), Blank("Wallpaper2") };
		for (int i = 0; i < 4; i++) {
			// For quarter i, i % 2 picks the x side and i / 2 the z side. With half 20, quarter 0
			// is centred at (-10, -10) and quarter 3 at (10, 10); each is 20 square, and together
			// they cover -20 to 20.
			float x = (i % 2 * 2 - 1) * half / 2, z = (i / 2 * 2 - 1) * half / 2;
			var floor = Make(tags[i] + "Floor", null, tags[i]);
			// Floors are 1 thick with their centre at -0.5, so their tops are at 0.
			floor.transform.position = new Vector3(x, -0.5f, z);
			floor.AddComponent<BoxCollider>().size = new Vector3(half, 1, half);
			var wall = Make(tags[i] + "Wall", null, tags[i]);
			// Walls 0 and 1 close the south and north at z ∓ (half + 0.5), and 2 and 3 the west
			// and east. Each is 1 thick with its inner face at ±half, 4 tall from 0, and half × 2
			// + 2 long (42 for half 20), so the corners overlap.
			wall.transform.position = i < 2 ? new Vector3(0, 2, (i * 2 - 1) * (half + 0.5f)) : new Vector3(((i - 2) * 2 - 1) * (half + 0.5f), 2, 0);
			wall.AddComponent<BoxCollider>().size = i < 2 ? new Vector3(half * 2 + 2, 4, 1) : new Vector3(1, 4, half * 2 + 2);
			wall.AddComponent<MeshRenderer>();
			wall.AddComponent<RandomMat>().LWPTex = wallpapers;
			// Each reborn point stands above its quarter's centre.
			Make("RebornPoint" + i, null, "RebornPoint").transform.position = new Vector3(x, 1.05f, z);
		}
		Make("ResetPoint").transform.position = new Vector3(0, 1.05f, 0);
		// Along the north wall, each box 1.55 higher than the last (a jump rises 1.8), up to a ledge 13.95 high:
		// falling from it passes FallDamagedSpeed.
		for (int i = 0; i < 9; i++) {
			var box = Make(i < 8 ? "Box" + i : "Ledge", null, "Wood");
			// Box i is 1.55 × (i + 1) tall with its centre at half that, so it stands on the
			// floor. x runs from -8 to 8 in steps of 2, and z at half - 1 puts the box's 2-deep
			// back against the north wall's inner face.
			box.transform.position = new Vector3(i * 2 - 8, 0.775f * (i + 1), half - 1);
			box.AddComponent<BoxCollider>().size = new Vector3(2, 1.55f * (i + 1), 2);
		}
	}

	/// <summary>A player's body as the others see it: root collider, hit box, muzzle with one model per weapon.</summary>
	static GameObject Avatar(string name) {
		var avatar = Engine.Prefab(Make(name, null, "BotDetected"));
		avatar.layer = AvatarLayer;
		// Triggers: shots and blasts find them, bodies (their own player's too) walk through.
		var rootBox = avatar.AddComponent<BoxCollider>();
		rootBox.size = new Vector3(0.8f, 2, 0.8f); rootBox.isTrigger = true;
		var pre = avatar.AddComponent<Prefabscript0>();
		avatar.AddComponent<Damage>();
		avatar.AddComponent<RicieveDamage>();
		avatar.AddComponent<AnimPosRotSycrozine>();
		avatar.AddComponent<ChangeChildrenLayer>();
		var dead = Engine.Prefab(Make(name + "Dead"));
		dead.AddComponent<DestroyAfter>().destroyAfter = 10;
		// The dead body is a physics prop lying flat, 0.4 tall and 2 long, removed after 10
		// seconds.
		dead.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 2);
		dead.AddComponent<Rigidbody>();
		avatar.AddComponent<Playdead>().DeadSoldier = dead;
		var hit = Child("HitBox", avatar, "Enemy");
		hit.layer = HitBoxLayer;
		var box = hit.AddComponent<BoxCollider>();
		// The hit box runs from -0.7 to 0.9 in height, inside the 2-tall root trigger.
		box.center = new Vector3(0, 0.1f, 0); box.size = new Vector3(0.6f, 1.6f, 0.6f); box.isTrigger = true;
		hit.AddComponent<RicieveDamage>();
		var mesh = Child("Mesh", avatar);
		mesh.AddComponent<MeshRenderer>();
		var muzzle = Child("Muzzle", avatar);
		muzzle.transform.localPosition = new Vector3(0.2f, 0.5f, 0.5f);
		muzzle.AddComponent<AudioSource>();
		var flash = muzzle.AddComponent<FlashSycro>();
		// Weapon models follow the weapon IDs (0 the knife, 1 to 3 Weapons). ID 1 makes only the
		// rifle model active at first.
		flash.CurrentWeaponID = 1;
		flash.Weapon = new[] { "Knife" }.Concat(Weapons).Select((w, i) => {
			var model = Child(w, muzzle);
			var flare = Child("Flare", model);
			flare.AddComponent<MeshRenderer>().enabled = false;
			flare.AddComponent<Light>().enabled = false;
			model.SetActive(i == flash.CurrentWeaponID);
			return model;
		}).ToArray();
		// Each model's flare is looked up by the name Flare given above, in the same order as
		// Weapon.
		flash.WeaponMuzzle = flash.Weapon.Select(w => w.transform.Find("Flare").gameObject).ToArray();
		pre.HiddenMesh = mesh; pre.Gun = muzzle; pre.muzzle = muzzle; pre.AnimObject = avatar; pre.LayerWantChange = avatar;
		return avatar;
	}

	/// <summary>The bot's body: it walks and shoots, its avatar follows it.</summary>
	static GameObject Bot() {
		var bot = Engine.Prefab(Make("Bot"));
		bot.AddComponent<NavMeshAgent>();
		bot.AddComponent<AIMutipleyer>();
		var gun = Child("BotRifle", bot);
		gun.transform.localPosition = new Vector3(0, 0.6f, 0);
		var rifle = gun.AddComponent<RifleScript_AI>();
		// The bot's ray starts at its gun, 0.6 above the bot, and hits surfaces and hit boxes.
		rifle.RayStart = gun; rifle.layerMask = ShotMask; rifle.fireRate = 0.5f;
		// One entry per lobby difficulty, Idiot to WTF.
		rifle.Damage = new[] { 4, 8, 12, 16, 25 };
		// Accurate pairs with Damage by index, so both keep five entries: the first level gets 4
		// damage and 30, the last 25 and 1.
		rifle.Accurate = new[] { 30f, 20, 10, 5, 1 };
		return bot;
	}

	/// <summary>
	/// Builds a grenade prefab that blasts against surfaces and avatars with the shared explosion.
	/// It returns the Rigidbody, added last, which is what the network manager's grenade fields
	/// take.
	/// </summary>
	static Rigidbody Grenade(string name, GameObject explosion) {
		var grenade = Engine.Prefab(Make(name));
		grenade.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.15f, 0.15f);
		grenade.AddComponent<MeshRenderer>();
		grenade.AddComponent<AudioSource>();
		var blast = grenade.AddComponent<GrenadeExplode>();
		blast.Mask = BodyMask; blast.Explosion = explosion; blast.Sound = Clip("GrenadeBlast"); blast.HitSound = Clip("GrenadeHit");
		blast.PointLight = grenade.AddComponent<Light>();
		blast.PointLight.enabled = false;
		// Pushed once with ForceMode.Force: 500 throws a body near the blast at about 10 m/s.
		blast.explosionPower = 500;
		grenade.AddComponent<RotateGrenade>();
		return grenade.AddComponent<Rigidbody>();
	}

	/// <summary>
	/// Builds a missile prefab with the shared explosion and tells MissleDestroy which kind it is.
	/// Only a real one gets RealMissleDamage, masked to surfaces and avatars.
	/// </summary>
	static GameObject Missile(string name, GameObject explosion, bool real) {
		var missile = Engine.Prefab(Make(name));
		missile.AddComponent<BoxCollider>().size = new Vector3(0.3f, 1, 0.3f);
		missile.AddComponent<Rigidbody>();
		var destroy = missile.AddComponent<MissleDestroy>();
		destroy.Explosion = explosion; destroy.RealMissle = real; destroy.sound = Clip("MissileBlast");
		if (real) missile.AddComponent<RealMissleDamage>().Mask = BodyMask;
		return missile;
	}

	/// <summary>Weapon id of totalgearID lying on the ground to be taken with Use.</summary>
	static GameObject Pickup(int id) {
		// The knife, ID 0, gets its own name; any ID above 3 falls outside Weapons and throws.
		var gear = Make(id == 0 ? "KnifeGear" : Weapons[id - 1] + "Gear", null, "Gear");
		gear.AddComponent<BoxCollider>().size = new Vector3(1, 0.5f, 0.3f);
		gear.AddComponent<GearID>().hw = id;
		return gear;
	}

	/// <summary>The held weapon id (1 to 3) under the GearsManager.</summary>
	static GameObject Gun(int id, GameObject gears, GameObject cam, GameObject body, GameObject pivot, GameObject particles) {
		string name = Weapons[id - 1];
		// All three guns share the tag Rifile, whatever their name.
		var gun = Child(name, gears, "Rifile");
		// Each gun is held to the right of, below and in front of the gear manager's origin.
		gun.transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
		gun.AddComponent<SoundSource>().Sounds = new[] { Clip(name + "Shot") };
		var model = Child("Model", gun);
		Clips(model, "Fire", "Reload", "DrawRifile");
		var flash = Child("Flash", gun);
		flash.transform.localPosition = new Vector3(0, 0, 0.6f);
		flash.AddComponent<MeshRenderer>().enabled = false;
		flash.AddComponent<Light>().enabled = false;
		flash.AddComponent<Gun_Flash>().Flasher = new[] { Blank("Flare1"), Blank("Flare2") };
		var port = Child("ShellPort", gun);
		var launcher = port.AddComponent<ShellLauncher>();
		launcher.xspeed = 1; launcher.yspeed = 1;

		var rifle = gun.AddComponent<RifleScript>();
		rifle.WeaponName = name; rifle.Anim = model; rifle.GunFlash = flash; rifle.ShellLaundher = port; rifle.AudioManager = gun;
		rifle.RayStart = cam; rifle.GearsManagers = gears; rifle.MoveControler = body; rifle.ParNet = particles; rifle.layerMask = ShotMask;
		rifle.MagEmpty = Clip("MagEmpty"); rifle.ReloadSound = Clip(name + "Reload"); rifle.HitCross = Blank("HitCross");
		rifle.GearsReadytime = 0.5f; rifle.ReloadTime = 2;
		var aim = gun.AddComponent<Aiming_script>();
		aim.MouseX = body; aim.MouseY = pivot; aim.MouseY2 = pivot; aim.ScaleBool = true; aim.delay = 0.1f;
		aim.GunWithRifleScript = gun; aim.AimingGuns = model.transform; aim.MoveControl = body;
		aim.cam = cam.GetComponent<Camera>(); aim.MainCamera = aim.cam;
		// Stats takes fire rate, damage, magazine, reserve, maximum, accuracy and aiming accuracy.
		// The rifle gets 0.1, 25 and a 30 magazine, and every ID past 2 gets the sniper's figures:
		// 120 damage, a 5 magazine and aiming accuracy 0.
		switch (id) {
			case 1: Stats(rifle, 0.1f, 25, 30, 120, 240, 2, 0.5f); aim.AimField = 40; break;
			case 2: Stats(rifle, 0.8f, 15, 40, 80, 160, 10, 6); rifle.ShotGun = true; aim.AimField = 45; break;
			default: Stats(rifle, 1.2f, 120, 5, 20, 40, 5, 0); aim.Sniper = true; aim.AimField = 15; break;
		}
		return gun;
	}

	/// <summary>
	/// The magazine size fills both the full and the current count, so a gun starts loaded.
	/// Accuracy likewise fills both the current and the original value.
	/// </summary>
	static void Stats(RifleScript rifle, float fireRate, int damage, int magazine, int reserve, int max, float accuracy, float aimAccuracy) {
		rifle.fireRate = fireRate; rifle.GunDamage = damage;
		rifle.fullAmmo = rifle.AmmoLeft = magazine; rifle.TotalAmmo = reserve; rifle.MaxAmmo = max;
		rifle.accuracy = rifle.accuracyOrin = accuracy; rifle.AimAcc = aimAccuracy;
	}

	/// <summary>
	/// Each name becomes an empty clip 0.5 long, added under that name, so it can be played by
	/// name.
	/// </summary>
	static Animation Clips(GameObject go, params string[] names) {
		var animation = go.AddComponent<Animation>();
		foreach (var name in names) animation.AddClip(new AnimationClip { name = name, length = 0.5f }, name);
		return animation;
	}

	/// <summary>A child at its parent's origin (Make keeps the world position, as parenting does).</summary>
	static GameObject Child(string name, GameObject parent, string tag = null) {
		var go = Make(name, parent.transform, tag);
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static AudioClip[] Steps(string ground) { return new[] { Clip(ground + "Step1", 0.3f), Clip(ground + "Step2", 0.3f) }; }

	/// <summary>
	/// Each button's texture is named after the button itself.
	/// </summary>
	static GUITexture Touch(string name, Transform parent, Rect inset) {
		var button = Make(name, parent).AddComponent<GUITexture>();
		button.texture = Blank(name);
		button.pixelInset = inset;
		return button;
	}
}
