/*
 * Runs the tutorial from the start menu. A tap hides the instructions and Show Tutorial brings
 * them back, and holding MoveFoward ends the tutorial with the player at (0,2,30). After PPD is
 * logged, the game returns to StartMenuScene within 0.3 seconds.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests {
	[Fact]
	public void J23_TutorialOverlayTriggersAndExit() {
		Levels.Start(1024, 768, Path.GetTempFileName());
		Engine.Frame();
		GUI.Click("Tutorial");
		Engine.Frames(2);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		var tutorial = GameObject.Find("Tutorial").GetComponent<TutorialGUI>();
		var player = GameObject.FindWithTag("Player").transform;
		Assert.True(Play.Shows("Instructions"));
		Assert.True(Play.Shows("(Tap To Hide The Instruction)"));

		Play.Press("mouse 0");
		Assert.False(tutorial.DisplayBool);
		Assert.True(Play.Shows("Show Tutorial"));
		GUI.Click("Show Tutorial");
		Engine.Frame();
		Assert.True(tutorial.DisplayBool);

		Input.Hold("MoveFoward");
		// The wait is capped at 600 frames so a trigger that never fires fails the test instead of
		// hanging it.
		for (int f = 0; f < 600 && tutorial.enabled; f++) Engine.Frame();
		Assert.False(tutorial.DisplayBool);
		Assert.Equal(new Vector3(0, 2, 30), player.position);
		Engine.Frame();
		Assert.False(Play.Shows("Instructions"));

		for (int f = 0; f < 600 && !Play.Logged("PPD"); f++) Engine.Frame();
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Engine.RunFor(0.3f);
		Assert.Equal("StartMenuScene", Application.loadedLevelName);
	}
}
