// The parts the zombie and collection modes add to a match level, after Match.Build's common part.
using System.Linq;
using UnityEngine;
using static Levels;

public static class Modes {
	/// <summary>ZombieManager and ZombieSurvive on the NetWorkManager, zombie and boss prefabs, spawn points near the corners.</summary>
	public static void Zombie(string map) {
		var manager = GameObject.FindGameObjectWithTag("NetWorkManager");
		float corner = map == "Harbor" ? 26 : 17;
		var zombies = manager.AddComponent<ZombieManager>();
		zombies.Zombie = new[] { Zombie("Zombie", 2), Zombie("BossZombie", 1.5f) };
		zombies.Zombies = new GameObject[16];
		zombies.BornLoc = Enumerable.Range(0, 4).Select(i => {
			var point = Make("ZombieBornPoint" + i);
			point.transform.position = new Vector3((i % 2 * 2 - 1) * corner, 1, (i / 2 * 2 - 1) * corner);
			return point.transform;
		}).ToArray();

		var survive = manager.AddComponent<ZombieSurvive>();
		// One column a stage: ZBDifficultty steps up every third round; each is scaled once by the lobby's difficulty.
		survive.ZBHealth = new[] { 100, 150, 200, 300, 400 };
		survive.ZBDamage = new[] { 10, 15, 20, 25, 30 };
		survive.ZBPrice = new[] { 50, 60, 80, 100, 120 };
		survive.BossZBHealth = new[] { 1000, 1500, 2000, 3000, 4000 };
		survive.BossZBDamage = new[] { 30, 40, 50, 60, 80 };
		survive.BossZBPrice = new[] { 500, 600, 800, 1000, 1200 };
		survive.ZBSpawnRate = new[] { 4f, 3.5f, 3, 2.5f, 2 };
		survive.ZBMax = new[] { 6, 8, 10, 12, 14 };
		// Easy, Normal, Hard, Hell, as the lobby and practice screens number them.
		survive.ModeDifficulty = new[] { 0.6f, 1, 1.5f, 2 };
		survive.GUIForm = new GUIStyle(); survive.RoundForm = new GUIStyle { fontSize = 60 };
		survive.GameEndingGUI = new GUIStyle(); survive.PlayerNameGUI = new GUIStyle();
		survive.MobileButtom = GameObject.Find("TouchScreen");
		survive.PlayerCameraPivot = GameObject.Find("CameraPivot").transform;
		var upper = Make("UperCamera");
		upper.transform.position = new Vector3(0, 40, 0);
		upper.transform.rotation = Quaternion.Euler(90, 0, 0);
		upper.AddComponent<Camera>();
		upper.SetActive(false);
		survive.UperCamera = upper;
	}

	/// <summary>A zombie: root collider for blasts (avatar layer), head and body hit boxes for shots, a walking and attacking model.</summary>
	static GameObject Zombie(string name, float speed) {
		var zombie = Engine.Prefab(Make(name, null, "ZombieEnemy"));
		zombie.layer = Match.AvatarLayer;
		zombie.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
		zombie.AddComponent<Rigidbody>().isKinematic = true;
		var agent = zombie.AddComponent<NavMeshAgent>();
		agent.speed = speed; agent.stoppingDistance = 0.8f;
		var model = Make("Model", zombie.transform);
		var animation = model.AddComponent<Animation>();
		foreach (var clip in new[] { "Walk", "Attack" }) animation.AddClip(new AnimationClip { name = clip, length = 1, wrapMode = WrapMode.Loop }, clip);
		var ai = zombie.AddComponent<ZombieAI>();
		ai.AnimObj = model; ai.AnimationName = new[] { "Walk", "Attack" }; ai.AnimateSpeed = new[] { 1f, 1.5f };
		ai.AttackRange = 1.2f;
		ai.RagdollRigid = new[] { Part(zombie, "Body", new Vector3(0, -0.125f, 0), new Vector3(0.6f, 1.55f, 0.5f), 1), Part(zombie, "Head", new Vector3(0, 0.825f, 0), new Vector3(0.35f, 0.35f, 0.35f), 2) };
		// ZombieAI turns the searcher on, on the server only.
		var searcher = zombie.AddComponent<ZombieEnSearcher>();
		searcher.NoneDetectLayer = 1 << Match.AvatarLayer;
		searcher.enabled = false;
		return zombie;
	}

	static Rigidbody Part(GameObject zombie, string name, Vector3 center, Vector3 size, float rate) {
		var part = Make(name, zombie.transform, "ZombieEnemy");
		part.layer = Match.HitBoxLayer;
		part.transform.localPosition = center;
		part.AddComponent<BoxCollider>().size = size;
		var reciever = part.AddComponent<ZombieDamageReciever>();
		reciever.root = zombie; reciever.MultiRate = rate;
		var body = part.AddComponent<Rigidbody>();
		body.isKinematic = true;
		return body;
	}

	/// <summary>CollectionMode on the NetWorkManager and the treasure it drops.</summary>
	public static void Collection(string map) {
		var manager = GameObject.FindGameObjectWithTag("NetWorkManager");
		var treasure = Engine.Prefab(Make("Treasure"));
		treasure.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
		treasure.AddComponent<Rigidbody>();
		var script = treasure.AddComponent<CollectionmodePrefabscript>();
		script.LeftTime = 15;
		script.Text3D = Make("Countdown", treasure.transform);
		script.Text3D.transform.localPosition = new Vector3(0, 0.8f, 0);
		script.Text3D.AddComponent<TextMesh>();
		script.Rubby = Make("Ruby", treasure.transform);
		script.Rubby.AddComponent<ParticleEmitter>();
		var mode = manager.AddComponent<CollectionMode>();
		mode.Treasure = treasure; mode.SpecialStyle = new GUIStyle { fontSize = 40 };
	}
}
