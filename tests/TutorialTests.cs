using UnityEngine;
using Xunit;

public class TutorialTests {
	TutorialGUI tutorial;
	CharacterController player;
	bool menuBuilt;

	void Tutorial() {
		Play.Level(() => {
			Play.Add<BoxCollider>("Ground").transform.localScale = new Vector3(100, 1, 100);
			tutorial = Play.Add<TutorialGUI>("Tutorial");
			tutorial.TutorialTexture = new Texture2D(1280, 720) { name = "Instructions" };
			var point = Play.Make("Point", tutorial.transform);
			point.transform.position = new Vector3(0, 0.5f, 30);
			var hide = Play.Add<trigger>("Hide", tutorial.transform);
			hide.NextPoint = point.transform;
			var box = hide.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.transform.position = new Vector3(0, 1.5f, 5);
			var exit = Play.Add<BoxCollider>("Exit", tutorial.transform);
			exit.isTrigger = true;
			exit.transform.position = new Vector3(0, 1.5f, 35);
			exit.gameObject.AddComponent<TriggedChangeScence>();
			Play.Make("Preload").tag = "Preload";
			player = Play.Add<CharacterController>("Player");
			player.tag = "Player";
			player.transform.position = new Vector3(0, 1.6f, 0);
		}, ("StartMenuScene", () => menuBuilt = true));
	}

	void WalkUntil(System.Func<bool> arrived) {
		for (int step = 0; step < 100 && !arrived(); step++) {
			player.Move(new Vector3(0, -0.05f, 0.1f));
			Engine.Frame();
		}
	}

	[Fact]
	public void J23_TutorialOverlayTriggersAndExit() {
		Tutorial();
		Engine.Frame();
		Assert.True(Play.Shows("Instructions"));
		Assert.True(Play.Shows("(Tap To Hide The Instruction)"));

		Play.Press("mouse 0");
		Assert.False(tutorial.DisplayBool);
		Assert.True(Play.Shows("Show Tutorial"));
		GUI.Click("Show Tutorial");
		Engine.Frame();
		Assert.True(tutorial.DisplayBool);

		WalkUntil(() => !tutorial.enabled);
		Assert.False(tutorial.enabled);
		Assert.False(tutorial.DisplayBool);
		Assert.Equal(new Vector3(0, 2.5f, 30), player.transform.position);
		Engine.Frame();
		Assert.False(Play.Shows("Instructions"));

		WalkUntil(() => Play.Logged("PPD"));
		Assert.False(menuBuilt);
		Engine.RunFor(0.3f);
		Assert.True(menuBuilt);
		Assert.Equal("StartMenuScene", Application.loadedLevelName);
	}
}
