/*
 * Draws the single-player zombie survival setup window. Arrows cycle the map pictures and a button
 * cycles the difficulty. Start hosts a one-connection local server, sends Preload to the
 * Preload-tagged object and loads the scene named map-mode. PicID indexes MapPics, MapNameArray
 * and ModeName together, so those arrays need matching lengths. Back or Escape deactivates this
 * object and reactivates MenuObj.
 */
using UnityEngine;

[System.Serializable]
public class ZombieSurviveSinglePlayer : MonoBehaviour
{

	private float baseW = 1280;
	private float baseH = 720;
	private Vector3  scale ;
	public  string[] DifficultSring;
	public int Difficult = 0 ;
	public  string[]   MapNameArray;
	public Texture[] MapPics ;
	public int PicID = 0;
	public string[] ModeName;
	public int[] ModeID;
	public GUISkin PracticeSking;
	public GameObject MenuObj ;
	void Start ()
	{	
		// Layout is authored for 1280x720 and scaled to the real screen, so 1920x1080 gives 1.5 on
		// both axes.
		scale = new Vector3(Screen.width / baseW, Screen.height / baseH, 1);
	}

	void OnGUI()
	{
		if(MenuBasic.HideGUI == false)
		{
			GUIUtility.ScaleAroundPivot (scale, Vector2.zero);
			GUI.skin = PracticeSking ;
			GUI.Window(1,new Rect(420 ,50 ,570 ,560 ), windowID => SettingPanel() , "Seting" );
		}
	}


	public	void SettingPanel()
	{
		if( GUI.Button(new Rect(10  ,10 ,40 ,160), "<")  && PicID > 0  )
			PicID-- ;
		if( GUI.Button(new Rect(210  ,10 ,40 ,160), ">")  && PicID < MapPics.Length - 1 )
			PicID++ ;
		// Difficulty cycles 0, 1, 2, 3 and back to 0, so DifficultSring needs at least four
		// entries.
		if(GUI.Button( new Rect( 250 , 198 , 150 , 80), DifficultSring[Difficult]))
			if(Difficult < 3)	Difficult++ ; else Difficult = 0 ;

		GUI.DrawTexture(new Rect(55 , 12 , 150 , 150), MapPics[PicID]);
		GUI.Label(new Rect(260 , 12 , 250 , 36 ), MapNameArray[PicID]);
		GUI.Label(new Rect(280 , 60 , 500 , 36 ), "Mode : ");
		GUI.Label(new Rect(285 , 96, 500 , 36 ),  ModeName[PicID]);
		GUI.Label(new Rect(20 , 220, 350 , 36 ), "Difficulty : ");
		if(Difficult > 1 )
			GUI.Label(new Rect(20  ,320 ,650 ,120), "Recommend For Multi-Player");

		ZombieSurvive.DifficultyModeSet = Difficult ;

		if(GUI.Button(new Rect(280  ,460,180 ,90), "Start" ) )
		{
			MenuJoinGame.StaticBotNum = 0 ;
			MenuJoinGame.TotalPlayer = 1 ;
			Network.InitializeServer(1, MenuJoinGame.server_port, false);
			GameObject.FindGameObjectWithTag("Preload").SendMessage("Preload", 0 );
			var LevelString = MapNameArray[PicID] + "-" + ModeName[PicID] ;
			Application.LoadLevel(LevelString);
			
		}

		if(GUI.Button(new Rect(80  ,460, 180 , 90 ),  "Back" ) || Input.GetKeyUp("escape")   )
		{
			MenuObj.active = true ;
			gameObject.active = false;
		}

	}
	void Main () { }
}
