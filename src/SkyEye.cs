/*
 * Drives an overhead targeting camera. Keys and a single touch pan it, while Space, LeftAlt or a
 * two-finger pinch change its field of view between 20 and 70. A click exits, fires, or marks the
 * point under the cursor. Firing needs a marked target, passes that point to
 * Server_PosRotMapAnim.SkyEyeNetWorkLaunch and toggles the controller. Launch spawns the damaging
 * RealMissle above a point plus NumberOfmissle MissleType rockets, all moving down at FlySpeed.
 */
using UnityEngine;

[System.Serializable]
public class SkyEye : MonoBehaviour {
	
	public Vector2  MaxX;
	public Vector2 MaxY ;
	public float MoveSpeed = 6;
	public Vector3 Target ;
	public GameObject LockCurser ;
	public bool Selected = false ;
	public GUITexture FireButtom;
	public GUITexture ExitButtom;
	public float TouchScreenScale;
	public float ScaleRate ;
	float StartDistance;
	int OrinField ;
	public float ZoomValue;
	public int BaseFielsd = 30 ;
	public GameObject SkyEyeController ;
	public Rigidbody MissleType;
	public int NumberOfmissle = 1 ;
	public float DropRange ;
	public GameObject  RealMissle ;
	public float FlySpeed ;
	public float DroptHeight = 60 ;
	public  GameObject NetManager ;

	
	void Start ()
	{
		NetManager = GameObject.FindGameObjectWithTag("NetWorkManager");
	}
	
	void Update ()
	{
		
		if(Input.GetKey(KeyCode.A) )
			transform.Translate( Vector3.right *-1*MoveSpeed* Time.deltaTime);
		if( Input.GetKey(KeyCode.D))
			transform.Translate(Vector3.right *MoveSpeed* Time.deltaTime);
		if( Input.GetKey(KeyCode.S))
			transform.Translate( Vector3.up * MoveSpeed * Time.deltaTime);
		if( Input.GetKey(KeyCode.W))
			transform.Translate(Vector3.down *MoveSpeed* Time.deltaTime);
		if(Input.GetKey(KeyCode.Space) && GetComponent<Camera>().fieldOfView > 20)
			GetComponent<Camera>().fieldOfView -=1;
		
		if(Input.GetKey(KeyCode.LeftAlt) &&  GetComponent<Camera>().fieldOfView < 70)
			GetComponent<Camera>().fieldOfView +=1;
		
		if(Input.GetKeyUp("escape"))  // Exit from SkyEye
			SkyEyeController.SendMessage("SwitchOnOff");

		// in Touch Screen 
		float FieldMod = GetComponent<Camera>().fieldOfView * 1.0f/BaseFielsd ;
		if(Input.touchCount ==1) // Only One Touch Cursor
		{
			// FieldMod scales touch panning by zoom: at field of view 60 with BaseFielsd 30 a drag
			// moves the camera twice as far as at 30, and the negative sign moves it against the
			// finger.
			var newX = transform.position.x + Input.GetTouch(0).deltaPosition.x * this.TouchScreenScale * -FieldMod ;
			var newZ = transform.position.z + Input.GetTouch(0).deltaPosition.y  * this.TouchScreenScale * -FieldMod;

			Vector3 TouchPos = transform.position;
			TouchPos.x = newX;
			TouchPos.z = newZ;
			transform.position = TouchPos;
		}
		
		if(Input.touchCount >= 2 )  // Two Touch for Sclaing FOV
		{
			Vector2 firstTouch = Input.GetTouch(0).position;
			Vector2 secondTouch = Input.GetTouch(1).position;
			
			// Start spread and field of view are captured when the second finger lands, so the
			// pinch zoom is measured relative to that moment.
			if(Input.GetTouch(1).phase == TouchPhase.Began)
			{
				StartDistance=   Vector2.Distance(Input.GetTouch(1).position, Input.GetTouch(0).position);
				OrinField = (int)GetComponent<Camera>().fieldOfView ;
			}
			
			ZoomValue= Vector2.Distance(firstTouch, secondTouch) - StartDistance;
			// A pinch that widens by 100 pixels with ScaleRate 0.1 lowers the view by 10 from
			// OrinField; results at or past 20 or 70 are skipped, not clamped.
			if( !(OrinField + (ZoomValue*-ScaleRate) >= 70) &&
			   !(OrinField + (ZoomValue*-ScaleRate) <= 20)	)
				GetComponent<Camera>().fieldOfView = OrinField + (ZoomValue*-ScaleRate)  ;
			
		}
		
		// Handle Mouse Computer buttom 
		if( Input.GetMouseButtonDown(0))
		{
			Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			
			if(ExitButtom.HitTest( Input.mousePosition ) ) // if Clicked exit buttom
				SkyEyeController.SendMessage("SwitchOnOff");
			
			// Hitting the fire button with no target marked falls through to the raycast, so that
			// click marks whatever lies under the button.
			if(FireButtom.HitTest(Input.mousePosition) && Selected == true ) // if Clicked Fire request Laucnh from Network manager
				LaunchMessageSend();
			else if (Physics.Raycast (ray,out hit))  // mark the Target 
			{
				this.Target = hit.point;
				var Markspot = new Vector3();
				Markspot =  this.Target;
				Markspot.y = this.Target.y + 3 ;
				LockCurser.transform.position = Markspot;
				Selected = true ;
			}
		}
	}
	
	
	public void LaunchMessageSend()
	{
		NetManager.GetComponent<Server_PosRotMapAnim>().SkyEyeNetWorkLaunch(this.Target); // send Network Request Target to
		SkyEyeController.SendMessage("SwitchOnOff");
	}
	
	public void SkyEyeSwitch(bool OnOff)
	{
		// Switching on frees the mouse and shows the marker, while the marker is parked at y =
		// -1000 and Selected cleared so no earlier target can be fired.
		Screen.lockCursor = ! OnOff ;
		LockCurser .active = OnOff;
		Vector3 LockPos = LockCurser.transform.position;
		LockPos.y = -1000;
	    LockCurser.transform.position =LockPos;
        Selected = false ;
	}
	
	public void Launch(Vector3 Place , int AttID)
	{
		Place.y = Place.y + DroptHeight ;
		GameObject Clone = (GameObject)Instantiate(RealMissle , Place, transform.rotation);
		Clone.GetComponent<RealMissleDamage>().ID = AttID ;
		Vector3 CloneVelocity = Clone.rigidbody.velocity;
		CloneVelocity.y = -FlySpeed ;
		Clone.rigidbody.velocity = CloneVelocity;
		for(int i = 0 ;  i <  NumberOfmissle ; i++ )
		{
			// Offsets accumulate: each rocket starts from the previous one's position, so later
			// rockets drift further sideways and higher, up to DropRange * 15 per step.
			Place.x = Place.x + Random.Range(-DropRange , DropRange);
			Place.y = Place.y + Random.Range(0 , DropRange) * 15 ;
			Place.z = Place.z + Random.Range(-DropRange , DropRange);

			Rigidbody Rocket =(Rigidbody) Instantiate(MissleType, Place , transform.rotation) ;
			Vector3 RocketVelocity = Rocket.velocity;
			RocketVelocity.y = -FlySpeed ;
			Rocket.velocity = RocketVelocity;
		}
	}
	
	void Main () { }
}
