/*
 * Runs the player's held weapons: gear slots hold objects from totalgearID, gearUsedID keeps each
 * slot's catalogue index, and GearUsing marks the active slot. Every switch path (number keys,
 * scroll wheel, MobileChangeWeapon, pickup by the Use ray) activates the new object, turns off the
 * old one, sends it Drawing and reports GearUsingID to NetManager through NetworkWeaponSycronize.
 * Start reads settings from PlayerPrefs, pools bullet shells in the static BulletShell array and
 * then shows the starting weapon. Statics such as IsAiming let other scripts read the weapon
 * state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GearsManager : MonoBehaviour {

	/// <summary>
	/// Slot entries are references into totalgearID; the object at totalgearID[0] is treated
	/// throughout as the melee weapon, which has no RifleScript.
	/// </summary>
	public GameObject[] gear;				// ปืนในมือ
	/// <summary>
	/// gearUsedID[i] is the totalgearID index of gear[i]; SetUpGear and the pickup keep the two in
	/// step.
	/// </summary>
	public int[] gearUsedID;				// ใช้ปืนตัวไหนอยู่
	public GameObject[] totalgearID;		// ลิสของปืนที่มี
	public GameObject[] totalgearprefab;	// โปรแฟปปืน
	
	public int GearUsing;					// ถือปืนอะไร
	public int GearStart;					// เริ่มต้นถือ
	public int GearUsingID;					// กำลังใช้ปืนอะไร
	public GameObject RayStart;				// เริ่มเรย์ซาย
	public float range;						// ระยะเท่าไหร่
	public Texture crossfade;				// ภาพเล็ง
	public int PointGearID;					// ที่ชี้อยุ่ตอนนี้
	public GUISkin Skin;					// สกิน
	public AudioClip PickUp;				// เสียงลากออกมา
	public AudioClip Nothing;				// เสียงลอยพออก
	
	public GameObject GrenadeLauncher;		// กรนลา
	public bool Isfire;						// ยิงอะไหม
	public static bool IsShooting;			// กำลังยิงอยู่ไหม
	public static bool IsAiming;			// กำลังเล็งอยู่ไหม
	
	public GameObject NetManager;			// เนทเมเนเจอร์
	public Server_PosRotMapAnim NetManagerScr; // เนทสคริปเมเนเจอร์
	public int ItemUsed;					// Mobile Use
	
	private float baseW = 1280;
	private float baseH = 720;
	public LayerMask RayCastlayerMask;		// เลเยอ
	
	public GameObject BulletShellAssigned;	// นามือ
	/// <summary>
	/// Sized to 20 in Awake, so TotalBulletShellAssigned must not exceed 20 or the pooling loop in
	/// Start runs past the array.
	/// </summary>
	public static GameObject[] BulletShell;	// แอคทีฟ บูลเล็ท
	public static int BulletShellID;		// นัมเบอร์ของแอคทีฟ
	public int TotalBulletShellAssigned = 8;
	public static int TotalBulletShell = 8;	// นับ
	
	public static bool UseRealPhysic;		// physics
	public int UseRealPhysicDefault;		// คิด physics
	public static bool ExplosionPhysices;	// physics บู๋ม
	public int DefaultExplosionPhysices = 1;// คิด physics บู๋ม
	
	private Vector2 scale;
	
	public static GameObject CurrentGear;	// รู้ว่าถือหรือยัง
	
	public int SelectedGearF = 0;
	public int SelectedGearS;
	public static bool DoDraw = true;
	public Vector2 RayAdjust;
	
	public Rect CrossPos;		// เล็ง
	
	
	public float GearGrenadeTime = 0.5f;		// เวลาถือออกมาขว้าง
	public float GrenadeCalm = 0.5f;			// เวลา สำหรับถือออกมาขว้าง
	private float GrenadeTimer;					// เวลา สำหรับ ตวบคุม
	
	
	
	public bool Changebool;
	
	void Awake () {
		BulletShell = new GameObject[20];
	}
	
	public IEnumerator Start () {
		NetManagerScr = (Server_PosRotMapAnim)NetManager.GetComponent(typeof(Server_PosRotMapAnim));
		TotalBulletShell = TotalBulletShellAssigned;
		
		
		// Ratio of the real screen to the 1280x720 layout; on 1920x1080 it is (1.5, 1.5), and
		// OnGUI scales every GUI rect by it.
		scale = new Vector2(Screen.width /  baseW, Screen.height / baseH);
		
		// Creates the shells at the player's position and rotation and leaves each one inactive.
		for(int i = 0; i < TotalBulletShell; i++) {
            BulletShell[i] = (GameObject)Instantiate(BulletShellAssigned, transform.position, transform.rotation);
            BulletShell[i].active = false;
        }
		
		// Stored as ints: 1 turns the option on, any other value off, and a missing key falls back
		// to the inspector default.
		int UsePhysicsInt = PlayerPrefs.GetInt("RealPhysics",UseRealPhysicDefault);
		if (UsePhysicsInt == 1) {
			UseRealPhysic = true;
		}
		else  {
			UseRealPhysic = false;
		}
		int ExplosionPhysicsInt = PlayerPrefs.GetInt("ExplosionPhysics",DefaultExplosionPhysices);
		if (ExplosionPhysicsInt == 1) {
			ExplosionPhysices = true;
		}
		else  {
			ExplosionPhysices = false;
		}
		
		 // Load Weapon From Setting
		if (PlayerPrefs.HasKey("FirstWeapon") == true) {
			SelectedGearF = PlayerPrefs.GetInt("FirstWeapon");
		}
		
		if (PlayerPrefs.HasKey("SecondWeapon") == true) {
			SelectedGearS =PlayerPrefs.GetInt("SecondWeapon");
		}

		// Slot 0 takes the first weapon and slot 1 the second; saved choices replace the inspector
		// values only when their PlayerPrefs keys exist.
		SetUpGear(SelectedGearF,0);
		SetUpGear(SelectedGearS,1);
		
		// spawn not right now
		yield return new WaitForSeconds(0.2f);
		
		// After the 0.2 second wait the starting slot becomes current, so gear must already hold
		// valid objects from SetUpGear.
		CurrentGear = gear[GearStart];
		GearUsing = GearStart;
		ItemUsed = GearStart;
		
		// StartCoroutine runs MobileChangeWeapon up to its first yield at once, so unless a reload
		// makes it wait, ItemUsed has already stepped back one slot (GearStart 0 becomes 1) before
		// the Drawing message below.
		StartCoroutine(MobileChangeWeapon());
		gear[ItemUsed].SendMessage("Drawing");
		// The weapon id is sent to the network again 8.8 seconds later.
		yield return new WaitForSeconds(8.8f);
		NetworkWeaponSycronize();
		
	}

	 public void OnGUI () {
	 	GUIUtility.ScaleAroundPivot(scale,Vector2.zero);
	 	GUI.skin = Skin;
	 	if (DoDraw) GUI.DrawTexture(CrossPos, crossfade);
	 	
	 	Vector3 origin = RayStart.transform.position; 
		RaycastHit hit;
		Vector3 direction = gameObject.transform.TransformDirection(new Vector3(RayAdjust.x, RayAdjust.y , 1));
		// Only objects tagged BotDetected on the masked layers label the crosshair, and the local
		// player's own ID is skipped; RayAdjust tilts the ray, with (0, 0) pointing straight
		// ahead.
		if (Physics.Raycast (origin, direction, out hit, range,RayCastlayerMask.value)) {
			if (hit.transform.tag == "BotDetected") {
				int PlayerIDGet = ((Prefabscript0)hit.transform.GetComponent(typeof(Prefabscript0))).PlayerID;
				if (PlayerIDGet != Server_PosRotMapAnim.MyIDStatic) {
					string PlayerNameGet = ((Server_PosRotMapAnim)NetManager.GetComponent(typeof(Server_PosRotMapAnim))).PlayerName[PlayerIDGet];
					print("XDDDD : "+PlayerNameGet);
					GUI.Label(new Rect (439,370,400, 45), "#"+PlayerNameGet);
				}
			}
		}
	 	
	 	
	 }
	
	public void Update () {
		// Aim and shoot flags are copied only from a non-melee weapon tagged Rifile; otherwise
		// they keep their last values.
		if ( gear[GearUsing] != totalgearID[0] && gear[GearUsing].tag == "Rifile") { //if this is Rifile (not melee)
			IsAiming = ((RifleScript)gear[GearUsing].GetComponent(typeof(RifleScript))).Aim;
			IsShooting = ((RifleScript)gear[GearUsing].GetComponent(typeof(RifleScript))).Shooting;
		}
		
		
		// Switch order: show the new slot, reset and hide the old one, update slot and id, sync,
		// then draw; the reference check ignores the key when that slot is already held.
		if (Input.GetKeyDown("1") && gear[GearUsing]!=gear[0]) {
			gear[0].active = true;
			
			gear[GearUsing].SendMessage("ResetStatus");
			gear[GearUsing].active = false;
			
			GearUsing = 0;
			GearUsingID = gearUsedID[GearUsing];
			
			NetworkWeaponSycronize();
			gear[0].SendMessage("Drawing");
			ItemUsed = 0;
		}
		if (Input.GetKeyDown("2") && gear[GearUsing]!=gear[1]) {
			gear[1].active = true;
			
			gear[GearUsing].SendMessage("ResetStatus");
			gear[GearUsing].active = false;
			
			GearUsing = 1;
			GearUsingID = gearUsedID[GearUsing];
			
			
			NetworkWeaponSycronize();
			gear[1].SendMessage("Drawing");
			ItemUsed = 1;
		}
		// Scrolling down steps back one slot, wrapping 0 to 1; slots named Empty are skipped with
		// a wrap to 4, so that loop needs gear indices up to 4 and at least one slot not named
		// Empty.
		if (Input.GetAxis("Mouse ScrollWheel") <0) {
			ItemUsed--;
			if (ItemUsed <0) ItemUsed = 1;
			while (gear[ItemUsed].name == "Empty") {
				ItemUsed --;
				if (ItemUsed <0) ItemUsed = 4;
			}
			
			gear[ItemUsed].active = true;
			
			gear[GearUsing].SendMessage("ResetStatus");
			gear[GearUsing].active = false;
			
			GearUsing = ItemUsed;
			GearUsingID = gearUsedID[GearUsing];
			
			gear[ItemUsed].SendMessage("Drawing");
			
			NetworkWeaponSycronize();
		
		}
		// Scrolling up mirrors it: 1 wraps to 0, and Empty slots are skipped up to index 4.
		if (Input.GetAxis("Mouse ScrollWheel") > 0) {
				ItemUsed++;
				if (ItemUsed >1) ItemUsed = 0;
				while (gear[ItemUsed].name == "Empty") {
					ItemUsed++;
					 if (ItemUsed >4) ItemUsed = 0;
				}
				
				gear[ItemUsed].active = true;
				
				gear[GearUsing].SendMessage("ResetStatus");
				gear[GearUsing].active = false;
				
				GearUsing = ItemUsed;
				GearUsingID = gearUsedID[GearUsing];
				
				gear[ItemUsed].SendMessage("Drawing");
				NetworkWeaponSycronize();
		}
		if (Input.GetButtonDown("Use")) {
			
			Vector3 origin = RayStart.transform.position; 
			RaycastHit hit;
			Vector3 direction = gameObject.transform.TransformDirection(new Vector3 (0, 0, 1));
			// The Use ray points straight ahead with no layer mask, over the same range as the
			// crosshair ray.
			if (Physics.Raycast (origin, direction, out hit, range)) {
				if (hit.transform.tag == "Gear") {
				
					PointGearID = ((GearID)hit.transform.gameObject.GetComponent(typeof(GearID))).hw;
					
					// Picking up the weapon already held does nothing; otherwise the held one is
					// dropped as its prefab at the player's position and the slot takes the picked
					// catalogue entry.
					if (PointGearID != gearUsedID[GearUsing]) {
						
						gear[GearUsing].active = false;
						
						int Putout = gearUsedID[GearUsing];
						
						Instantiate(totalgearprefab[Putout], transform.position, Quaternion.identity);
						
						gearUsedID[GearUsing] = PointGearID;
						
						gear[GearUsing] = totalgearID[PointGearID];
						// The taken weapon is the one held now, and the others' avatar shows it.
						GearUsingID = PointGearID;
						NetworkWeaponSycronize();
						
						hit.transform.SendMessage("Clear");
						
						gear[GearUsing].active = true;
						
						gear[GearUsing].SendMessage("Drawing");
						
						audio.PlayOneShot(PickUp);
					}
				}
				// Action objects get ReAct whether or not a gear was checked first; a ray that
				// hits nothing plays the Nothing clip.
				if (hit.transform.tag == "Action") hit.transform.gameObject.SendMessage("ReAct");
			}
			else {
				audio.PlayOneShot(Nothing);
			}
		}
		
	}
	
	// Remote
	// Pressed also on standalone.
	public IEnumerator Grenader() {
	
		// After each rate of throw
		if (Time.time <= GrenadeTimer) yield break;
		// Reset Grenade timing
		GrenadeTimer = Time.time + GrenadeCalm;
		
		// throw less gear to run
		GrenadeLauncher.SendMessage("ThrowGrenade");
		// GrenadeTimer allows one throw per GrenadeCalm seconds: a throw at 10.0 s ignores calls
		// until after 10.5 s. The held weapon is hidden for GearGrenadeTime and then drawn again.
		gear[GearUsing].active = false;
		yield return new WaitForSeconds(GearGrenadeTime);
		gear[GearUsing].active = true;
		gear[GearUsing].SendMessage("Drawing");
		
	}
	
	public IEnumerator WeaponActive() {
	
		// Shares GrenadeTimer with Grenader, so a throw by either one blocks the other for
		// GrenadeCalm seconds.
		if (Time.time <= GrenadeTimer) yield break;
		GrenadeTimer = Time.time + GrenadeCalm;
		
		GrenadeLauncher.SendMessage("ThrowGrenade");
		gear[GearUsing].active = false;
		yield return new WaitForSeconds(GearGrenadeTime);
		gear[GearUsing].active = true;
		gear[GearUsing].SendMessage("Drawing");
	
	}
	
	public void Flash() { // for flash networking
		NetManagerScr.NetWorkFlash();
	}
	
	public void LockGun(bool @lock) { // lock gun when grenade or moving, something
		// Locking disables the held weapon's RifleScript component, and unlocking enables it
		// again.
		if (gear[GearUsing] == totalgearID[0]) return; // melee has no RifleScript
		if (@lock == true) {
			((RifleScript)gear[GearUsing].GetComponent(typeof(RifleScript))).enabled = false;
		}
		else {
			((RifleScript)gear[GearUsing].GetComponent(typeof(RifleScript))).enabled = true;
		}
	}
	
	public void NetworkWeaponSycronize() {
		// Sends the catalogue index, not the slot number.
		NetManager.SendMessage("WeaponChange",GearUsingID);
	}
	

	public IEnumerator MobileChangeWeapon () {
		// Changebool blocks overlapping switches until 0.1 seconds after one finishes. While
		// RifleScript.Loading is set and the target slot is 0 or 1, the held weapon is reset and
		// given 0.2 seconds before the switch; otherwise it gets no ResetStatus.
		if (!Changebool) {
			Changebool = true;
			ItemUsed --;
			if (ItemUsed <0) ItemUsed = 1;
			if (RifleScript.Loading == true && ItemUsed < 2) {
				gear[GearUsing].SendMessage("ResetStatus");
				 yield return new WaitForSeconds(0.2f);
			}
			gear[ItemUsed].active = true;
			
			gear[GearUsing].active = false;
			
			GearUsing = ItemUsed;			
			GearUsingID = gearUsedID[GearUsing];
			
			CurrentGear = gear[ItemUsed];
			
			gear[ItemUsed].SendMessage("Drawing");
			NetworkWeaponSycronize();
			yield return new WaitForSeconds(0.1f);
			Changebool = false;
		}
	}
	
	/// <summary>
	/// Yielding this from another coroutine delays that one by WaitTime seconds.
	/// </summary>
	public IEnumerator Wait (float WaitTime) {
		yield return new WaitForSeconds(WaitTime);
	}
			
	public void SetUpGear (int NewGearID,int WhichPos) {
		gearUsedID[WhichPos] =  NewGearID;
		gear[WhichPos] =  totalgearID[NewGearID];
	}
	public IEnumerator ResetGear () {
		// Show gear
		gear[ItemUsed].SendMessage("Drawing");
		
		// fill gun
		for(int i = 0; i < gear.Length; i++) {
			// Refills every non-melee slot with mode 0 before the held weapon is reset and, if it
			// is not melee, has its aim cleared.
			if (gear[i] != totalgearID[0]) ((RifleScript)gear[i].GetComponent(typeof(RifleScript))).RefillBullet(0);
		}
		
		// Wait for broken shotgun
		yield return new WaitForSeconds(0.2f);
		
		// use melees
		gear[GearUsing].SendMessage("ResetStatus");
		if (gear[GearUsing] != totalgearID[0]) ((Aiming_script)gear[GearUsing].GetComponent(typeof(Aiming_script))).aimbool = false;
		
	}
	
	public void FullAllGear (int FillMode) {
		for(int i = 0; i < gear.Length; i++) {
			// FillMode is passed to RefillBullet unchanged.
			if (gear[i] != totalgearID[0]) ((RifleScript)gear[i].GetComponent(typeof(RifleScript))).RefillBullet(FillMode);
		}
		// The reload goes to the network once, after every gun is refilled; melee has none to fill.
		NetManagerScr.SendReload();
	}
	
}
