/*
 * Drives the touch layout editor at 640x400 by dragging and pinching buttons, saving, resetting
 * and leaving, then checks that an in-match button loads the saved layout. Each test first builds
 * the scene through Controls. It then advances one engine frame after every change to the touches.
 */
using UnityEngine;
using Xunit;

public class TouchLayoutTests {
	MobileInputCustomize controls;
	GUITexture fire, jump;
	GameObject menu, scenery;

	/// <summary>
	/// The default inset is given at full size, and at 640x400 the editor halves it, so
	/// (1000,100,160,160) shows as (500,50,80,80).
	/// </summary>
	static GUITexture Button(string name, Rect inset) {
		var button = Play.Add<GUITexture>(name);
		var setup = button.gameObject.AddComponent<ButtomsSetup>();
		setup.ValuaName = name;
		setup.DefaultValue = inset;
		return button;
	}

	void Controls() {
		Play.Level(() => {
			menu = Play.Make("Menu");
			scenery = Play.Make("Scenery");
			controls = Play.Add<MobileInputCustomize>("Controls");
			controls.MenuObj = menu;
			controls.ThreeDBackGround = scenery;
			fire = Button("Fire", new Rect(1000, 100, 160, 160));
			jump = Button("Jump", new Rect(100, 100, 80, 80));
			controls.Buttoms = new[] { fire, jump };
		});
		Screen.SetResolution(640, 400, false);
		Engine.LoadLevel("Test");
		Engine.Frame();
	}

	static Touch Finger(int id, float x, float y, TouchPhase phase) {
		return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
	}

	[Fact]
	public void J6_DragPinchSaveAndApplyInMatch() {
		Controls();
		Assert.Equal(new Rect(500, 50, 80, 80), fire.pixelInset);

		// The finger lands inside fire's area (500..580, 50..130), and moving it by (-50,+20)
		// shifts the inset to (450,70).
		Input.SetTouches(Finger(0, 520, 70, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(Finger(0, 470, 90, TouchPhase.Moved));
		Engine.Frame();
		Assert.Equal(new Rect(450, 70, 80, 80), fire.pixelInset);
		Input.SetTouches();
		Engine.Frame();

		// With both fingers over fire, spreading them from 60 to 160 apart grows only fire, by one
		// pixel, while jump keeps its halved width of 40.
		Input.SetTouches(Finger(0, 460, 110, TouchPhase.Began), Finger(1, 520, 110, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(Finger(0, 410, 110, TouchPhase.Moved), Finger(1, 570, 110, TouchPhase.Moved));
		Engine.Frame();
		Assert.Equal(new Rect(450, 70, 81, 81), fire.pixelInset);
		Assert.Equal(new Rect(50, 50, 40, 40), jump.pixelInset);
		Input.SetTouches();
		Engine.Frame();

		// A pinch away from any button grows every button, taking fire from 81 to 82 and jump from
		// 40 to 41.
		Input.SetTouches(Finger(0, 300, 300, TouchPhase.Began), Finger(1, 400, 300, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(Finger(0, 250, 300, TouchPhase.Moved), Finger(1, 450, 300, TouchPhase.Moved));
		Engine.Frame();
		Assert.Equal(82, fire.pixelInset.width);
		Assert.Equal(41, jump.pixelInset.width);
		Input.SetTouches();
		Engine.Frame();

		// Saving stores fire's width under FireX and its x under FirePX, and within 0.6 seconds
		// the editor closes and the menu and scenery come back.
		GUI.Click("Save && Quit");
		Engine.Frame();
		Assert.Equal(82f, PlayerPrefs.GetFloat("FireX"));
		Assert.Equal(450f, PlayerPrefs.GetFloat("FirePX"));
		Engine.RunFor(0.6f);
		Assert.True(menu.activeSelf);
		Assert.True(scenery.activeSelf);
		Assert.False(controls.gameObject.activeSelf);

		string prefs = PlayerPrefs.FilePath;
		GUITexture ingame = null;
		Play.Level(() => {
			ingame = Play.Add<GUITexture>("FireButton");
			var setup = ingame.gameObject.AddComponent<ButtomSetupIngame>();
			setup.ValuaName = "Fire";
			setup.DefaultValue = new Rect(1000, 100, 160, 160);
		});
		// The prefs file is carried into the new level so that ButtomSetupIngame reads the saved
		// values and yields (450,70,82,82).
		PlayerPrefs.FilePath = prefs;
		Engine.RunFor(0.3f);
		Assert.Equal(new Rect(450, 70, 82, 82), ingame.pixelInset);
	}

	[Fact]
	public void ResetRestoresDefaultsAndEscapeLeaves() {
		Controls();
		Input.SetTouches(Finger(0, 520, 70, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(Finger(0, 400, 70, TouchPhase.Moved));
		Engine.Frame();
		Input.SetTouches();
		// Reset puts fire back at its scaled default and deletes FireX, and escape then returns to
		// the menu.
		GUI.Click("Reset");
		Engine.Frame();
		Assert.Equal(new Rect(500, 50, 80, 80), fire.pixelInset);
		Assert.False(PlayerPrefs.HasKey("FireX"));
		Play.Press("escape");
		Engine.Frame();
		Assert.True(menu.activeSelf);
		Assert.False(controls.gameObject.activeSelf);
	}

	[Fact]
	public void SmallButtonsStopShrinking() {
		Controls();
		// With ScaleRate 0.5 the fingers close from 100 to 2 apart, and jump stays at 40 while
		// fire drops from 80 to 31.
		controls.ScaleRate = 0.5f;
		Input.SetTouches(Finger(0, 300, 300, TouchPhase.Began), Finger(1, 400, 300, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(Finger(0, 349, 300, TouchPhase.Moved), Finger(1, 351, 300, TouchPhase.Moved));
		Engine.Frame();
		Assert.Equal(40, jump.pixelInset.width);
		Assert.Equal(31, fire.pixelInset.width);
	}
}
