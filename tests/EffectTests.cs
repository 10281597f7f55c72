using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests {

	[Fact]
	public void J25_ShortLivedObjectsGoOnTime() {
		GameObject now = null, later = null, hole = null, wall = null;
		Play.Level(() => {
			now = Play.Add<Destroy>("Now").gameObject;
			later = Play.Add<DestroyAfter>("Later").gameObject;
			later.GetComponent<DestroyAfter>().destroyAfter = 2;
			wall = Play.Make("Wall");
			wall.transform.position = new Vector3(0, 0, 10);
			var effect = Play.Add<CreateExplodeEffect>("Rocket");
			effect.transform.position = new Vector3(1, 2, 3);
			effect.Explosion = Engine.Prefab(Play.Make("Explosion"));
		});
		RifleScript.ObjectShootingAt = wall.transform;
		Engine.Frame();
		Assert.True(now == null);
		var explosion = GameObject.Find("Explosion(Clone)");
		Assert.Equal(new Vector3(1, 2, 3), explosion.transform.position);

		hole = Play.Add<BulletHoleDestroy>("Hole").gameObject;
		Engine.Frame();
		Assert.Same(wall.transform, hole.transform.parent);
		wall.transform.position += Vector3.up;
		Assert.Equal(1, hole.transform.position.y, 3);
		Engine.RunFor(1.5f);
		Assert.True(later != null);
		Engine.RunFor(1);
		Assert.True(later == null);
		Assert.True(hole != null);
		Engine.RunFor(28);
		Assert.True(hole == null);
	}

	[Fact]
	public void J25_ScreenTexturesAndQuitButton() {
		ShowTexture show = null;
		Play.Level(() => {
			Play.Add<DeadPlayerSc>("Blood").BloodTexture = new Texture2D(8, 8) { name = "Blood" };
			show = Play.Add<ShowTexture>("Splash");
			show.textureToShow = new Texture2D(8, 8) { name = "Splash" };
			Play.Add<Deadcam>("DeadCamera");
		});
		Engine.Frame();
		var full = new Rect(0, 0, 1024, 768);
		Assert.Equal(full, GUI.Drawn.Single(i => i.Text == "Blood").Screen);
		Assert.Equal(full, GUI.Drawn.Single(i => i.Text == "Splash").Screen);
		Assert.Equal(new Rect(312, 384, 150, 30), GUI.Drawn.Single(i => i.Text == "You Died,Click to Quit").Screen);
		show.show = false;
		Engine.Frame();
		Assert.False(Play.Shows("Splash"));
		GUI.Click("You Died,Click to Quit");
		Engine.Frame();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J25_DeadBodiesOnePerTwoSeconds() {
		GameObject avatar = null;
		Play.Level(() => {
			avatar = Play.Make("Avatar");
			avatar.transform.position = new Vector3(4, 0, 4);
			avatar.AddComponent<Playdead>().DeadSoldier = Engine.Prefab(Play.Make("Body"));
		});
		Engine.Frame();
		avatar.SendMessage("Die", 3);
		avatar.SendMessage("Die", 3);
		Engine.Frame();
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Body(Clone)");
		Engine.RunFor(2.1f);
		avatar.SendMessage("Die", 3);
		Engine.Frame();
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "Body(Clone)"));
	}

	[Fact]
	public void J25_BounceMaterialAndCache() {
		Rigidbody body = null;
		RandomMat wallpaper = null;
		Play.Level(() => {
			var pad = Play.Add<BoxCollider>("Pad");
			pad.isTrigger = true;
			pad.gameObject.AddComponent<AudioSource>();
			pad.gameObject.AddComponent<BumpRigid>().Bouncing = new AudioClip { name = "boing" };
			body = Play.Add<Rigidbody>("Player");
			body.tag = "Player";
			body.gameObject.AddComponent<BoxCollider>();
			body.transform.position = new Vector3(0, 3, 0);
			body.velocity = new Vector3(0, -5, 0);
			wallpaper = Play.Add<Renderer>("Poster").gameObject.AddComponent<RandomMat>();
			wallpaper.renderer.sharedMaterial = new Material();
			wallpaper.LWPTex = new Texture[] { new Texture2D(4, 4) { name = "Only" } };
			Play.Add<CacheCleaner>("Cache");
		});
		Engine.FrameTime = 0.02f;
		Caching.spaceOccupied = 1000;
		Engine.LoadLevel("Test");
		Assert.Equal(0, Caching.spaceOccupied);
		Engine.Frame();
		Assert.Equal("Only", wallpaper.renderer.material.GetTexture(0).name);
		for (int i = 0; i < 40 && body.velocity.y <= 0; i++) Engine.Frame();
		Assert.True(body.velocity.y > 0);
		Assert.Equal("boing", GameObject.Find("Pad").audio.Played.Single().name);
		Engine.FrameTime = 1f / 60f;
	}

	[Fact]
	public void J25_CullingMaskFollowsPeerType() {
		Camera camera = null;
		Play.Level(() => camera = Play.Add<PeerCullingMask>("Camera").gameObject.AddComponent<Camera>());
		Engine.Frame();
		Assert.Equal(1, camera.cullingMask);
		Network.InitializeServer(4, 25001);
		Engine.Frame();
		Assert.Equal(1 << 14 | 1, camera.cullingMask);
	}

	[Fact]
	public void J25_AimAgentAndTimedPrints() {
		AutoTest aim = null;
		TestNavMesh walker = null;
		Play.Level(() => {
			var target = Play.Make("Target");
			target.transform.position = new Vector3(10, 5, 0);
			aim = Play.Add<AutoTest>("Turret");
			aim.LookAtPos = target.transform;
			aim.Obj1 = Play.Make("Barrel", aim.transform).transform;
			walker = Play.Add<NavMeshAgent>("Walker").gameObject.AddComponent<TestNavMesh>();
			walker.Target = target.transform;
			Play.Add<FuckingTest>("Timer").DOggererer = 1;
		});
		Engine.Frame();
		Assert.Equal(1f / 60, float.Parse(Engine.Log[0]), 4);
		Assert.Equal("Oh Shot", Engine.Log[1]);
		Play.Press("mouse 0");
		Engine.RunFor(4);
		Assert.Equal(90, aim.transform.eulerAngles.y, 1);
		Assert.Equal(Quaternion.LookRotation(new Vector3(10, 5, 0) - aim.transform.position).eulerAngles.x, aim.Obj1.eulerAngles.x, 1);
		Assert.True(Vector3.Distance(walker.transform.position, new Vector3(10, 0, 0)) < 0.2f);
		Assert.Equal(1 + 1f / 60, float.Parse(Engine.Log[2]), 4);
	}
}
