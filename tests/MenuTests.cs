/*
 * Drives the start menu through its GUI. The tests cover hosting a lobby and setting its time,
 * bots, difficulty and map, and zombie mode with its four-player cap, difficulty cycle and the
 * kick of a fifth peer. They also cover the practice setup with its back and escape paths, and the
 * loadout screen that saves weapons to PlayerPrefs. Menu starts the menu on a 1024 by 768 screen,
 * while Peer.Host opens the lobby as host under the given name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
	static void Menu() {
		Levels.Start(1024, 768, Path.GetTempFileName());
		Engine.Frame();
	}

	static string Text(string window, int index) { return GUI.Drawn.Where(i => i.Window == window && i.Kind == "label").ElementAt(index).Text; }

	[Fact]
	public void J1_HostSetsUpTheLobbyAndStarts() {
		Peer.Host("Ann");
		Assert.True(Network.isServer);
		Assert.Equal("Ann", PlayerPrefs.GetString("UserNameData"));
		Assert.True(Play.Shows("Game Lobby[Private]"));

		// Field 0 sets the match time and field 1 the bot count, as the asserts below show.
		GUI.Type("0", "120");
		GUI.Type("1", "3");
		Engine.Frame();
		GUI.Click("Idiot", "Seting");
		Engine.Frame();
		Assert.Equal(120, MenuJoinGame.DeathMatchTime);
		Assert.Equal(3, MenuJoinGame.StaticBotNum);
		Assert.Equal(1, MenuJoinGame.StaticDifficult);
		// The second > in the Seting window (index 1) changes the map, here to Harbor, and the
		// loaded level name then shows that map.
		GUI.Click(">", "Seting", 1);
		Engine.Frame();
		Assert.True(Play.Shows("Harbor"));
		GUI.Click("Start");
		Engine.Frames(2);
		Assert.Equal("Harbor-DeathMatch", Application.loadedLevelName);
	}

	[Fact]
	public void ZombieModeLimitsAndCyclesDifficulty() {
		Peer.Host("Ann");
		// The first > switches the mode to zombie, which is capped at four players.
		GUI.Click(">", "Seting");
		Engine.Frame();
		Assert.True(Play.Shows("Limited to 4P!"));
		Assert.True(Play.Shows("Normal"));
		foreach (var level in new[] { "Normal", "Hard", "Hell" }) { GUI.Click(level, "Seting"); Engine.Frame(); }
		// Each click moves the difficulty one step on, so three clicks from Normal wrap round to
		// 0. The practice test below reaches 2 from Easy with two clicks.
		Assert.Equal(0, ZombieSurvive.DifficultyModeSet);
		GUI.Click(">", "Seting");
		Engine.Frame();
		// A second > moves to Collection mode, which allows no bots.
		Assert.True(Play.Shows("Collection"));
		Assert.True(Play.Shows("NO BOT!!"));
		GUI.Click("Quit");
		Engine.Frame();
		// Quit stops the server and brings the Menu object back.
		Assert.False(Network.isServer);
		Assert.True(GameObject.Find("Menu").activeSelf);
	}

	[Fact]
	public void ZombieStartKicksTheFifthAndTheMatchStartsWithFour() {
		Peer.Host("Ann");
		GUI.Click(">", "Seting");
		Engine.Frame();
		var peers = new[] { "Joe", "Kim", "Lee" }.Select(Peer.Join).ToList();
		try {
			// Their joins' own kick checks pass first; Start comes before the one of the fifth.
			Peer.Until(() => false, 1);
			peers.Add(Peer.Join("Max"));
			GUI.Click("Start");
			Engine.Frames(2);
			// Only four seats are expected, because Max was kicked.
			Assert.Equal(4, GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>().ShouldEnteredPlayer);
			Assert.True(Peer.Until(() => Play.Shows("Game Started")));
			// peers[3] is Max, who is sent back to the menu's Multiplayer button.
			Assert.True(peers[3].Shows("button \"Multiplayer\""));
		} finally { foreach (var peer in peers) peer.Dispose(); }
	}

	[Fact]
	public void J4_PracticeStartsAOneSeatZombieLevel() {
		Menu();
		GUI.Click("Practice");
		Engine.Frame();
		GUI.Click(">", "Seting");
		Engine.Frame();
		GUI.Click("Easy", "Seting");
		Engine.Frame();
		GUI.Click("Normal", "Seting");
		Engine.Frame();
		Assert.True(Play.Shows("Recommend For Multi-Player"));
		Assert.Equal(2, ZombieSurvive.DifficultyModeSet);
		Assert.True(Play.Shows("Harbor"));
		GUI.Click("Start", "Seting");
		Engine.Frame();
		Assert.True(Network.isServer);
		// Practice hosts a server for a single player and loads the zombie level of the chosen
		// map.
		Assert.Equal(1, MenuJoinGame.TotalPlayer);
		Assert.Equal("Harbor-Zombie", Application.loadedLevelName);
	}

	[Fact]
	public void PracticeBackAndEscapeReturnToTheMenu() {
		Menu();
		GUI.Click("Practice");
		Engine.Frame();
		GUI.Click("Back", "Seting");
		Engine.Frames(2);
		Assert.True(Play.Shows("Practice"));
		GUI.Click("Practice");
		Engine.Frame();
		Play.Press("escape");
		// Escape closes the practice screen, so its object no longer exists and the Menu is active
		// again.
		Assert.True(GameObject.Find("Menu").activeSelf);
		Assert.Null(GameObject.Find("Practice"));
	}

	[Fact]
	public void J5_LoadoutNeverRepeatsAWeaponAndIsSaved() {
		Menu();
		GUI.Click("Equipment");
		Engine.Frame();
		// Equipment sets the menu camera to status 1, and Back sets it back to 0.
		Assert.Equal(1, Cameratran.status);
		GUI.Click(">", "Main Weapon");
		Engine.Frame();
		// One > on the main weapon shows Weapons[2], and only that preview object is active.
		Assert.True(Play.Shows(Match.Weapons[2]));
		Assert.True(GameObject.Find("Equipment/FirstWeaponPreview/" + Match.Weapons[2]).activeSelf);
		Assert.False(GameObject.Find("Equipment/FirstWeaponPreview/" + Match.Weapons[0]).activeSelf);
		GUI.Click(">", "Main Weapon");
		Engine.Frame();
		GUI.Click("<", "Second Weapon");
		Engine.Frame();
		GUI.Click("<", "Second Weapon");
		Engine.Frame();
		// The two weapon textures must differ, because a weapon is never repeated.
		Assert.Equal(new[] { Match.Weapons[2], Match.Weapons[0] }, GUI.Drawn.Where(i => i.Kind == "texture").Take(2).Select(i => i.Text));
		for (int i = 0; i < 3; i++) { GUI.Click(">", "Special Gear"); Engine.Frame(); }
		Assert.True(Play.Shows(Match.SpecialGears.Last()));
		GUI.Click("Back");
		Engine.Frame();
		// The saved values 3 and 1 are each one above the Match.Weapons indexes of the previews
		// checked before. The gear is saved as its plain index.
		Assert.Equal(3, PlayerPrefs.GetInt("FirstWeapon"));
		Assert.Equal(1, PlayerPrefs.GetInt("SecondWeapon"));
		Assert.Equal(Match.SpecialGears.Length - 1, PlayerPrefs.GetInt("SpecialGear"));
		Assert.Equal(0, Cameratran.status);
		Assert.True(GameObject.Find("Menu").activeSelf);
	}
}
