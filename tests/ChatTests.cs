/*
 * Runs ChattingSystem in a hosted room built by Room, which also wires up three MouseLook objects
 * that the chat must switch off while the player types. The tests read chat fields directly and
 * read the drawn labels through Lines. They check sending, toggling, fading and the password line.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChatTests {
	ChattingSystem chat;
	MouseLook[] looks;

	void Room() {
		Play.Level(() => {
			chat = Play.Add<NetworkView>("NetWorkManager").gameObject.AddComponent<ChattingSystem>();
			chat.WelcomeText = "Welcome!";
			chat.WelcomeText2 = "Press C to talk";
			chat.PassWorder = "let me win";
			looks = new[] { Play.Add<MouseLook>("Body"), Play.Add<MouseLook>("Pivot"), Play.Add<MouseLook>("Camera") };
			chat.objectWithScript1 = looks[0].gameObject;
			chat.objectWithScript2 = looks[1].gameObject;
			chat.objectWithScript3 = looks[2].gameObject;
			chat.GunManager = Play.Make("GearManager");
		});
		// The name is stored before the first frame, and sent lines carry it as a prefix, as the
		// later "Ann: hello there" checks show.
		PlayerPrefs.SetString("UserNameData", "Ann");
		Network.InitializeServer(4, 25001);
		Engine.Frame();
	}

	static string[] Lines() { return GUI.Drawn.Where(i => i.Kind == "label").Select(i => i.Text).ToArray(); }

	[Fact]
	public void J19_ChatSendsNamedLinesAndShowsRecentOnes() {
		Room();
		Assert.Equal(new[] { "Welcome!", "Press C to talk" }, chat.TextsString);
		// The drawn labels are expected newest first and then the chat hint, while TextsString
		// keeps the oldest line first.
		Assert.Equal(new[] { "Press C to talk", "Welcome!", "Press C to Chat" }, Lines());

		Play.Press("chat");
		Assert.True(chat.TypeAbler);
		Assert.All(looks, l => Assert.False(l.enabled));
		Assert.False(Screen.lockCursor);
		Assert.Equal("Chatting Room", GUI.Drawn.Single(i => i.Kind == "window").Text);

		GUI.Type("Inputer", "hello there");
		GUI.Click("Send");
		Engine.Frame();
		Assert.Equal("Ann: hello there", chat.TextsString.Last());
		Assert.Equal("Ann: hello there", Engine.Log.Last());
		Engine.Frame();
		Assert.Contains("Ann: hello there", Lines());

		Play.Press("chat");
		Assert.All(looks, l => Assert.True(l.enabled));
		Assert.True(Screen.lockCursor);
		Assert.Equal(new[] { "Ann: hello there", "Press C to talk", "Welcome!", "Press C to Chat" }, Lines());
		// After 13 seconds the two welcome lines are expected to be gone, while the sent line
		// remains.
		Engine.RunFor(13);
		Assert.Equal(new[] { "Ann: hello there", "Press C to Chat" }, Lines());
	}

	[Fact]
	public void PasswordLineIsNotSent() {
		Room();
		Play.Press("chat");
		GUI.Type("Inputer", "let me win");
		GUI.Click("Send");
		Engine.Frame();
		Assert.Equal(2, chat.TextsString.Length);
		// A line equal to PassWorder is answered locally with Got it!, which clears about a second
		// later, and nothing is added to the two texts.
		Assert.Equal("Got it!", chat.InputText);
		Engine.RunFor(1.1f);
		Assert.Equal("", chat.InputText);
	}
}
