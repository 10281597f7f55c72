using UnityEngine;

/// <summary>
/// The Multiplayer panel of the main menu and the start of the lobby: the player's name, the
/// server's address, Host and Join. It sits on the menu object beside MenuBasic.
/// </summary>
[System.Serializable]
public class MultipalyerConfig : MonoBehaviour {
	
	private float baseW = 1024;
	private float baseH = 768;
	private Vector2 scale;
	
	public GUISkin CustomGUI;
	public GameObject LobbyObj;
	public string UserName = "Player";
	public string ServerAddress = "127.0.0.1";
	public bool BroadCastHere;
	// 32 clients and up to 10 bots keep every ID under the 50 rows of the scoreboard.
	public int MaxConnections = 32;
	[System.NonSerialized]
	public static bool AnnounceInternet;
	[System.NonSerialized]
	public static string error = "";
	private MenuBasic Menu;
	
	public virtual void Start () {
		scale = new Vector2(Screen.width / baseW, Screen.height / baseH);
		Menu = GetComponent(typeof(MenuBasic)) as MenuBasic;
		if (PlayerPrefs.HasKey("UserNameData")) UserName = PlayerPrefs.GetString("UserNameData");
	}
	
	public virtual void OnGUI () {
		if (!MenuBasic.HideGUI && Menu.MultiplayerShowed) {
			GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
			GUI.skin = CustomGUI;
			GUI.Window(0, new Rect(262, 200, 500, 380), id => ConfigWindow(), "Multiplayer");
		}
	}
	
	public virtual void ConfigWindow () {
		GUI.Label(new Rect(20, 40, 120, 36), "Name : ");
		GUI.SetNextControlName("UserName");
		UserName = GUI.TextField(new Rect(140, 40, 320, 36), UserName, 16);
		GUI.Label(new Rect(20, 90, 120, 36), "IP : ");
		GUI.SetNextControlName("ServerAddress");
		ServerAddress = GUI.TextField(new Rect(140, 90, 320, 36), ServerAddress, 64);
		GUI.Label(new Rect(20, 150, 460, 100), error);
		
		if (GUI.Button(new Rect(20, 280, 140, 80), "Back") || Input.GetKeyUp("escape")) {
			Menu.MultiplayerShowed = false;
		}
		if (GUI.Button(new Rect(180, 280, 140, 80), "Join")) {
			Join();
		}
		if (GUI.Button(new Rect(340, 280, 140, 80), "Host")) {
			Host();
		}
	}
	
	public virtual void Host () {
		PlayerPrefs.SetString("UserNameData", UserName);
		error = "";
		NetworkConnectionError result = Network.InitializeServer(MaxConnections, MenuJoinGame.server_port, false);
		// A server that can't start stays on this panel with the reason shown.
		if (result != NetworkConnectionError.NoError) {
			error = "" + result;
			return;
		}
		MenuJoinGame Lobby = OpenLobby();
		Lobby.StartCoroutine(Lobby.StartLobby());
	}
	
	public virtual void Join () {
		PlayerPrefs.SetString("UserNameData", UserName);
		error = "";
		// The lobby opens first so that it hears how the connection ends.
		MenuJoinGame Lobby = OpenLobby();
		NetworkConnectionError result = Network.Connect(ServerAddress, MenuJoinGame.server_port);
		if (result != NetworkConnectionError.NoError) {
			error = "" + result;
			Lobby.FailedJoinRoom = true;
		}
	}
	
	public virtual MenuJoinGame OpenLobby () {
		LobbyObj.active = true;
		Menu.MultiplayerShowed = false;
		gameObject.active = false;
		return LobbyObj.GetComponent(typeof(MenuJoinGame)) as MenuJoinGame;
	}
	
	public virtual void Main () {
	}
}
