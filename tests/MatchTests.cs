/*
 * Hosts the Warehouse deathmatch through Host, which fills MenuJoinGame's static settings, loads
 * the level and runs one frame. The tests check seat sync, the countdown and end screen with
 * Restart and Quit, and waiting for absent players. They also check the score board toggle and the
 * fading of the join lines. One test instead uses Peer to host from the menu and join two more
 * peers, so leave lines and restarts are seen across connections.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests {
	/// <summary>This peer hosts the deathmatch level with bots, one frame in.</summary>
	static Server_PosRotMapAnim Host(int bots, int players = 1, int seconds = 300) {
		Levels.Start(1024, 768, Path.GetTempFileName());
		PlayerPrefs.SetString("UserNameData", "Ann");
		// These statics are set before LoadLevel, because the level is expected to take its player
		// count, bots, difficulty and match time from them.
		MenuJoinGame.TotalPlayer = players; MenuJoinGame.StaticBotNum = bots;
		MenuJoinGame.StaticDifficult = 0; MenuJoinGame.DeathMatchTime = seconds;
		Network.InitializeServer(4, 25001);
		Engine.LoadLevel("Warehouse-DeathMatch");
		Engine.Frame();
		return GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
	}

	static string[] Labels(string window) { return GUI.Drawn.Where(i => i.Window == window && i.Kind == "label").Select(i => i.Text).ToArray(); }

	[Fact]
	public void J7_HostWithBotsEntersAndStaysInSync() {
		var net = Host(2);
		Assert.True(Server_PosRotMapAnim.StartGame);
		var bodies = new[] { net.currentPlayer, net.BotPlayer[1], net.BotPlayer[2] };
		var points = GameObject.FindGameObjectsWithTag("RebornPoint").Select(p => p.transform.position).ToArray();
		// The local body and the two bots must each stand on one of the RebornPoint positions.
		Assert.All(bodies, b => Assert.Contains(b.transform.position, points));
		Assert.Equal("Ann", net.PlayerName[0]);
		Assert.All(new[] { 1, 2 }, i => Assert.Contains(net.PlayerName[i], net.BotNames));
		Assert.Equal(3, net.GameingPlayer.Count(p => p != null));

		Engine.RunFor(2);
		// After two seconds, each seat's synced copy must be within 0.5 of the body it mirrors.
		for (int i = 0; i < 3; i++) Assert.True(Vector3.Distance(bodies[i].transform.position, net.GameingPlayer[i].transform.position) < 0.5f);
		Assert.True(Play.Shows("Ann Joined The Game!!"));
		Assert.True(Play.Shows("Game Started"));

		var avatar = net.GameingPlayer[0].transform;
		int sends = 0;
		Input.Hold("MoveFoward");
		for (int f = 0; f < 60; f++) {
			var before = avatar.position;
			Engine.Frame();
			// Each frame in which the synced avatar moved counts as one received update. So 16 to
			// 17 moves over 60 frames measures how often positions are sent, not how fast the
			// avatar walks.
			if (avatar.position != before) sends++;
		}
		Input.Release("MoveFoward");
		Assert.InRange(sends, 16, 17);
		Assert.Equal((int)Actions.WALKFOWARD, avatar.GetComponent<AnimPosRotSycrozine>().AnimID);
		var bot = net.BotPlayer[1].GetComponent<AIMutipleyer>();
		Assert.Equal(bot.AnimStatus, net.GameingPlayer[1].GetComponent<AnimPosRotSycrozine>().AnimID);

		Play.Press("tab");
		var board = Labels("ScoreBoard");
		Assert.Equal(new[] { "Ann", net.PlayerName[1], net.PlayerName[2] }, board.Where(t => t == "Ann" || net.BotNames.Contains(t)));
		// The host shows 0ms latency and each bot shows -1ms.
		Assert.Equal(new[] { "Latency", "0ms", "-1ms", "-1ms" }, board.Where(t => t.EndsWith("ms") || t == "Latency"));
	}

	[Fact]
	public void J16_DeathMatchCountsDownEndsAndRestartsOrQuits() {
		var net = Host(1, seconds: 3);
		var match = net.GetComponent<DeathMatch>();
		Engine.RunFor(1.5f);
		// In a 3 s match, 1.5 s in leaves 1 to 2 s shown. After 3.5 s in all, the match has ended.
		Assert.InRange(match.TimeShow, 1, 2);
		Assert.True(Play.Shows("Time :" + match.TimeShow));
		Assert.False(Play.Shows("Gane Over"));
		Engine.RunFor(2);
		Assert.True(match.GameEnd);
		// Each line of the end window pairs a name with its score, in seat order.
		Assert.Equal(new[] { "Ann : " + net.Score[0], net.PlayerName[1] + " : " + net.Score[1] }, Labels("Gane Over"));

		GUI.Click("Restart");
		Engine.Frames(2);
		var again = GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>();
		// Restart reloads the level, so the new manager has to be looked up again instead of
		// reusing the old one.
		Assert.NotSame(net, again);
		Assert.Equal("Warehouse-DeathMatch", Application.loadedLevelName);
		Assert.False(Play.Shows("Gane Over"));
		Assert.True(Play.Shows("Game Started"));
		Engine.RunFor(3);
		GUI.Click("Quit");
		Engine.Frames(2);
		Assert.Equal("StartMenuScene", Application.loadedLevelName);
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.True(Play.Shows("Multiplayer"));
	}

	[Fact]
	public void LeaveLineShowsOnceAndRestartWaitsForWhoIsLeft() {
		Peer.Host("Ann");
		// Field 0 holds the match time, here 12 seconds, so Restart can appear within the
		// 15-second wait below.
		GUI.Type("0", "12");
		Engine.Frame();
		using (var joe = Peer.Join("Joe")) {
			var kim = Peer.Join("Kim");
			GUI.Click("Start");
			Engine.Frames(2);
			Assert.True(Peer.Until(() => GameObject.FindWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>().PlayerName[2] == "Kim"));
			// A condition that is never true makes Until just run the peers for the given number
			// of seconds.
			Peer.Until(() => false, 1);
			kim.Dispose();
			Peer.Until(() => false, 2);
			// The leave line must be drawn once in the frame, not repeated.
			Assert.Equal(1, GUI.Drawn.Count(i => i.Text == "Kim Have Left the Game !"));
			// Joe stays connected for the whole using block, so the restarted match must start
			// with the players who are left.
			Assert.True(Peer.Until(() => Play.Shows("Restart"), 15));
			GUI.Click("Restart");
			Engine.Frames(2);
			Assert.True(Peer.Until(() => Play.Shows("Game Started")));
		}
	}

	[Fact]
	public void MatchWaitsForEveryPlayerToEnter() {
		var net = Host(2, players: 2);
		Engine.RunFor(2);
		Assert.False(Server_PosRotMapAnim.StartGame);
		// Two players are expected and only the host is present, so no seat or bot exists after
		// two seconds.
		Assert.All(net.GameingPlayer, Assert.Null);
		Assert.All(net.BotPlayer, Assert.Null);
		Assert.True(Play.Shows("Ann Joined The Game!!"));
		Assert.False(Play.Shows("Game Started"));
	}

	[Fact]
	public void JoinLinesFadeAndTabTogglesTheScoreBoard() {
		Host(0);
		Input.Hold("tab");
		// The board toggles on a press, so holding tab for two frames shows it once, and a second
		// press hides it.
		Engine.Frames(2);
		Input.Release("tab");
		Engine.Frame();
		Assert.True(Play.Shows("ScoreBoard"));
		Play.Press("tab");
		Assert.False(Play.Shows("ScoreBoard"));
		// By 9.5 s the join and start lines have faded.
		Engine.RunFor(9.5f);
		Assert.False(Play.Shows("Ann Joined The Game!!"));
		Assert.False(Play.Shows("Game Started"));
	}
}
