/*
 * Runs the lobby and match start across two game processes. Peer.Host makes this process host the
 * lobby as the first player. Peer.Join starts a client whose handle reads its screen through
 * Shows, Printed and Objects, and takes commands through Type; each handle lives for its using
 * block. Clicks on this process's GUI test what the joiner receives, and Peer.Until advances
 * frames until a condition holds, so a check on either side waits instead of reading a single
 * frame.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Two game processes: this one, and the example host as a second peer. The lobby announces itself by multicast, so these run only inside the private network namespace that .ci/run sets up.</summary>
public class NetworkTests {
	/// <summary>
	/// Opens the multiplayer menu from a fresh start, one frame per screen.
	/// </summary>
	static void Menu() {
		Play.RequirePrivateNetwork();
		Levels.Start(1024, 768, Path.GetTempFileName());
		Engine.Frame();
		GUI.Click("Multiplayer");
		Engine.Frame();
	}

	[Fact]
	public void J2_ClientJoinsSeesTheLobbyAndQuits() {
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe")) {
			// The joiner's lobby lists both players as ready.
			Assert.True(joe.Shows("\"Ann   : Ready to Go!\""));
			Assert.True(joe.Shows("\"Joe   : Ready to Go!\""));
			// The host's bot count and Seting choice reach the joiner as "Bots : 2" and "Basic".
			GUI.Type("1", "2");
			Engine.Frame();
			GUI.Click("Idiot", "Seting");
			Engine.Frame();
			Assert.True(joe.Shows("\"Bots : 2\""));
			Assert.True(joe.Shows("\"Basic\""));
			joe.Type("click Quit");
			// When the joiner quits, the host drops it from its list and the joiner is back at the
			// multiplayer menu.
			Assert.True(Peer.Until(() => !Play.Shows("Joe : Ready!")));
			Assert.True(joe.Shows("button \"Multiplayer\""));
		}
	}

	[Fact]
	public void JoinerGetsTimeAndZombieLevelAndHostingAgainListsNobodyGone() {
		Peer.Host("Ann");
		// A value typed before anyone joins still reaches the joiner as "90".
		GUI.Type("0", "90");
		Engine.Frame();
		using (var joe = Peer.Join("Joe")) {
			Assert.True(joe.Shows("\"90\""));
			GUI.Click(">", "Seting");
			Engine.Frame();
			Assert.True(joe.Shows("\"Normal\""));
			// The host quits, hosts again and steps back with "<". The new lobby must list only
			// the host, with no leftover ready row or kick button.
			foreach (var button in new[] { "Quit", "Multiplayer", "Host", "<" }) { GUI.Click(button); Engine.Frame(); }
			Assert.True(Peer.Until(() => Play.Shows("Ann : Ready!")));
			Assert.False(Play.Shows(" : Ready!") || Play.Shows("Kick it"));
			GUI.Click("Start");
			Engine.Frames(2);
			Assert.True(Peer.Until(() => Play.Shows("Game Started")));
		}
	}

	[Fact]
	public void PlayerNumberedPastTheLobbySlotsIsTurnedAway() {
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe")) {
			// Each join takes the next player number: Joe leaves and joins until he is number 64.
			for (int number = 2; number < 65; number++) {
				joe.Type("click Quit");
				Assert.True(Peer.Until(() => !Play.Shows("Joe : Ready!")));
				joe.Type("click Multiplayer");
				joe.Type("click Join");
				// At number 64 the join is refused, so the loop does not wait for a ready row. The
				// joiner ends at the menu, and no exception appears in the host's log.
				if (number < 64) Assert.True(Peer.Until(() => Play.Shows("Joe : Ready!")));
			}
			Assert.True(joe.Shows("button \"Multiplayer\""));
			Assert.False(Play.Shows("Joe : Ready!") || Engine.Log.Any(l => l.Contains("Exception")));
		}
	}

	[Fact]
	public void KickedOrLeftBehindTheClientGoesBackToTheMenu() {
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe")) {
			// Kicking sends the joiner back to the menu. In the second lobby, the host quitting
			// does the same.
			GUI.Click("Kick it", "PlayerList");
			Engine.Frame();
			Assert.True(joe.Shows("button \"Multiplayer\""));
			Assert.False(Play.Shows("Joe : Ready!"));
		}
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe")) {
			GUI.Click("Quit");
			Engine.Frame();
			Assert.True(joe.Shows("button \"Multiplayer\""));
		}
	}

	[Fact]
	public void StartLoadsTheMapOnEveryPeer() {
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe")) {
			GUI.Click("Start");
			Engine.Frames(2);
			// Both peers load the deathmatch map, and the joiner prints the load line.
			Assert.Equal("Warehouse-DeathMatch", Application.loadedLevelName);
			Assert.True(joe.Printed("Map load=> Warehouse-DeathMatch"));
		}
	}

	[Fact]
	public void FailedConnectionShowsWhyAndOkGoesBack() {
		Menu();
		GUI.Click("Join");
		// Join with no host running fails. The window's label carries the ConnectionFailed reason,
		// and OK returns to the multiplayer menu.
		Assert.True(Peer.Until(() => Play.Shows("Failed To Connect")));
		Assert.Contains("ConnectionFailed", GUI.Drawn.First(i => i.Window == "Failed To Connect" && i.Kind == "label").Text);
		GUI.Click("OK...");
		Engine.Frames(2);
		Assert.True(Play.Shows("Multiplayer"));
	}

	[Fact]
	public void J3_HostAnnouncesTheServerEverySecond() {
		Menu();
		using (var listen = new UdpClient()) {
			// ReuseAddress lets the bind succeed even if the announce port is already bound on
			// this machine.
			listen.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listen.Client.Bind(new IPEndPoint(IPAddress.Any, MenuJoinGame.startup_port));
			listen.JoinMulticastGroup(MenuJoinGame.group_address);
			GUI.Click("Host");
			Engine.Frame();
			// The first announcement arrives within 3 s of hosting and reads "GameServer" in
			// ASCII.
			Assert.True(Peer.Until(() => listen.Available > 0, 3));
			var from = new IPEndPoint(IPAddress.Any, 0);
			Assert.Equal("GameServer", System.Text.Encoding.ASCII.GetString(listen.Receive(ref from)));
			float first = Time.time;
			Assert.True(Peer.Until(() => listen.Available > 0, 3));
			// The next one arrives 0.8 to 1.2 s of game time later.
			Assert.InRange(Time.time - first, 0.8f, 1.2f);
		}
	}

	[Fact]
	public void J26_ServerMakesEveryPlayerOnEveryPeer() {
		Peer.Host("Ann");
		using (var joe = Peer.Join("Joe"))
		using (var bob = Peer.Join("Bob")) {
			// Three steps right in Seting select the Online mode.
			for (int i = 0; i < 3; i++) { GUI.Click(">", "Seting"); Engine.Frame(); }
			Assert.True(Play.Shows("Online"));
			GUI.Click("Start");
			Engine.Frames(2);
			Assert.Equal("Warehouse-Online", Application.loadedLevelName);
			var online = GameObject.Find("Players").GetComponent<PosRotNew>();
			// Waits until the first three player slots each have an object and a name. They must
			// then follow join order, with MyID 0, 1 and 2.
			Assert.True(Peer.Until(() => online.OnlinePlayerObject.Take(3).All(p => p != null) && online.OnlinePlayerName.Take(3).All(n => n != null)));
			Assert.Equal(new[] { "Ann", "Joe", "Bob" }, online.OnlinePlayerName.Take(3));
			Assert.Equal(new[] { 0, 1, 2 }, online.OnlinePlayerObject.Take(3).Select(p => p.GetComponent<AnimPosRotSycrozine>().MyID));
			Assert.Equal(3, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "OnlinePlayer(Clone)"));
			foreach (var peer in new[] { joe, bob }) {
				// Each joiner also sees three avatars and prints no failed RPC.
				Assert.Equal(3, peer.Objects("OnlinePlayer(Clone)", 3));
				Assert.False(peer.Printed("RPC call failed", 0.1f));
			}
		}
	}
}
