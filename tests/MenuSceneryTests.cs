/*
 * Builds a small menu scene by hand. It has a camera that Cameratran moves between two poses, a
 * soldier that MenuSoldierRotate turns by key or touch, and a random music player with two
 * half-second clips. The tests check turning, touch selection, the camera ease and back-to-back
 * songs.
 */
using UnityEngine;
using Xunit;

public class MenuSceneryTests {
	MenuSoldierRotate soldier;
	Cameratran cameraTran;
	random music;

	void Menu() {
		Play.Level(() => {
			var cam = Play.Add<Camera>("Main Camera");
			cam.transform.position = new Vector3(0, 1, -10);
			cameraTran = cam.gameObject.AddComponent<Cameratran>();
			cameraTran.TheCamera = cam.transform;
			cameraTran.smoothTime = 2;
			cameraTran.CameraPos = new[] { new Vector3(0, 1, -10), new Vector3(5, 2, -6) };
			cameraTran.CameraRot = new[] { Vector3.zero, new Vector3(0, 30, 0) };
			soldier = Play.Add<BoxCollider>("Soldier").gameObject.AddComponent<MenuSoldierRotate>();
			// The soldier has a box collider and this tag, and a touch on the soldier is expected
			// to select it.
			soldier.tag = "BotDetected";
			soldier.transform.position = new Vector3(0, 1, 0);
			soldier.CameraObj = cam.gameObject;
			music = Play.Add<AudioSource>("Music").gameObject.AddComponent<random>();
			music.Songs = new[] { new AudioClip { name = "one", length = 0.5f }, new AudioClip { name = "two", length = 0.5f } };
		});
		// status is static, so it is reset after the level is built. Otherwise a value set in
		// another test would carry over.
		Cameratran.status = 0;
	}

	[Fact]
	public void J24_MenuSceneryTurnsEasesAndPlays() {
		Menu();
		Input.Hold("d");
		Engine.RunFor(1);
		Input.Release("d");
		// Holding d for one second is expected to turn the soldier by 4.5 degrees of yaw.
		Assert.Equal(4.5, soldier.transform.eulerAngles.y, 0.01);

		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(512, 384), phase = TouchPhase.Began });
		Engine.Frame();
		Assert.True(soldier.Selected);
		float before = soldier.transform.eulerAngles.y;
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(532, 384), phase = TouchPhase.Moved });
		Engine.Frame();
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(552, 384), phase = TouchPhase.Moved });
		Engine.Frame();
		// Two moves of 20 pixels each, at 3 per pixel scaled by deltaTime, turn the soldier back
		// by 120 × deltaTime.
		Assert.Equal(before - 2 * 20 * 3 * Time.deltaTime, soldier.transform.eulerAngles.y, 2);
		Input.SetTouches();
		Engine.Frame();
		Assert.False(soldier.Selected);

		Cameratran.status = 1;
		Engine.RunFor(5);
		// With status 1, the camera must reach the second pose, (5, 2, -6) with 30 degrees of yaw,
		// within five seconds.
		Assert.True(Vector3.Distance(cameraTran.TheCamera.position, new Vector3(5, 2, -6)) < 0.01f);
		Assert.Equal(30, cameraTran.TheCamera.eulerAngles.y, 1);

		// About 6 s have run with 0.5 s clips, which gives roughly 12 plays, so 11 to 13 are
		// allowed.
		Assert.InRange(music.audio.Played.Count, 11, 13);
		Assert.True(music.audio.isPlaying);
	}

	[Fact]
	public void TouchOffTheSoldierDoesNotTurnIt() {
		Menu();
		Engine.Frame();
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(10, 10), phase = TouchPhase.Began });
		Engine.Frame();
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(60, 10), phase = TouchPhase.Moved });
		Engine.Frame();
		Assert.False(soldier.Selected);
		// A touch at (10, 10) misses the soldier, so the soldier stays unselected and unturned.
		Assert.Equal(0, soldier.transform.eulerAngles.y, 3);
	}
}
