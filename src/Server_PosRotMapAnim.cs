/*
 * Keeps the shared match state of a networked Unity game on every peer and passes per-player
 * events through RPCs on the attached NetworkView. Start registers the local player with the
 * server. Once the expected number has joined, the server spawns bots and broadcasts StartGaming,
 * and each peer then announces its own avatar through NewPlayer. After that, movement, animation,
 * weapon, flash, grenade and message RPCs are applied by indexing GameingPlayer with the sender's
 * ID. Damage is resolved only on the server in RefreshBloodServer, which pushes health, death,
 * respawn and score changes back out. Main allocates the per-player arrays that Start and the RPCs
 * index, and it starts the repeating sync and ping calls.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
[System.Serializable]
[RequireComponent(typeof(NetworkView))]

public class Server_PosRotMapAnim : MonoBehaviour
{
	/// <summary>
	/// Reference resolution for the GUI: OnGUI scales by screen size over these values, so a
	/// 2048x1536 screen gives a scale of (2,2) and every Rect below is laid out in 1024x768 units.
	/// </summary>
	float baseW=1024;  
	float baseH=768;  
	Vector2 scale;
	/// <summary>
	/// Marks which IDs are occupied. NewPlayer sets an entry and CleanDataUp clears it; the
	/// scoreboard, the ping loop and the health pushes skip IDs that are false.
	/// </summary>
	public bool[] PlayerBool;
	[System.NonSerialized]
	public static bool[] PlayerBoolStatic;
	public  int NetType;//0:server;1:client
	/// <summary>
	/// Indexes every per-player array. The server's own player is treated as ID 0 elsewhere, for
	/// example in the ID == 0 checks of RefreshBloodServer.
	/// </summary>
	public  int MyID;
	[System.NonSerialized]
	public static int MyIDStatic;
	public string CurrentPlayerName;
	public string[] PlayerName;
	public int TotalPlayer;
	public int TotalDeadPlayer;
	public int TotalLivePlayer;
	public GameObject[] Player;
	public  Vector3 currentPos ;
	public  Quaternion currentRot;
	public  int currentAnim;
	public GameObject currentPlayer;
	public GameObject[] GameingPlayer;
	[System.NonSerialized]
	public  static GameObject[] StaticGamingPlayer;
	public NetworkPlayer[] GameingNetWorkPlayer;
	public GameObject PlayerRoot;
	public GameObject[] RebornPointR;
	public GameObject[] RebornPointB;
	public AudioClip ButtonClick;
	/// <summary>
	/// Gates SycroData and BotSycroData. Only CreatePlayer sets it, so no position is sent before
	/// the local avatar has been placed.
	/// </summary>
	public bool StartUpadte;
	[System.NonSerialized]
    public static int CountEnteredPlayer;
	public int ShouldEnteredPlayer;
	public bool FriendlyFireOff;
	public GUISkin GUIXDD;
	public GUISkin GUIData;
	public string[] DieMessage;
	/// <summary>
	/// Vertical gap in GUI units between kill-feed lines; DiemessageYStartPos is the y of the first
	/// line.
	/// </summary>
	public int MessageSpaces=30;
	public int GUIScore=0;
	public int RegularSize=40;
	public int MaxSize=70;
	public int SmallerScaleSpeed=3;
	public bool Smaller;
	public GUIStyle MyGUIStyle;
	public GUIStyle MyGUIStyle2;
	public bool TabShowed;
	public int DiemessageYStartPos=466;
	public int InforWinSpaces=36;
	/////////
	public int[] PlayerKilled;
	public int[] PlayerDead;
	/// <summary>
	/// Bounty for killing a player, recomputed as (kills+1)/(deaths+1)*PriceChangeRate+baseprice
	/// and added to the killer's Score.
	/// </summary>
	public int[] PlayerPrice;
	public int[] Score;
	public int[] LastPing;
	public  float baseprice=100f;
	public float MessageClearedTime=9.5f;
	/// <summary>
	/// FIFO backing store for DieMessage: messages are pushed at the end, shifted off the front and
	/// copied into DieMessage after each change.
	/// </summary>
	private Array DieMessageInJs=new Array();//To avoid the Array problem between JS and C#  3.0
	
	public float RefreshRate=5f;
	
	//gaming satatus

	[System.NonSerialized]
	public static bool StartGame;
	public int MyColor;
    public  int BotNumber;
	int BotID;
	public GameObject[] BotPlayer;
	/// <summary>
	/// Bots occupy the half-open ID range BotIDStart..BotEnd-1, set by CreateBot.
	/// </summary>
	public int BotIDStart;
	public int BotEnd;
	public GameObject AIBotPrefab;
	public string[] BotNames=new string[]{"Hector_AI", "Idiot_AI", "Sun_AI"};
	
	//Syncronise Position Datas
	Vector3[] velocity = new Vector3[150];
	//////////health setting//////////
	public float[] PlayersHealth;
	/// <summary>
	/// Time.time of the last hit on each ID; the regeneration check in RefreshBloodServer compares
	/// against it.
	/// </summary>
	public float[] LastDamaged;
	public float RestoreTime=10;
	public float FullHealth=200;
	public float LiveRestoreTime=10;	
	/// <summary>
	/// While an entry is true, damage applies to that ID. It is cleared on death, so hits taken
	/// while dead are ignored, and it is set again 3 seconds after respawn.
	/// </summary>
	public bool[] DieBuffer;
	public string[] DieRandom;
	public float PriceChangeRate=200;
	
	///////////Control the Player Info showing on the GUI/////////////
	public float LastTime;
	public float MessageShowTime=3.6f;
	public float ShowTotalTime;
	public int LastScore;
	
	
	///////Granade///
	public Rigidbody granadeClient;
	public Rigidbody granadeServer;
	//
	public GameObject SkyEyeObj;
	
	/// <summary>
	/// Static fields outlive a scene reload, so they are reset here before any other code reads
	/// them.
	/// </summary>
	public virtual void Awake ()
	{
		StartGame=false;
		PlayerBool = (new Array(150)).ToBuiltin(typeof(bool)) as bool[];
		PlayerBoolStatic=null;
		MyIDStatic=-1;
		StaticGamingPlayer=(new Array(150)).ToBuiltin(typeof(GameObject)) as GameObject[];
		CountEnteredPlayer=0;
		RebornPointR = GameObject.FindGameObjectsWithTag("RebornPoint");
	}
	public virtual void Start ()
	{
		StartGame=false;
		BotNumber=MenuJoinGame.StaticBotNum;
		CurrentPlayerName=PlayerPrefs.GetString("UserNameData");
		// Computed once, so a later change of window size does not rescale the GUI.
		scale = new Vector2 (Screen.width / baseW, Screen.height / baseH);
		if (Network.isServer) {
			
			// The NetworkPlayer's string form is parsed into MyID.
			MyID = UnityBuiltins.parseInt(Network.player.ToString ());
			MyIDStatic=MyID;
			NetType = 0;//is server
			GameingNetWorkPlayer[0] = Network.player;
		}
		if (Network.isClient) {
			
			
			MyID = UnityBuiltins.parseInt(Network.player.ToString ());
			GameingNetWorkPlayer[MyID] = Network.player;
			MyIDStatic=MyID;
			NetType = 1;//is client
		}
		// Target join count taken from the menu; PlayerNumAdd starts the match when
		// CountEnteredPlayer reaches it.
		ShouldEnteredPlayer=MenuJoinGame.TotalPlayer;
		this.CountPlayer ();
	}
	
	//Data Update/////////////////////////////////////Update!!!!!!!!!!!!!!  
	public virtual void SycroData ()
	{

		// Runs every 0.06 s from Main's InvokeRepeating, about 16 times a second. RPCMode.All
		// includes the sender, so the local GameingPlayer copy is moved too.
		if (StartUpadte) this.networkView.RPC("UpdatePos",RPCMode.All,currentPlayer.transform.position,currentPlayer.transform.rotation,CharactorControlerNew.ActionNow,MyID);

	}
	
	//Only for the bot control
	public virtual void BotSycroData (){
	
		if (StartUpadte) {
			for(int i =BotIDStart;i<BotEnd;i++){
				// Only the server's BotPlayer entries are filled, and each bot is sent under its
				// own ID.
				this.networkView.RPC("UpdatePos",RPCMode.All,BotPlayer[i].transform.position,BotPlayer[i].transform.rotation,(BotPlayer[i].GetComponent(typeof(AIMutipleyer)) as AIMutipleyer).AnimStatus,i);
			}
		}
	}
	
	public virtual void FixedUpdate ()
	{
		// Shrinks the score popup back down after CurrentPlayerScoreGUI enlarges it: with MaxSize
		// 70 and speed 3 it takes 10 fixed steps to reach 40 and stop.
		if (Smaller) {
			MyGUIStyle.fontSize -= SmallerScaleSpeed;
			if (MyGUIStyle.fontSize <= RegularSize) {
				Smaller = false;
			}
		}
	}
	public virtual void Update ()
	{
		if (Input.GetKeyDown("tab")) TabShowed=!TabShowed;
	}
	public virtual void OnGUI ()
	{
		// Scaling around the origin maps all the fixed Rects below onto the real screen.
		GUIUtility.ScaleAroundPivot (scale, Vector2.zero);
		GUI.skin = GUIXDD;
		int AddSpaces=DiemessageYStartPos;
		// The newest message sits at the end of the array and is drawn first, so with three
		// messages index 2 is at y 466, index 1 at 496 and index 0 at 526.
		for (int i=DieMessage.Length-1; i >=0; i--) {
			GUI.Label (new Rect (10,AddSpaces, 600, 36), DieMessage[i]);
			AddSpaces+=MessageSpaces;
			
		}
		// The window callback ignores the id and only draws the scoreboard.
		if (TabShowed) GUI.Window(0, new Rect(200, 120, 550, 550), id => DataWindow(), "ScoreBoard");
		
		
		GUI.Label(new Rect(10,400,200, 40),"Score: "+Score[MyID],MyGUIStyle2);
		// The "+score" popup stays visible until ShowTotalTime, which CurrentPlayerScoreGUI sets.
		if (ShowTotalTime>Time.time)GUI.Label(new Rect(490,300,200, 40),"+"+GUIScore,MyGUIStyle);
	}
	public virtual void DataWindow (){
		GUI.skin = GUIData;
		GUI.Label (new Rect(10,10, 100,36), "Players");
		GUI.Label (new Rect(110,10, 36,36), "k");
		GUI.Label (new Rect(140, 10, 36,36), "/");
		GUI.Label (new Rect(150, 10, 36,36), "d");
		GUI.Label (new Rect(190,10, 80,36), "Price");
		GUI.Label (new Rect(290,10, 80,36), "Score");
		GUI.Label (new Rect(390,10, 120,36), "Latency");
        int AddSpace =50;
		// Scans IDs 0 to 49 and stacks a row for each occupied one, starting at y 50 and moving
		// down by InforWinSpaces per row.
		for (int i = 0; i < 50; i++) {
			if (PlayerBool [i]) {
				GUI.Label (new Rect(10,AddSpace, 100,36), PlayerName[i]);
				GUI.Label (new Rect(110, AddSpace, 36,36), ""+PlayerKilled[i]);
				GUI.Label (new Rect(140, AddSpace, 36,36), "/");
				GUI.Label (new Rect(150, AddSpace, 36,36), ""+PlayerDead[i]);
				GUI.Label (new Rect(190, AddSpace, 80,36), ""+PlayerPrice[i]);
				GUI.Label (new Rect(290, AddSpace, 80,36), ""+Score[i]);
				GUI.Label (new Rect(390, AddSpace, 120,36), ""+LastPing[i]+"ms");
				AddSpace+=InforWinSpaces;
				
			}
			
		}
	}
	
	[RPC]
	public virtual IEnumerator DieMessageAdd (string NewMessage)
	{
		// With 20 or more messages queued, the new message is dropped.
		if (DieMessage.Length<20) {
			
			DieMessageInJs.Push(NewMessage);//To avoid the Array problem between JS and C#  3.0
			DieMessage=DieMessageInJs.ToBuiltin(typeof(string)) as string[];//To avoid the Array problem between JS and C#  3.0
			// Every call waits the same delay, so each Shift removes the oldest message in the
			// order they were pushed.
			yield return new WaitForSeconds(MessageClearedTime);
			DieMessageInJs.Shift();//To avoid the Array problem between JS and C#  3.0
			DieMessage=DieMessageInJs.ToBuiltin(typeof(string)) as string[];//To avoid the Array problem between JS and C#  3.0
		}
		
	}
	public virtual void RefreshPing ()
	{
		if (Network.isServer) {
			// Starts at 1, so ID 0 (the server itself) gets no ping entry.
			for (int i = 1; i < 64; i ++) {
				if (PlayerBool[i]) {
					int TheAverPing = Network.GetAveragePing (GameingNetWorkPlayer[i]);
					this.networkView.RPC ("NewPing", RPCMode.All, TheAverPing,i);
				}
			}
            // Publishes a reference to the same array, so later changes to PlayerBool show through
            // PlayerBoolStatic.
            PlayerBoolStatic = PlayerBool;
		}
	}
	[RPC]
	public virtual void NewPing (int NewPing,int ID)
	{
		LastPing[ID]=NewPing;
	}
	[RPC]
	public virtual void PlayerNumAdd (string PlayerName)
	{
		// Runs on the server only: clients reach it by RPC and the server calls it directly from
		// CountPlayer.
		CountEnteredPlayer += 1;
		
		// Buffered, so players who connect later still receive the join messages.
		this.networkView.RPC ("DieMessageAdd", RPCMode.AllBuffered, PlayerName + " Joined The Game!!");
		
		// The equality check fires once, when the count reaches the target; joins beyond it do not
		// restart the match.
		if (CountEnteredPlayer == ShouldEnteredPlayer) {
			gameObject.SendMessage("GameIsStarted",SendMessageOptions.DontRequireReceiver);
            TotalPlayer = CountEnteredPlayer;
			TotalLivePlayer=TotalPlayer;
			StartGame = true;
			// Bots are announced before StartGaming, so their NewPlayer calls come earlier in the
			// RPC buffer.
			this.CreateBot();
			this.networkView.RPC ("StartGaming", RPCMode.AllBuffered);
			this.networkView.RPC ("DieMessageAdd", RPCMode.AllBuffered, "Game Started");
		}
	}
	[RPC]
	public virtual void StartGaming ()
	{
		// Every peer runs this and announces only its own avatar.
		this.CreatePlayer ();
		// Shares the array reference, not a copy.
		StaticGamingPlayer = GameingPlayer;
	}
	public virtual void CountPlayer ()
	{
		if (!Network.isServer) {
			this.networkView.RPC ("PlayerNumAdd", RPCMode.Server,CurrentPlayerName);

		} else {
			this.PlayerNumAdd(CurrentPlayerName);
        }
	}
	
	public virtual void CreatePlayer ()
	{
		// One random spawn point and one random prefab; the prefab index also serves as the
		// player's team and MyColor.
		int i = Random.Range (0, RebornPointR.Length);

		int prefabs_i = Random.Range (0, Player.Length);
		
		MyColor=prefabs_i;
		
		// Buffered to all, including the sender, so every peer creates a GameingPlayer entry for
		// this ID.
		this.networkView.RPC ("NewPlayer", RPCMode.AllBuffered, prefabs_i, MyID,CurrentPlayerName);
					
		currentPlayer.transform.position = RebornPointR[i].transform.position;
		StartUpadte = true;
		
		
		
		
	}
	public virtual void CreateBot ()
	{
		// All bots in one match share a single prefab index.
		int BotTeam = Random.Range(0,Player.Length);
		// Bot IDs follow the connection count: with 3 connections and BotNumber 2, the bots get
		// IDs 4 and 5 and BotEnd is 6.
		BotIDStart = Network.connections.Length + 1;
		BotEnd = BotIDStart + BotNumber;
		BotID = BotIDStart;
		for (int i = 0; i < BotNumber; i ++) {
			
			this.networkView.RPC ("NewPlayer", RPCMode.AllBuffered, BotTeam, BotID,BotNames[Random.Range (0, BotNames.Length)]);
			
			// Spawned far below the map and then moved to a random spawn point.
			BotPlayer[BotID] = Instantiate (AIBotPrefab, new Vector3 (0, -1000, 0), Quaternion.identity) as GameObject;		
			BotPlayer[BotID].SendMessage ("SetID", BotID);
			BotPlayer[BotID].transform.position = RebornPointR[Random.Range(0,RebornPointR.Length)].transform.position;
			                       
			BotID++;
		}
		
	}
	[RPC]
	
	public virtual void NewPlayer (int team, int ID,string RemotePlayerName,NetworkMessageInfo info)
	{
		// The remote copy starts at y -1000 and stays there until UpdatePos moves it.
		GameingPlayer[ID] = Instantiate (Player [team], new Vector3 (0, -1000, 0),Quaternion.identity) as GameObject;
		if (Network.isServer) {
			// Records who owns the ID, so that targeted RPCs such as GetNewHealth and StartRestore
			// reach that peer.
			GameingNetWorkPlayer[ID] = info.sender;
		}
		
		PlayerBool[ID] = true;
		(GameingPlayer [ID].GetComponent(typeof(Prefabscript0)) as Prefabscript0).PlayerID = ID;
		(GameingPlayer [ID].GetComponent(typeof(Damage)) as Damage).PlayerID2 = ID;
		PlayerName[ID]=RemotePlayerName;
	}
	public virtual void OnDisconnectedFromServer (NetworkDisconnection info)
	{
		Application.LoadLevel (0);
	}
	public virtual void OnPlayerDisconnected (NetworkPlayer player)
	{
		// Recovers the leaving player's ID the same way Start derives MyID.
		int ID = UnityBuiltins.parseInt(player.ToString());
		this.networkView.RPC ("DieMessageAdd", RPCMode.All, PlayerName[ID] + " Have Left the Game !");
		this.networkView.RPC ("CleanDataUp", RPCMode.All, ID);
		// The entry is set back to true.
		DieBuffer[ID]=true;
		// Lowers the target count kept in the menu.
		MenuJoinGame.TotalPlayer--;
	}
	public virtual void OnPlayerConnected (NetworkPlayer player)
	{
	}
	[RPC]
	public virtual void CleanDataUp (int ID)
	{
		PlayerBool[ID] = false;
		// The avatar is told to remove itself before its reference is dropped.
		GameingPlayer[ID].SendMessage ("KillMySelf");
		GameingPlayer [ID] = null;
		PlayerName[ID]=null;
		PlayerKilled [ID] = 0;
		PlayerDead [ID] = 0;
		PlayerPrice [ID] = 0;
		Score [ID] = 0;
		LastPing [ID] = 0;
		
		TotalPlayer--;
	}
	public virtual void Reborn ()
	{
		// j is always 0, so the first branch sets the position.
		int i = Random.Range (0, RebornPointR.Length);
		int j = 0;
		if (j == 0)
			currentPlayer.transform.position = RebornPointR[i].transform.position;
		if (j == 1)
			currentPlayer.transform.position = RebornPointR[i].transform.position;
		CharacterController control = currentPlayer.GetComponent(typeof(CharacterController)) as CharacterController;
		// A zero SimpleMove lets the CharacterController settle at the new position.
		control.SimpleMove (Vector3.zero);
	}
	
	
	[RPC]
	public virtual void InstantiatePlayerSer (int PreID, NetworkMessageInfo info)
	{
		// Takes the ID from the sender, stores its NetworkPlayer and creates a
		// network-instantiated avatar.
		int ID = UnityBuiltins.parseInt(info.sender.ToString ());
		GameingNetWorkPlayer[ID] = info.sender;
		
		GameingPlayer[ID] = Network.Instantiate (Player [PreID], transform.position, transform.rotation, 0) as GameObject;
		GameingPlayer[ID].SendMessage ("GetID", ID);
	}
	
	
	[RPC]
	public virtual void UpdatePos (Vector3 pos, Quaternion rot, int Anim,int TheID)
	{
		// A 0.008 s smooth time pulls the avatar almost fully to pos on each update.
		GameingPlayer[TheID].transform.position = Vector3.SmoothDamp (GameingPlayer[TheID].transform.position, pos, ref velocity[TheID], 0.008f);
		// At 60 fps the Slerp factor is 0.5, so the rotation covers half of the remaining angle
		// per call.
		GameingPlayer[TheID].transform.rotation = Quaternion.Slerp (GameingPlayer[TheID].transform.rotation, rot, Time.deltaTime * 30);
		GameingPlayer[TheID].SendMessage ("AnimSycronize", Anim);
	}
	
	public virtual void NetWorkFlash ()
	{

		this.networkView.RPC ("FlashAll", RPCMode.All, MyID);
	}
	public virtual void BotNetWorkFlash (int BotID)
	{
		
		this.networkView.RPC ("FlashAll", RPCMode.All, BotID);
	}
	[RPC]
	public virtual void FlashAll (int FlashID)
	{
		// Skipped only when both IDs are 0, that is, the server's own flash on the server.
		if (FlashID != 0 || MyID != 0) {
			GameingPlayer[FlashID].SendMessage ("Flash");
		}
	}
	
	public virtual void WeaponChange (int WeaponID)
	{
		// Others excludes the sender, whose own avatar handles the weapon change locally.
		this.networkView.RPC ("WeaponAll", RPCMode.Others, MyID, WeaponID);
	}
	[RPC]
	public virtual void WeaponAll (int ThePlayerID, int WID)
	{
		GameingPlayer[ThePlayerID].SendMessage ("ChangeWeapon", WID);
	}
	
	public virtual void SendReload ()
	{
		this.networkView.RPC ("ReloadAll", RPCMode.Others, MyID);
	}
	[RPC]
	public virtual void ReloadAll (int ThePlayerID)
	{
		GameingPlayer[ThePlayerID].SendMessage ("Reload");
	}
	
	
	///////////////BLood Sys////////////////
	public virtual void RefreshBlood (float DamageGetted, int ID)
	{

		
		// The server runs the damage coroutine itself; a client forwards it with its own MyID as
		// the attacker.
		if (Network.isServer) 
			StartCoroutine(RefreshBloodServer (DamageGetted, ID,MyID));
		else this.networkView.RPC ("RefreshBloodServer", RPCMode.Server, DamageGetted, ID,MyID);
	}

	[RPC]
	public virtual IEnumerator RefreshBloodServer (float DamageData, int ID,int AttID)
	{

		// Health only falls while DieBuffer is true, but LastDamaged is updated on every hit.
		if (DieBuffer[ID])
			PlayersHealth[ID] = PlayersHealth[ID] - DamageData;			
		LastDamaged[ID] = Time.time;
		if (PlayerBool[ID]) {
			// ID 0 is the server's local player, so it is updated directly instead of by RPC.
			if (ID == 0) 
				GetNewHealth (PlayersHealth[ID]); 
			else 
				this.networkView.RPC ("GetNewHealth",GameingNetWorkPlayer[ID],PlayersHealth[ID]);
		}
	
		// Regeneration: after RestoreTime the health refills only if no later hit came in. With
		// hits at t=5 and t=8 and RestoreTime 10, the first coroutine's check at 15 fails and the
		// refill is left to the second.
		if (PlayersHealth[ID] > 0) {
			yield return new WaitForSeconds(RestoreTime);
			if (Time.time > LastDamaged[ID] + RestoreTime) {
				PlayersHealth[ID] = FullHealth;
                if (ID == 0)
						StartRestore (); 
					else if (PlayerBool[ID])
						this.networkView.RPC ("StartRestore", GameingNetWorkPlayer[ID]);
			}
		} else if (DieBuffer[ID]) {
			// Cleared first, so further hits during the death sequence are ignored and the death
			// is not counted twice.
			DieBuffer [ID] = false;
			
			if (PlayerBool[ID]) {
				int DieRandomInt=Random.Range(0,DieRandom.Length);
				if (AttID != -1) {
					string Message= PlayerName[AttID]+" "+DieRandom[DieRandomInt]+" "+PlayerName[ID];
					this.networkView.RPC ("DieMessageAdd", RPCMode.All, Message);
					PlayerKilled [AttID]+=1;
					// The victim's price uses the death count before it is incremented: 2 kills
					// and 1 death give 3/2*200+100 = 400.
					PlayerPrice[ID]=UnityBuiltins.parseInt((PlayerKilled[ID]+1f)/(PlayerDead[ID]+1f)*PriceChangeRate+baseprice);
				} else {
					this.networkView.RPC ("DieMessageAdd", RPCMode.All, PlayerName[ID] + " was Dead......QwQ");
					
				}
				///CallDied
				this.networkView.RPC ("Dier", RPCMode.All, ID);
                PlayerDead [ID]+=1;
				TotalDeadPlayer++;
				TotalLivePlayer--;
			}
			//////////Change the Price//////////
			if (AttID != ID&&AttID != -1) {
				// A self-kill adds no score.
				Score[AttID]+=PlayerPrice[ID];
			}
			if (AttID != -1) PlayerPrice[AttID]=UnityBuiltins.parseInt((PlayerKilled[AttID]+1f)/(PlayerDead[AttID]+1f)*PriceChangeRate+baseprice);			
			
			if (PlayerBool[ID]) {
				if (AttID != -1) {
					this.networkView.RPC ("InforCounter", RPCMode.AllBuffered,ID,AttID,PlayerKilled[AttID],PlayerDead[ID],PlayerPrice[ID],PlayerPrice[AttID],Score[AttID]);
				} 
				
				// Respawn delay, then a 3-second grace period before damage applies again.
				yield return new WaitForSeconds (LiveRestoreTime);
				
				PlayersHealth[ID] = FullHealth;
				this.networkView.RPC ("Restorer", RPCMode.All, ID);
                TotalDeadPlayer--;
				TotalLivePlayer++;
				yield return new WaitForSeconds(3);
				
				DieBuffer[ID] = true;
				
			} else {
				// The ID is not occupied: health and DieBuffer are reset with no respawn sequence.
				if (AttID != -1) {
					this.networkView.RPC ("InforCounter", RPCMode.AllBuffered,ID,AttID,PlayerKilled[AttID],PlayerDead[ID],PlayerPrice[ID],PlayerPrice[AttID],Score[AttID]);
				} 
				PlayersHealth[ID] = FullHealth;
				DieBuffer[ID] = true;
			}
			
			
		}
	}
	
	
	
	///GUI Player Info Controll/////
	public virtual void CurrentPlayerScoreGUI (int Score)
	{
		
		MyGUIStyle.fontSize = MaxSize;
		Smaller = true;
		// Gains within the show time add up: kills worth 100 and 150 made 2 s apart show +250.
		if (ShowTotalTime > Time.time)
			GUIScore += Score; else
			GUIScore = Score;
		ShowTotalTime = Time.time + MessageShowTime;
		LastTime = Time.time;
	}
	
	public virtual void InfoCounterForCalled (int DiedID, int AttID,int SpecielPrice)
	{
		// SpecielPrice -1 means a normal kill report. Any other value is added to the attacker's
		// score and sent with -1 for the death count and victim price.
		if (SpecielPrice == -1 && DiedID != -1) {

			this.networkView.RPC ("InforCounter", RPCMode.AllBuffered, DiedID, AttID, PlayerKilled[AttID], PlayerDead[DiedID], PlayerPrice[DiedID], PlayerPrice[AttID], Score[AttID]);
		} else {
			Score[AttID] += SpecielPrice;
			this.networkView.RPC ("InforCounter", RPCMode.AllBuffered, DiedID, AttID, PlayerKilled[AttID], -1, -1, PlayerPrice[AttID], Score[AttID]);
		}
	}
	
	[RPC]
	public virtual IEnumerator InforCounter (int ID, int AttID, int k, int d, int price, int Attprice, int Attscore)
	{
		// An ID of -1 means there is no victim, so only the attacker's stats change.
		if (ID != -1)
			PlayerDead [ID] = d;
		PlayerKilled [AttID] = k;
		// The popup shows the change since the last known score: LastScore 300 and Attscore 700
		// give +400.
		if (AttID == MyID &&AttID != ID) {
			CurrentPlayerScoreGUI (Attscore - LastScore);
			LastScore = Attscore;
		}
		PlayerPrice [AttID] = Attprice;
		if (ID != -1)
			PlayerPrice [ID] = price;
		
		// The score label updates half a second after the popup.
		yield return new WaitForSeconds (0.5f);
		Score [AttID] = Attscore;//just for gui show
	}
	[RPC]
	public virtual void Dier (int ID)
	{
		GameingPlayer[ID].SendMessage ("Die",ID);
		// The local player's root is told of its own death; the server also tells the controller
		// of each bot.
		if (MyID == ID) PlayerRoot.SendMessage ("IDead"); else if (Network.isServer && ID >= BotIDStart) {
				BotPlayer[ID].SendMessage ("IDead");
		}
	}
	[RPC]
	public virtual void Restorer (int ID)
	{
		GameingPlayer[ID].SendMessage ("Restore", ID);
		if (MyID == ID) 
			PlayerRoot.SendMessage ("Restore");
		else if (Network.isServer && ID >= BotIDStart) {
				BotPlayer[ID].SendMessage ("Restore");
				// A respawned bot moves to a random spawn point on the server.
				BotPlayer[ID].transform.position = RebornPointR[Random.Range (0, RebornPointR.Length)].transform.position;
		}
		
	}
	
	[RPC]
	public virtual void GetNewHealth (float TheHealth) {
		
		
                                        // Reaches only the owner of the ID, through the targeted
                                        // RPC in RefreshBloodServer.
                                        currentPlayer.SendMessage ("RefreshDamage", TheHealth);
                                        }
	[RPC]
	public virtual void StartRestore ()
	{
		currentPlayer.SendMessage ("HealthRestore");
	}
	public virtual void NoCheat ()
	{
		// Deals 300 damage, on the local player's behalf, to every other occupied ID from 0 to 31.
		for (int i = 0; i < 32; i++) {
			if (i != MyID&&PlayerBool[i]) 
				RefreshBlood (300, i);
		}
		
	}
	//Granate Control///
	public virtual void GrenateLaunch (float Power, Vector3 Pos,Vector3 fwr)
	{
		
		// Every peer spawns a copy of the grenade.
		this.networkView.RPC ("GrenateLaunchNet", RPCMode.All, Power, MyID, Pos,fwr);
	}
	[RPC]
	public virtual void GrenateLaunchNet (float power, int ID, Vector3 pos,Vector3 fwr)
	{
		if (Network.isServer) {
			Rigidbody granadeInstance;
			
			// Instantiate the projectile at the position and rotation of this transform
			granadeInstance = Instantiate (granadeServer, pos, transform.rotation) as Rigidbody;
			
			// Give the projectile an initial velocity along the local 
			// z-axis using its local rotation.
			granadeInstance.rigidbody.velocity = fwr * power;
			// Only the server's copy receives the thrower's ID.
			granadeInstance.SendMessage ("SetID", ID);
		} else {
			Rigidbody granadeInstance;
			
			// Instantiate the projectile at the position and rotation of this transform
			granadeInstance = Instantiate (granadeClient, pos, transform.rotation) as Rigidbody;
			
			// Give the projectile an initial velocity along the local 
			// z-axis using its local rotation.
			granadeInstance.rigidbody.velocity = fwr * power;
		}
	}
	
	//SkyEye Control
	
	public virtual void SkyEyeNetWorkLaunch (Vector3 SkyEyeTargetPos)
	{
		
		// Every peer launches its SkyEye toward the same target, tagged with the launcher's ID.
		this.networkView.RPC ("SkyEyeAllDetvice", RPCMode.All, MyID, SkyEyeTargetPos);
	}
	[RPC]
	public virtual void SkyEyeAllDetvice (int SkyEyeID, Vector3 SkyEyeTargetPosAll)
	{
		(SkyEyeObj.GetComponent(typeof(SkyEye)) as SkyEye).Launch (SkyEyeTargetPosAll, SkyEyeID);
	}
	
	
	
	
	public virtual void NetWorkMessage (string TheMessage)
	{
		// Not buffered, so peers that join later miss these messages.
		this.networkView.RPC ("DieMessageAdd", RPCMode.All, TheMessage);
	}
	
	
	
	
	
	
	//main call afterStart
	public virtual void Main ()
	{
		// Most per-player arrays get 150 slots, while Score and LastPing get 64; the ping loop
		// stays below 64.
		GameingNetWorkPlayer = (new Array(150)).ToBuiltin(typeof(NetworkPlayer)) as NetworkPlayer[];
		// Both sync loops start after 1 s and repeat every 0.06 s; each does nothing until
		// StartUpadte is true.
		InvokeRepeating ("SycroData", 1, 0.06f);
		InvokeRepeating ("BotSycroData", 1, 0.06f);
		////////init Arrays//////////
		PlayerKilled = (new Array(150)).ToBuiltin(typeof(int)) as int[];
		PlayerDead = (new Array(150)).ToBuiltin(typeof(int)) as int[];
		Score = (new Array(64)).ToBuiltin(typeof(int)) as int[];
		LastPing = (new Array(64)).ToBuiltin(typeof(int)) as int[];
		
		
		
		//To avoid the Array problem between JS and C#  3.0
		DieMessageInJs=new Array(0);
		
		// Ping values are refreshed every RefreshRate seconds, 5 by default.
		InvokeRepeating("RefreshPing",1,RefreshRate);
		LastDamaged = (new Array(150)).ToBuiltin(typeof(float)) as float[];
		
	}
}
