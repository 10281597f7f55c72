/*
 * Runs the multiplayer lobby screen for both host and clients, using Unity's legacy networking.
 * The host picks mode, map, round time, bots and difficulty, and pushes each change to clients
 * with the RefreshAll and RefreshTime RPCs. Players are tracked in three parallel arrays indexed
 * by network player number: PlayerName, PlayerBool (slot occupied) and PlayerData. A joining
 * client sends its name through SendData, and the host re-broadcasts it with DataUpdate as a
 * buffered RPC, so later joiners also receive it. Start runs the game by sending LoadMap to
 * everyone, and the host can optionally advertise itself on the LAN by UDP multicast.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System;

[RequireComponent(typeof(NetworkView))]

[Serializable]
public class MenuJoinGame : MonoBehaviour 
{

	/// <summary>
	/// Design resolution the GUI is laid out in; OnGUI scales it to the real screen, so a 2048x1536
	/// screen gives a scale of 2 on each axis.
	/// </summary>
	private float baseW = 1024;		
	private float baseH = 768;
	
	/// <summary>
	/// Copied into Network.incomingPassword only when the host presses Start.
	/// </summary>
	public string PassWordBlock;
	
	//----->Main Menu
	
	private Vector3 scale;
	
	public GameObject MenuObject;
	public GUISkin CustomGUI;
	public string TotalMapName;
	
	//Loading
	public Texture[] LoadBackground;
	
	//---->Lobby
	public bool Show = true;
	
	/// <summary>
	/// PlayerName, PlayerBool and PlayerData share one index: the player's network number, with the
	/// host at 0.
	/// </summary>
	public string[] PlayerName;
	public bool[] PlayerBool;
	public NetworkPlayer[] PlayerData;
	[NonSerialized]
	public static int TotalPlayer = 0;
	
	public GUIStyle LobbyStyle;
	public GUIStyle ModifyAble;
	public GUIStyle RedStyle;
	
	/// <summary>
	/// Y is the running row position for the player lists, and each listed player moves it down by
	/// Yvar.
	/// </summary>
	public int Y = 20;
	public int Yvar = 25;
	
	public GUIStyle RoomStyle;
	public GUIStyle RoomStyle0;
	
	public bool FailedJoinRoom = false;

	private NetworkConnectionError ConnectError;

	//Start Broadcast
	[NonSerialized]
	public static IPAddress group_address = IPAddress.Parse("224.0.0.224");
	
	[NonSerialized]
	public static int startup_port = 5100;
	[NonSerialized]
	public static int server_port = 25001;
	
	[NonSerialized]
	public static UdpClient udp_client;
	[NonSerialized]
	public static IPEndPoint remote_end;
	
	//----->
	
	[NonSerialized]
	public static string server_ip;
	
	
	
	//----->Setting
	public string[] DifficultSring = new string[] {"Idiot", "Basic", "Normal", "Hard", "WTF"};
	
	/// <summary>
	/// Index into DifficultSring in deathmatch and collect modes; in zombie mode it indexes
	/// ZombieDiffStr instead.
	/// </summary>
	public int Difficult = 0;
	/// <summary>
	/// Static copies let other scenes read the chosen difficulty and bot count after the lobby is
	/// gone.
	/// </summary>
	[NonSerialized]
	public static int StaticDifficult;
	[NonSerialized]
	public static int StaticBotNum;
	
	public int BotNum = 0;
	public string BotNumStr2 = "0";
	
	
	public string[] MapNameArray;
	
	public Texture[] ModePics;
	
	//HD Pic
	public Texture[] DeathMatchMapPics;
	public string[] DeathMatchMapStr;
	
	public Texture[] ZombiePicsMap;
	public string[] ZombiePicsStr;
	
	public Texture[] CollectPicsMap;
	public string[] CollectPicsStr;
	
	public int ModePicID = 0;
	public string[] ModeName;
	public int MapID = 0;
	public int ModeID = 0;
	public string MapStr;
	
	
	//----->DeathMatch
	[NonSerialized]
	public static int DeathMatchTime = 300;
	public bool AdvancedPanel = false;
	
	/// <summary>
	/// Raw text of the host's time field; DeathMatchTime only takes it when it parses as an
	/// integer.
	/// </summary>
	private string TimeStr = "300";
	
	private int LastBotNum;
	
	public GUISkin MenuGUISkin;
	
	/// <summary>
	/// Starts at 0, so on the host's first frame the default 300 counts as a change and is sent
	/// once with RefreshTime.
	/// </summary>
	private int DeathMatchTimePrevious = 0;
	
	//----->
	
	//ZombieSetting
	public string[] ZombieDiffStr;

	//---->
	
	public void Main()
	{
		// PlayerData's 64 entries set the highest player number SendData accepts.
		PlayerBool = new bool[66];
		PlayerData = new NetworkPlayer[64];
	}
	
	public void Awake()
	{
		// Statics outlive scene loads, so the count is reset each time the lobby object wakes.
		TotalPlayer=0;
	}
	
	public void Start () 
	{
		//Start:Type Ratio
		scale = new Vector3(Screen.width/baseW, Screen.height/baseH, 1.0f);
		
		Show = true;
		
		LastBotNum = BotNum;
	}
	
	/// <summary>
	/// Run by the host or a client once it is in a session; the host can begin the LAN
	/// advertisement here.
	/// </summary>
	public IEnumerator StartLobby(){
	
		StaticBotNum = 0;
		
		if( Network.isServer && MenuObject.GetComponent<MultipalyerConfig>().BroadCastHere ){
			StartCoroutine(StartBroadcast());
			print("Start Broadcast on Local Network,YA~");
		}
		
		// After half a second, this peer lists its own name in slot 0 on all peers, buffered so
		// players who join later receive it too.
		yield return new WaitForSeconds (0.5f);
		networkView.RPC("DataUpdate",RPCMode.AllBuffered,PlayerPrefs.GetString("UserNameData"),0 );
	}

	public void OnGUI () 
	{
		// Every window is skipped while DemoFennenex.HideGUI is set.
		if(!DemoFennenex.HideGUI) {
			//Start:Type Ratio
			GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
			//End:Type Ratio
	
			GUI.skin = CustomGUI;
			
			if( Network.isServer ) {
				string Announce;
				if (!MultipalyerConfig.AnnounceInternet)
					Announce = "Game Lobby[Private]";
				else
					Announce = "Game Lobby[Public]";

				GUI.Label(new Rect(10,2,600,36),Announce,LobbyStyle);
				GUI.Label(new Rect(20,50,600,36), "[IP : "+Network.player.ipAddress+"]",RedStyle);
				// Host and client lists both use window id 0, and only one of them can show at a
				// time, since a peer is either server or client.
				if (Show)
					GUI.Window(0,new Rect(10,100,500,650),id => Room(),"PlayerList");
			}
	
			if (Network.isClient && Show) {
				GUI.Window(0,new Rect(10,100,500,650),id => JoinedRoom(),"Room Entered");
			}
			
			
			if (FailedJoinRoom && Show)
				GUI.Window(0,new Rect(320,20, 384,500),id => JoinFailed(),"Failed To Connect");
	
			// The settings and start/quit windows are drawn for both roles; each one checks
			// Network.isServer before offering host-only controls.
			GUI.Window(1,new Rect(515,15,500,350),id => SettingPanel(),"Seting");

			GUI.Window(2,new Rect(515,650,500,110),id => StartGame(),"");
		}
	}
	
	/// <summary>
	/// Host-side player list; each frame it recounts occupied slots and stores the total in the
	/// static TotalPlayer, not in the local of the same name.
	/// </summary>
	public void Room (){
		if (Network.connections.Length >= 0 ){
			int TotalPlayer=0;
			for (int j=0; j<65;j++){
				GUI.Label(new Rect(20,20,255,36),"Players List: ", RoomStyle0);
				if (j==0)
	    			Y=60;
				if(PlayerBool[j]==true){
		    		GUI.Label(new Rect(20, Y, 300, 36),PlayerName[j]+" : Ready!", RoomStyle);
				
					// Slot 0 is the host itself, so it gets no kick button.
					if (j!=0)
						if(GUI.Button (new Rect(260, Y, 90,38), "Kick it")){
							Network.CloseConnection(PlayerData[j],true);
							// Clears the slot here at once; OnPlayerDisconnected also broadcasts
							// CleanUp for the same player.
							CleanUp(j);
						}
		    		TotalPlayer++;
	
					
					Y=Y+Yvar;
			    	
	    		}
			}
			MenuJoinGame.TotalPlayer=TotalPlayer;
		}
		else{
			GUI.Label(new Rect(20,20,255,20),"No player connect yet....", RoomStyle0);
		}
	}
	   
	/// <summary>
	/// Client view of the list; it has no kick buttons, and Quit leaves the session and returns to
	/// the main menu object.
	/// </summary>
	public void JoinedRoom () {
		GUI.Label(new Rect(20,20,255,20),"Players List:", RoomStyle0);
		Y=45;
		
		for (int j=0; j<65;j++)
		if(PlayerBool[j]==true){
		    GUI.Label(new Rect(20, Y, 300, 36),PlayerName[j]+"   : Ready to Go!", RoomStyle);
		    Y=Y+Yvar;
		}
	    
		if (GUI.Button(new Rect(50,400,100,60), "Quit")) {
			Network.Disconnect();
			this.transform.gameObject.active=false;
			MenuObject.active=true;
		}
	}
   
    /// <summary>
    /// A client announces its stored user name to the host; Unity fills the sender into SendData's
    /// NetworkMessageInfo.
    /// </summary>
    public void OnConnectedToServer() {
		networkView.RPC("SendData",RPCMode.Server,PlayerPrefs.GetString("UserNameData"));
	}
	
    /// <summary>
    /// Resends the current settings to clients so the newcomer sees them. After half a second,
    /// zombie mode trims the lobby down to four players.
    /// </summary>
    public IEnumerator OnPlayerConnected(NetworkPlayer player) {
    	networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
    	networkView.RPC("RefreshTime",RPCMode.Others ,DeathMatchTime);
    	yield return new WaitForSeconds (0.5f);
    	if (ModeID==1) //Only for Zombie Mode Now
    		KickAllPlayerAfter4th();// Limit max game to 4P
	}

	/// <summary>
	/// A NetworkPlayer's string form is its number, which is the slot index; CleanUp is buffered so
	/// peers joining later also drop that entry.
	/// </summary>
	public void OnPlayerDisconnected(NetworkPlayer player) {
		int ID=int.Parse(player.ToString());
	 	networkView.RPC("CleanUp",RPCMode.AllBuffered	,ID );
	 	
	 	
	}
	
	/// <summary>
	/// Ignores IDs outside both arrays, so a stray RPC cannot throw out of range.
	/// </summary>
	[RPC]
    public void CleanUp(int ID){
        if (!IsPlayerSlot(ID))
            return;
        PlayerName[ID] = null;
        PlayerBool[ID] = false;
    }

	/// <summary>
	/// Host only: it records the sender's NetworkPlayer for kicking, then broadcasts the name under
	/// the sender's number.
	/// </summary>
	[RPC]
	public void SendData( string Name, NetworkMessageInfo info ) {
		// A player numbered past the lobby's slots can't be listed: the connection is closed.
		if (int.Parse(info.sender.ToString()) >= PlayerData.Length) { Network.CloseConnection(info.sender,true); return; }
		PlayerData[int.Parse(info.sender.ToString())] = info.sender;
		networkView.RPC("DataUpdate",RPCMode.AllBuffered	,Name,int.Parse(info.sender.ToString()) );
	}
	
	[RPC]
	public void DataUpdate( string NewName, int ID ){
		if (!IsPlayerSlot(ID))
			return;
    	PlayerBool[ID] = true;
    	PlayerName[ID]=NewName;
	}
	
	/// <summary>
	/// Returns to the main menu and starts a fresh list with empty slots, ready for the next
	/// session.
	/// </summary>
	public void OnDisconnectedFromServer(){
		this.transform.gameObject.active=false;
		MenuObject.active=true;
		PlayerName	= new string[64];
		PlayerBool	= new bool[66];
	}

	/// <summary>
	/// Shows the failure window on the next OnGUI; JoinFailed prints the stored error along with
	/// MultipalyerConfig.error.
	/// </summary>
	public void OnFailedToConnect(NetworkConnectionError error) {
		Show=true;
		FailedJoinRoom=true;
		Debug.Log("Could not connect to server: "+ error);
		ConnectError=error;
	}

	public void JoinFailed (){
		GUI.Label(new Rect(20,60,300,300),"Connection Failed : \n "+ConnectError+"\n : "+MultipalyerConfig.error);
		if (GUI.Button(new Rect(50,400,100,60), "OK...")){
			Network.Disconnect();
			MenuObject.active=true;
			FailedJoinRoom=false;
			this.transform.gameObject.active=false;
		}
	}
	
	/// <summary>
	/// Runs on every peer: it first sends a Preload message to the object tagged Preload, then
	/// loads the level by name.
	/// </summary>
	[RPC]
	public void LoadMap (string RemoteMapName, int BackgroundID ) {
		GameObject CallLoadThread = GameObject.FindGameObjectWithTag("Preload");
		CallLoadThread.SendMessage("Preload", 0);

		Application.LoadLevel(RemoteMapName);
		
		Debug.LogError("Map load=> "+RemoteMapName);
	}

	//---------->Bonjour Server Feature START
	public IEnumerator StartBroadcast(){
		udp_client = new UdpClient();
		
		udp_client.JoinMulticastGroup(group_address);
		remote_end = new IPEndPoint(group_address, startup_port);

		while(true){
			byte[] buffer = Encoding.ASCII.GetBytes("GameServer");
			udp_client.Send(buffer, buffer.Length, remote_end);
			yield return new WaitForSeconds (1);
		}
		
	}
	
	
	
	//--------->Bonjour Server Feature END
	
	//----->Setting
	
	public void SettingPanel(){
		// Mode arrows are host-only and stay within 0 to ModePics.Length-1; a mode change resets
		// MapID to 0, because every mode has its own map list.
		if( Network.isServer ){
			if(GUI.Button (new Rect(10,10,40,160), "<"))
			{
		    	if ( ModeID > 0 ){
					ModeID--;
					MapID=0;
					
					// Entering zombie mode trims players to four at once and forces Difficult to
					// 1.
					if (ModeID==1) //Only for Zombie Mode Now
					{
			    		KickAllPlayerAfter4th();// Limit max game to 4P
						Difficult=1;
					}
					networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
					
				}
			}
			
			if(GUI.Button (new Rect(210,10,40,160), ">"))
			{
		    	if ( ModeID < ModePics.Length-1 ){ 
					ModeID++;
					MapID=0;
		
					if (ModeID==1) //Only for Zombie Mode Now
					{
			    		KickAllPlayerAfter4th();// Limit max game to 4P
						Difficult=1;
					}
					networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
		    	}
			}
		}
	
		GUI.DrawTexture (new Rect(55,12,150,150), ModePics[ModeID] ); //BALL ICON
		GUI.Label(new Rect(280,20,500,36), "Mode : "); //Mode
		GUI.Label(new Rect(285,50,500,36), ModeName[ModeID],ModifyAble); //ModeName
		GUI.Label(new Rect(280,90,500,36), "Map : "); //Map
		//Map Name

		switch (ModeID) {
		case 0:
	        GUI.Label(new Rect(280,120,500,36),DeathMatchMapStr[MapID],ModifyAble);
	        MapStr=DeathMatchMapStr[MapID];
	        
	        DeathMatchSetting();
			
			break;
			
		case 1:
	        GUI.Label(new Rect(280,120,500,36),ZombiePicsStr[MapID],ModifyAble);
	        MapStr=ZombiePicsStr[MapID];
	        
	        ZombieSetting();
			
			break;
			
		case 2:
	        GUI.Label(new Rect(280,120,500,36),CollectPicsStr[MapID],ModifyAble);
	        MapStr=CollectPicsStr[MapID];
	        
	        CollectSetting();
			
			break;
			
		}
		
	}
	
	/// <summary>
	/// Deathmatch settings: map arrows, round time, bot count and bot difficulty. Only the host
	/// edits; clients see the values it has synced.
	/// </summary>
	public void DeathMatchSetting(){
		if( Network.isServer ){
			if(GUI.Button (new Rect(270,170,40,160), "<"))	{
		    	if ( MapID > 0 ){ 
					MapID--;
					networkView.RPC("RefreshAll",RPCMode.Others, ModeID, MapID, BotNum, Difficult);
				}
			}
			
			if(GUI.Button (new Rect(460,170,40,160), ">")) {
				if ( MapID < DeathMatchMapPics.Length-1 ){ 
					MapID++;
					networkView.RPC("RefreshAll",RPCMode.Others, ModeID, MapID, BotNum, Difficult);
				}
			}
		}
		
		GUI.DrawTexture (new Rect(315,172,150,150), DeathMatchMapPics[MapID] ); //HD Pic

		GUI.Label(new Rect(20,170,500,36), "Time :");
		
		if( Network.isServer ) {
			TimeStr=GUI.TextField(new Rect(120,175,100,36),TimeStr,16);
			int ParsedTime;
			if (int.TryParse(TimeStr, out ParsedTime))
	   			DeathMatchTime=ParsedTime;

			// Sends RefreshTime only when the parsed value changes, not on every frame the field
			// is drawn.
			if( DeathMatchTime == DeathMatchTimePrevious ){
				//DoNothing
			}
			else{
				DeathMatchTimePrevious=DeathMatchTime;
				networkView.RPC("RefreshTime", RPCMode.Others, DeathMatchTime);
			}
			
			//for Bot Only
			if( BotNum > 0 ) { 
				//Change Difficulty level
				GUI.skin = MenuGUISkin;
	
				if (GUI.Button(new Rect(135, 275, 120, 80),DifficultSring[Difficult] ))
				{
		    		// Cycles 0 to 4 and back to 0, one step for each entry of DifficultSring.
		    		if (Difficult < 4 )
		    			Difficult ++;
		    		else
		    			Difficult =0;
		    			
		    		networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
				}
				GUI.skin = CustomGUI;
			}
			
			
		} else {
			GUI.Label(new Rect(120,170,100,36), ""+DeathMatchTime); //Time

			if( BotNum > 0 ) { 
				GUI.Label(new Rect(135, 275, 120, 80),DifficultSring[Difficult] );//Difficulty
			}
		}
		
		
		if( Network.isServer )
			GUI.Label(new Rect(20,230,500,36), "Bots : ");
		else
			GUI.Label(new Rect(20,230,500,36), "Bots : "+BotNum);

		if( BotNum > 0 ) { 
			
			GUI.Label(new Rect(20,290,350,36), "Level : " );
		}
		
		if( Network.isServer ) {
			//Bot Number
			BotNumStr2=GUI.TextField(new Rect(140,230,60,36),BotNumStr2,16);
			int ParsedBotNum;
			if (int.TryParse(BotNumStr2, out ParsedBotNum))
	   			BotNum=ParsedBotNum;
	   		
			// LastBotNum stops the host from resending RefreshAll on every frame; only a change in
			// the parsed count triggers it.
			if( BotNum == LastBotNum ){
				//DoNothing
			}
			else{
				LastBotNum=BotNum;
				networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
			}
		}
		
		//Max 10 Player
		if ( BotNum > 10 )	
	   		BotNum = 10;
		
		// The clamp has already run, so a typed 15 still gives StaticBotNum 10.
		StaticDifficult=Difficult;
		StaticBotNum=BotNum;

	}
		
		
	/// <summary>
	/// Zombie settings: the button is drawn for everyone, but the &amp;&amp; makes only a host's
	/// click change the mode. The result is copied to ZombieSurvive.DifficultyModeSet every frame.
	/// </summary>
	public void ZombieSetting(){
		if( Network.isServer ){
			if(GUI.Button (new Rect(270,170,40,160), "<"))	{
		    	if ( MapID > 0 ){ 
					MapID--;
					networkView.RPC("RefreshAll",RPCMode.Others, ModeID, MapID, BotNum, Difficult);
				}
			}
			
			if(GUI.Button (new Rect(460,170,40,160), ">")) {
				if ( MapID < ZombiePicsMap.Length-1 ){ 
					MapID++;
					networkView.RPC("RefreshAll",RPCMode.Others, ModeID, MapID, BotNum, Difficult);
				}
			}
		}
		
		GUI.DrawTexture (new Rect(315,172,150,150), ZombiePicsMap[MapID]); //HD Pic
		GUI.skin = MenuGUISkin;
		
		GUI.Label(new Rect(10,290,350,36), "Mode : " );

		if(GUI.Button (new Rect(135,265,150,90), ZombieDiffStr[Difficult]) && Network.isServer)
		{
    		// Cycles 0 to 3 and back to 0.
    		if (Difficult < 3 )
    			Difficult ++;
    		else
    			Difficult =0;
    			
    		networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
		}
		ZombieSurvive.DifficultyModeSet = Difficult;
		GUI.skin = CustomGUI;
		
		GUI.Label(new Rect(10,200,500,36), "Limited to 4P!");
	}
	
	/// <summary>
	/// Keeps the first four occupied slots and closes every connection above the fourth. With
	/// players in slots 0, 1, 3, 5 and 7, the count reaches 4 at slot 5, so only slot 7 is closed.
	/// With fewer than four players, FourthPlayerID ends at 63 and nothing is closed.
	/// </summary>
	public void KickAllPlayerAfter4th(){
		int FourthPlayerID		=0;
		int PC					=0;
		
		for( int j=0; j<63; j++){
			if( PlayerBool[j] == true )
				{
					PC=PC+1;
					print("PC: "+PC);
					if ( PC == 4 )
						{
						FourthPlayerID = j ;
						break ;
						}
					else{
						FourthPlayerID = 63 ;
					}
				}
		}
		
		print("FourthPlayerID:"+FourthPlayerID);

		// Walks down from 63 and stops above the fourth player's slot.
		for( int i=63; i>FourthPlayerID; i--){
			if( PlayerBool[i]==true )
				{
					Network.CloseConnection (PlayerData[i],true);
					TotalPlayer--;
				}
		}
		
	}

	/// <summary>
	/// Collect settings: the same map and time controls as deathmatch, sharing DeathMatchTime and
	/// its change check, with no bot count.
	/// </summary>
	public void CollectSetting(){
		if( Network.isServer ){
			if(GUI.Button (new Rect(270,170,40,160), "<"))	{
		    	if ( MapID > 0 ){ 
					MapID--;
					networkView.RPC("RefreshAll",RPCMode.Others, ModeID, MapID, BotNum, Difficult);
				}
			}
			
			if(GUI.Button (new Rect(460,170,40,160), ">")) {
				if ( MapID < CollectPicsMap.Length-1 ){ 
					MapID++;
					networkView.RPC("RefreshAll",RPCMode.Others, ModeID, MapID, BotNum, Difficult);
				}
			}
		}
		
		GUI.DrawTexture (new Rect(315,172,150,150), CollectPicsMap[MapID] ); //HD Pic

		GUI.Label(new Rect(20,170,500,36), "Time :");
		
		if(Network.isServer){
			TimeStr=GUI.TextField(new Rect(120,175,100,36),TimeStr,16);
			int ParsedTime;
			if (int.TryParse(TimeStr, out ParsedTime))
	   			DeathMatchTime=ParsedTime;
			
			if( DeathMatchTime == DeathMatchTimePrevious ){
				//DoNothing
			}
			else{
				DeathMatchTimePrevious=DeathMatchTime;
				networkView.RPC("RefreshTime", RPCMode.Others, DeathMatchTime);
			}
			

			//for Bot Only
			if( BotNum > 0 ) { 
				//Change Difficulty level
				GUI.skin = MenuGUISkin;
	
				if (GUI.Button(new Rect(135, 275, 120, 80),DifficultSring[Difficult] ))
				{
		    		if (Difficult < 4 )
		    			Difficult ++;
		    		else
		    			Difficult =0;
		    			
		    		networkView.RPC("RefreshAll",RPCMode.Others ,ModeID, MapID, BotNum , Difficult);
				}
				GUI.skin = CustomGUI;
			}
		}
		else
			GUI.Label(new Rect(120,170,100,36), ""+DeathMatchTime); //Time
		

	
		
		GUI.Label(new Rect(20,270,500,36), "NO BOT!!");
	}

	/// <summary>
	/// Quit works for either role; Start is shown only on the host.
	/// </summary>
	public void StartGame(){
		GUI.skin = MenuGUISkin;
		if(GUI.Button(new Rect(30, 15,200,80), "Quit")){
            Network.Disconnect();
			MenuObject.active=true;
			this.transform.gameObject.active=false;
		}
		
		if(Network.isServer && GUI.Button(new Rect(270, 15,200,80), "Start")){ 

			if (ModeID==1) //Only for Zombie Mode Now
			    KickAllPlayerAfter4th();// Limit max game to 4P

			// For example, map "A" in a mode named "B" loads the level "A-B".
			TotalMapName=MapStr+"-"+ModeName[ModeID]; // Only selected mode
			
			// The int overload of Random.Range excludes its upper bound, so the result is from 0
			// to Length-1.
			int MapBackgroundID = UnityEngine.Random.Range(0, LoadBackground.Length);
			
			// Set before LoadMap goes out, so connections after the start need this password.
			Network.incomingPassword = PassWordBlock;
			Debug.LogError("1Map loaded=> "+TotalMapName);
			// Buffered, so a client that connects later also loads the map.
			networkView.RPC("LoadMap",RPCMode.AllBuffered ,TotalMapName, MapBackgroundID);

		}
	}
	
	[RPC]
	public void RefreshTime( int NewTime ){
		DeathMatchTime=NewTime;
	}
	
	[RPC]
	public void RefreshAll( int ServerMode, int ServerMap, int ServerBot, int ServerBotLevel ){
			if (ServerMode < 0 || ServerMode >= ModePics.Length || ServerMode >= ModeName.Length)
				return;
			if (ServerMap < 0 || ServerMap >= MapCount(ServerMode))
				return;
			if (ServerBotLevel < 0 || ServerBotLevel >= DifficultSring.Length)
				return;
			MapID=ServerMap;
			ModeID=ServerMode;
			BotNum=ServerBot;
			Difficult=ServerBotLevel;
	}
	
	private bool IsPlayerSlot(int ID){
		return PlayerName != null && PlayerBool != null
			&& ID >= 0 && ID < PlayerName.Length && ID < PlayerBool.Length;
	}
	
	/// <summary>
	/// Usable map count for a mode is the shorter of its name and picture arrays. Any other mode
	/// gives int.MaxValue, but RefreshAll already rejects modes beyond ModePics.
	/// </summary>
	private int MapCount(int mode){
		switch (mode) {
		case 0:
			return Mathf.Min(DeathMatchMapStr.Length, DeathMatchMapPics.Length);
		case 1:
			return Mathf.Min(ZombiePicsStr.Length, ZombiePicsMap.Length);
		case 2:
			return Mathf.Min(CollectPicsStr.Length, CollectPicsMap.Length);
		default:
			return int.MaxValue;
		}
	}
}
