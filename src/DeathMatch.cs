/*
 * Runs a timed network match and its results screen. The server works out the remaining seconds
 * about once a second and broadcasts them to every peer. When they reach zero, a second RPC ends
 * the game everywhere: it hides the mobile controls or frees the cursor, then copies the score
 * tables from the sibling Server_PosRotMapAnim component. The results window lists each occupied
 * slot's score and offers Quit, plus Restart on the server only. All GUI rectangles are authored
 * for 1280x800 and scaled to the real screen.
 */
using UnityEngine;
[System.Serializable]
public class DeathMatch : MonoBehaviour {
	
	/// <summary>
	/// Reference resolution for OnGUI coordinates; a 1920x1200 screen gives a scale of 1.5 on both
	/// axes.
	/// </summary>
	private float baseW = 1280;
	private float baseH = 800;
	 // For width and height scaling
	private Vector3 scale;	
	
	public int TotalTime;
	public float StartTime;
	public GUIStyle GUIForm;
	public int TimeShow;
	
	private float LastSendTime;
	public bool GameEnd;
	
	public GameObject MobileButtom;
	
	public GUIStyle WinningStyle;
	
	public int[] ScoreArray;
	public string[] PlayerName;
	public bool[] PlayerBool;
	
	public int StartY = 30;
	
	// Use this for initialization
	public virtual void  Start (){
		scale.x = Screen.width/baseW;
		scale.y = Screen.height/baseH;
		scale.z = 1;

		// Zero means the menu set no match length, so the inspector value of TotalTime is kept.
		if(MenuJoinGame.DeathMatchTime!=0)
			TotalTime=MenuJoinGame.DeathMatchTime;
		StartTime=Time.time;
		
	}
	
	public virtual void  OnGUI (){
		// Scaling around the top-left corner makes fixed rectangles such as (590,20) land
		// proportionally on any screen size.
		GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
		GUI.Label(new Rect(590,20,300,60),"Time :"+TimeShow,GUIForm);
		
		if(GameEnd==true)
		{
			GUI.Window(1,new Rect(390,100,500,650),id => Winning(),"Gane Over");
		}
		if(Network.isServer==true)
		{
			// GameEnded also runs on the server and sets GameEnd, so the end RPC goes out once.
			if(Time.time>LastSendTime+1 && GameEnd==false)
			{
				LastSendTime=Time.time;
				NetWorkSycronize();
				
			}
		}
	}
	
	public virtual void  NetWorkSycronize (){
		
		// Remaining whole seconds: StartTime 10, TotalTime 300 and Time.time 75.6 give 234.4,
		// truncated to 234. A late frame can make this negative, which the <= 0 test still
		// catches.
		TimeShow=(int)(StartTime+TotalTime-Time.time);
		networkView.RPC("AllDevices", RPCMode.All,TimeShow);
		if(TimeShow<=0)
		{
			networkView.RPC("GameEnded", RPCMode.All);
		}
	}
	
	[RPC]
	public virtual void  AllDevices (int NewTime){
		TimeShow=NewTime;
	}
	
	[RPC]
	public virtual void  GameEnded (){
		GameEnd=true;
		if(MobileInput.IsUsingMobileInput==true)
		{
			
			MobileButtom.active = false;
		}
		else
		{
			
			Screen.lockCursor=false;
		}
		CaculateWinner();
	}
	
	public virtual void  Winning (){
		// Reset on every OnGUI pass so the rows start at the top on each redraw; each shown row
		// moves down 36.
		StartY = 25;
		// Walks 32 fixed slots, so the three arrays need at least 32 entries; PlayerBool marks the
		// slots that are shown.
		for(int a=0;a<32;a++)
		{
			if(PlayerBool[a])
			{		
				GUI.Label(new Rect(20,StartY,300,60),PlayerName[a]+" : "+ScoreArray[a],WinningStyle);
				StartY += 36;
			}
		}
		if(GUI.Button(new Rect(50,550,150,75),"Quit",GUIForm))
		{
			Network.Disconnect();
			Application.LoadLevel(0);
		}
		if(Network.isServer && GUI.Button(new Rect(300,550,150,75),"Restart",GUIForm))
		{
			networkView.RPC("PlayAgain", RPCMode.All);
		}
	}
	
	[RPC]
	public virtual void  PlayAgain (){
		
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public virtual void  CaculateWinner (){
		// Each array comes from the sibling component at game end, so the window shows the final
		// scores.
		ScoreArray=((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).Score;
		PlayerName=((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerName;
		PlayerBool=((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerBool;

	}
}
