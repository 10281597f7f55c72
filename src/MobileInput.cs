/*
 * Turns the touches of each frame into player controls. A drag that starts on the left half drives
 * a virtual stick. A drag on the right half turns the body and camera. GUITexture buttons set
 * static flags. A tap on an object tagged as an enemy locks auto-aim and fire, and a quick tap
 * elsewhere turns toward the point hit. TouchIDIndex and LastTapTime, both indexed by fingerId,
 * record what each touch began on and when, so the release handling knows what kind of touch
 * ended. Later in the same Update the one-shot flags are consumed and forwarded to
 * GearsManager.CurrentGear, the gear manager, the special weapon manager and
 * CharactorControlerNew. MoveStatusX/Y and rightFingerInput stay static for other scripts to read.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MobileInput : MonoBehaviour
{
	/// <summary>
	/// Static so other scripts, such as DeathMatch, can tell whether touch controls are active.
	/// </summary>
	[System.NonSerialized]
	public static bool IsUsingMobileInput;
	
	public float speed = 4f;
	private Transform thisTransform;
	private CharacterController character;
	//MoveInput section
	public Transform cameraPivot;
	private Vector3 cameraVelocity;
	private Vector3 velocity;
	private bool canJump = true;
	public float movementOriginX;
	public float movementOriginY;
	public GameObject GearManagerObj;
	public bool FreezeX;
	public bool FreezeY;
	public Vector2 ForDebug;
	public GameObject SpecialWeaponManage;
	public float Debugggggg;

	public bool AutoFireEnimy;
	public Vector3 AimLoc = Vector3.zero;
	private Vector3 RaycastScr = Vector3.zero;
	public object ray;
	public RaycastHit selected;
	public Camera MainCamera;
	public LayerMask Masking;
	public Transform EnemyTran;
	public float AutoAimSpeed = 8.5f;
	/// <summary>
	/// Time each finger's touch began, used to treat a touch shorter than 0.15 s as a tap.
	/// </summary>
	public float[] LastTapTime;
	/// <summary>
	/// Per finger, what its touch began on: 0 auto-aim target, 1 other raycast hit, 2 to 9 jump,
	/// fire, reload, weapon image, aim, run, crouch and special weapon, 10 move stick, 11 look
	/// drag.
	/// </summary>
	public int[] TouchIDIndex;
	public Vector3 RotatePos;
	public bool RotateToNew;
	public float RotateTime = 0.3f;
	public float StartRotateTime;
	
	public bool LeftFingerLock;
	/// <summary>
	/// Finger ids are stored boxed, with -1 meaning none; they are compared through object.Equals
	/// so boxed ints match by value.
	/// </summary>
	public object rightFingerID;
	public object leftFingerID;
	public object FireFingerID;
	public object AutoAimFingerID;
	
	public Vector2 leftFingerCenter;
	public Vector2 RighFingerCenter;
	public Vector2 mDiff;
	/// <summary>
	/// Stick radius in pixels; a drag of this length gives full input.
	/// </summary>
	public int moveStickDiff = 100;
	
	public Vector2 leftFingerInput;
	[System.NonSerialized]
	public static Vector2 rightFingerInput;
 
	public GUITexture moveOutline;
	public GUITexture movePad;
	public GUITexture CrouchButtom;
	public GUITexture jumpButton;
	public GUITexture RunButton;
	public GUITexture FireButtom;	
	public GUITexture AimingButtom;	
	public GUITexture SpecialWeaponButtom; 
	public GUITexture Reload;	
	public GUITexture WeaponImage; 
	
	public Texture[] CrouchTexture;
 
	[System.NonSerialized]
	public static bool IsCrouch;
	[System.NonSerialized]
	public static bool IsRun;
	[System.NonSerialized]
	public static bool Isjump;
	[System.NonSerialized]
	public static bool IsFire;
	[System.NonSerialized]
	public static bool IsAiming;
	[System.NonSerialized]
	public static bool IsSpecialWeapon;
	[System.NonSerialized]
	public static bool IsReload;
	[System.NonSerialized]
	public static bool IsWeaponImage;
	
	
	//Rotation section
	public float rotationX = 0;
	public float rotationY = 0;
	public float RotateSpeed = 1;
	[System.NonSerialized]
	public static float RotateSpeedStatic;
	
	[System.NonSerialized]
	public static float RotateScale = 3;
	public float Smothness = 0.1f;
	public float originalRotation;
	public Vector3 moveDirection= Vector3.zero;
	/// <summary>
	/// 0 means past the threshold in the positive direction, 1 means past it in the negative
	/// direction, and -1 means inside the dead zone.
	/// </summary>
	[System.NonSerialized]
	public static int MoveStatusY = -1;
	[System.NonSerialized]
	public static int MoveStatusX = -1;
	/// <summary>
	/// Dead-zone threshold on each stick axis, whose input lies in -1..1.
	/// </summary>
	public float MoveMementStartAt = 0.3f;
 
	
	public virtual void  Start (){
		// The touch controls are used when the game runs on a touch platform.
		IsUsingMobileInput = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		GearManagerObj = GameObject.FindGameObjectWithTag("GearManager");
		thisTransform = (Transform)GetComponent (typeof(Transform));
		character = (CharacterController)GetComponent (typeof(CharacterController));
		originalRotation = transform.rotation.eulerAngles.y;
		
		// A viewport position of (-1,-1) parks the pad off screen until a left touch begins.
		movePad.transform.position = new Vector2(-1, -1);
		moveOutline.transform.position = new Vector2(-1, -1);
		
		
		Isjump=false;
		
		MainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		StartCoroutine(SetMouseSensityData());
		// This copies the inspector value at once, before the coroutine applies any saved
		// sensitivity.
		RotateSpeedStatic=RotateSpeed;
	}
	
	public virtual IEnumerator SetMouseSensityData (){
		yield return new WaitForSeconds(0.1f);
		if(PlayerPrefs.HasKey("MouseSensityData")==true)
			RotateSpeed=PlayerPrefs.GetFloat("MouseSensityData")*1.5f;
	}
 
	
	
	public virtual void  Update (){		
		foreach (Touch touch in Input.touches) 
		{
			if (touch.phase == TouchPhase.Began) {
				
				LastTapTime[touch.fingerId] =Time.time;
				
				// Tap-to-target works only when not aiming, with a ray up to 100 units against the
				// Masking layers.
				if(GearsManager.IsAiming==false)
				{
					ray = MainCamera.ScreenPointToRay(touch.position);
					
					if (Physics.Raycast((Ray)ray, out selected, 100, Masking) ) 
					{
						if(selected.transform.tag=="Active"||selected.transform.tag=="Enemy"||selected.transform.tag=="BotDetected") 
						{
							EnemyTran = selected.transform;
							AutoFireEnimy = true;
							AutoAimFingerID=touch.fingerId;
							// Clears look tracking so the same finger does not also rotate the
							// camera.
							rightFingerID=-1;
							IsFire=true;
							TouchIDIndex[touch.fingerId]=0;
							rightFingerInput=new Vector2(0, 0);
						}
						else
						{
							TouchIDIndex[touch.fingerId]=1;
						}
					}
				}
				
				// The right half starts a look drag only while no auto-aim is active.
				if(touch.position.x >= Screen.width/2)
				{
					if(AutoFireEnimy == false)
					{
						RighFingerCenter = touch.position;
						rightFingerID = touch.fingerId;
						TouchIDIndex[touch.fingerId]=11;
					}
				}	
				else
				{
					// On the left half the fire button takes priority; otherwise only a free left
					// finger starts the stick, and LeftFingerLock keeps later fingers from moving
					// it.
					if(FireButtom.HitTest(touch.position))
					{
						IsFire=true;
						FireFingerID=touch.fingerId;
						TouchIDIndex[touch.fingerId]=3;
					}
					else if(LeftFingerLock==false)
					{
						// Store the left finger id
						leftFingerID = touch.fingerId;
						// Store center position
						leftFingerCenter = touch.position;
	
						// Lock the left finger usage
						LeftFingerLock = true;
						
						Vector3 outlinePosition = moveOutline.transform.position;
						// GUITexture positions are in viewport units 0 to 1, so pixels are divided
						// by the screen size.
						outlinePosition.x=touch.position.x/Screen.width;
						outlinePosition.y=touch.position.y/Screen.height;
						moveOutline.transform.position = outlinePosition;
						
						Vector3 padPosition = movePad.transform.position;
						padPosition.x=touch.position.x/Screen.width;
						padPosition.y=touch.position.y/Screen.height;
						movePad.transform.position = padPosition;
						
						TouchIDIndex[touch.fingerId]=10;
					}
				}
 
 
 
 				// Buttons are tested on both halves, and one touch can hit several; the last match
 				// sets TouchIDIndex.
 				if(AutoFireEnimy == false)
				{
					
					if(jumpButton.HitTest(touch.position))
					{
						Isjump=true;						
						TouchIDIndex[touch.fingerId]=2;
					}
 
					if(FireButtom.HitTest(touch.position))
					{
						IsFire=true;
						TouchIDIndex[touch.fingerId]=3;
					}
					
					if(Reload.HitTest(touch.position))
		 			{
						IsReload=true;
						TouchIDIndex[touch.fingerId]=4;
					}
					if(WeaponImage.HitTest(touch.position))	
					{
						IsWeaponImage=true;
						TouchIDIndex[touch.fingerId]=5;
					}
					
					if(AimingButtom.HitTest(touch.position))
					{
						IsAiming=true;
						TouchIDIndex[touch.fingerId]=6;
					} 
					
					if(RunButton.HitTest(touch.position))
					{
						IsRun=true;
						TouchIDIndex[touch.fingerId]=7;
					}
					
					
					
					if(CrouchButtom.HitTest(touch.position))
					{
						// Each tap toggles crouch; texture 0 shows the uncrouched state and
						// texture 1 the crouched one.
						IsCrouch =! IsCrouch;
						if(IsCrouch==false)
							CrouchButtom.texture = CrouchTexture[0];
						else
							CrouchButtom.texture = CrouchTexture[1];
						TouchIDIndex[touch.fingerId]=8;
					}
					
					if(SpecialWeaponButtom.HitTest(touch.position))
		 			{
						IsSpecialWeapon=true;
						TouchIDIndex[touch.fingerId]=9;
					}
				}
 			}
			else if (touch.phase == TouchPhase.Moved && AutoFireEnimy == false) 
			{
				// Only the finger that opened the stick moves it, and only while it stays on the
				// left half.
				if(touch.position.x < Screen.width/2 && object.Equals(leftFingerID, touch.fingerId))
				{
					mDiff = touch.position - leftFingerCenter;
					// Drag length as a percent of the stick radius: with moveStickDiff 100, a drag
					// of (60,80) gives 100, and a 150-pixel drag is clamped to 100.
					float mDiffmag = mDiff.magnitude * 100 / moveStickDiff;
					
					
 
					if (mDiffmag <= 100) 
					{ 
					}
					else
						mDiffmag = 100;
					
					if(AutoFireEnimy == false)
					{
						// Input magnitude is 0 to 1; the pad is drawn at the centre plus the
						// clamped offset, converted to viewport units.
						leftFingerInput = mDiff.normalized * mDiffmag/100;
						Vector3 padPosition = movePad.transform.position;
						padPosition.x=(leftFingerCenter.x/Screen.width +(mDiff.normalized.x * mDiffmag/100*(moveStickDiff)/Screen.width));
						movePad.transform.position = padPosition;
						
						padPosition = movePad.transform.position;
						padPosition.y=leftFingerCenter.y/Screen.height +(mDiff.normalized.y * mDiffmag/100*(moveStickDiff)/Screen.height);
						movePad.transform.position = padPosition;
					}
				}
 
 
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) 
			{
				if(object.Equals(touch.fingerId, leftFingerID)) 
				{
					movePad.transform.position = new Vector2(-1, -1);
					moveOutline.transform.position = new Vector2(-1, -1);
					leftFingerID = -1;
					leftFingerInput= new Vector2(0, 0);
					LeftFingerLock=false;
				}
				// A touch under 0.15 s that began on a non-enemy hit, the stick or a look drag
				// counts as a tap: a ray up to 600 units sets a point to turn toward.
				if(!((Time.time-LastTapTime[touch.fingerId])>=0.15f))
				{
					if(TouchIDIndex[touch.fingerId]==1 || TouchIDIndex[touch.fingerId]==10 || TouchIDIndex[touch.fingerId]==11)
					{
						ray = MainCamera.ScreenPointToRay(touch.position);
						if (Physics.Raycast((Ray)ray, out selected, 600, Masking) ) 
						{
							RotateToNew=true;
							StartRotateTime=Time.time;
							RotatePos=selected.point;
						}
						else
						{
							RotateToNew=false;
						}
					}
				}
				
				if(object.Equals(touch.fingerId, rightFingerID)) 
				{
					// Lifting the look finger while running starts the run cooldown on
					// CharactorControlerNew.
					if(IsRun==true)
					{
						gameObject.GetComponent<CharactorControlerNew>().RunAllowTime = Time.time+gameObject.GetComponent<CharactorControlerNew>().RunCalmTime;
						IsRun=false;
					}
					rightFingerID = -1;
					rightFingerInput= new Vector2(0, 0);
					IsFire=false;
				}
				if(object.Equals(touch.fingerId, FireFingerID)) 
				{
					IsFire=false;
				}
				if(object.Equals(touch.fingerId, AutoAimFingerID)) 
				{
					AutoFireEnimy=false;
					AutoAimFingerID=-1;
					IsFire=false;
				}
			}
 
			// The look finger's pixel delta for this frame becomes the rotation input.
			if(object.Equals(touch.fingerId, rightFingerID))
				rightFingerInput = touch.deltaPosition;
		}		
		
		if(GearsManager.IsAiming==true)
		{
			// Aiming adds a factor of RotateSpeed/RotateScale. With RotateSpeed 1.5 and
			// RotateScale 3, one pixel gives 112.5 instead of 225.
			rotationX = rightFingerInput.x * (RotateSpeed/RotateScale)*RotateSpeed*150;
			rotationY = rightFingerInput.y * (RotateSpeed/RotateScale)*RotateSpeed*150;
		}
		else
		{
			rotationX = rightFingerInput.x *RotateSpeed*150;
			rotationY = rightFingerInput.y *RotateSpeed*150;
		}
		
		// A tap-turn lasts RotateTime seconds (0.3 by default) from StartRotateTime.
		if(Time.time>StartRotateTime+RotateTime)
		{
			RotateToNew=false;
		}
		
		Vector3 lookTarget;
 		Quaternion targetRotation;
		if(RotateToNew==true && AutoFireEnimy == false && GearsManager.IsAiming !=true)
		{	
				
			// The body turns only in yaw (y zeroed), while the camera pivot also pitches toward
			// the point.
			lookTarget = RotatePos-transform.position;
			lookTarget.y=0;
	        targetRotation=Quaternion.LookRotation(lookTarget);
	
			// Smoothly rotate towards the target point.
			transform.rotation=Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime* 8);
			
			lookTarget = RotatePos-transform.position;
		    targetRotation=Quaternion.LookRotation(lookTarget);
			cameraPivot.rotation=Quaternion.Slerp(cameraPivot.rotation, targetRotation,Time.deltaTime* 8);
		}
		// A target destroyed while the aim finger is held is no longer turned to.
		if(AutoFireEnimy==true && EnemyTran != null)
		{
			lookTarget = EnemyTran.position-transform.position;
			
			lookTarget.y=0;
	        targetRotation=Quaternion.LookRotation(lookTarget);
	
			// Smoothly rotate towards the target point.
			transform.rotation=Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime* AutoAimSpeed);
			
			lookTarget = EnemyTran.position-transform.position;
		    // Aims 0.73 units below the target's position.
		    lookTarget.y= lookTarget.y-0.73f;
		    targetRotation= Quaternion.LookRotation(lookTarget);
			cameraPivot.rotation=Quaternion.Slerp(cameraPivot.rotation, targetRotation,Time.deltaTime* AutoAimSpeed);
		}
		else
		{
			transform.Rotate(new Vector3(0, rotationX, 0) *  Time.deltaTime);
			// eulerAngles.x runs 0 to 360. Pitch rotates freely only within 0 to 75 or 290 to 360.
			// Between 200 and 290 only input that raises x toward 290 is applied, and between 75
			// and 165 only input that lowers x toward 75.
			if(cameraPivot.transform.eulerAngles.x <= 75 || cameraPivot.transform.eulerAngles.x >= 290)
				cameraPivot.Rotate(new Vector3(-rotationY,0, 0) *  Time.deltaTime);
			if(cameraPivot.transform.eulerAngles.x < 290)
				if(cameraPivot.transform.eulerAngles.x > 200 && rotationY < 0)
					cameraPivot.Rotate(new Vector3(-rotationY,0, 0) *  Time.deltaTime);
			if(cameraPivot.transform.eulerAngles.x > 75)
				if(cameraPivot.transform.eulerAngles.x < 165 && rotationY > 0)
				cameraPivot.Rotate(new Vector3(-rotationY,0, 0) *  Time.deltaTime);
			// Clears roll and pitch on the body so it only yaws; the pivot keeps pitch but loses
			// roll.
			Vector3 bodyAngles = transform.transform.eulerAngles;
			bodyAngles.z=0;
			transform.transform.eulerAngles = bodyAngles;
			bodyAngles = transform.transform.eulerAngles;
			bodyAngles.x=0;
			transform.transform.eulerAngles = bodyAngles;
			Vector3 pivotAngles = cameraPivot.transform.eulerAngles;
			pivotAngles.z=0;
			cameraPivot.transform.eulerAngles = pivotAngles;
		}
		// Each one-shot flag is cleared when handled, so one press triggers one action.
		if(IsReload == true)
		{
			IsReload = false;
			GearsManager.CurrentGear.SendMessage("MobileReload");
		}
		
		if(IsWeaponImage == true)
		{
			IsWeaponImage = false;
			GearManagerObj.SendMessage("MobileChangeWeapon");
		}
 
		if(IsAiming == true)
		{
			IsAiming = false;
			GearsManager.CurrentGear.SendMessage("MobileAim");
		}
		
		if(Isjump == true)
		{
			gameObject.GetComponent<CharactorControlerNew>().MobileJump();	
			Isjump=false;
		}
		
 
		if(IsSpecialWeapon == true)
		{
			SpecialWeaponManage.SendMessage("SpecialGO");
			IsSpecialWeapon = false;
			
		}
 
 
		// Crouch state is pushed to the controller every frame.
		gameObject.GetComponent<CharactorControlerNew>().Crouching = IsCrouch;
		
		// A stick x of 0.5 exceeds 0.3 and gives 0; -0.2 stays inside the dead zone and gives -1.
		if(leftFingerInput.x > MoveMementStartAt)
		{
			MoveStatusX=0;
		}
		else if(leftFingerInput.x < -MoveMementStartAt)
		{
			MoveStatusX=1;
		}
		else
		{
			MoveStatusX=-1;
		}
		
		if(leftFingerInput.y > MoveMementStartAt)
		{
			MoveStatusY=0;
		}
		else if(leftFingerInput.y < -MoveMementStartAt)
		{
			MoveStatusY=1;
		}
		else
		{
			MoveStatusY=-1;
		}
		
		print(cameraPivot.transform.eulerAngles);
 
	}
	
	public virtual void  Main (){
		// Five slots each, indexed directly by fingerId.
		LastTapTime = new float[5];
		TouchIDIndex = new int[5];
	}
}
