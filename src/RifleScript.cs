/*
 * Handles a hitscan rifle or shotgun: reading input, firing raycast bullets with spread, reloading
 * from a reserve, and drawing ammo counts. Update polls desktop or mobile input once GearReady is
 * true, then starts the fires or Reload coroutines. fires calls firebullet, which spends a round,
 * casts a ray, pushes rigidbodies, sends "Damages" and spawns networked particles by surface tag.
 * The static Loading flag is shared by every instance and gates firing and reloading. Drawing or
 * geaready must run before input is accepted, and geaready also records the unaimed accuracy that
 * Aiming restores.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RifleScript : MonoBehaviour {
	public bool ShotGun;
	public int TotalAmmo = 200;
	public int fullAmmo = 200;
	public int AmmoLeft = 200;
	public float fireRate = 2;
	public float range = 100;
	public float accuracy = 0.1f;
	public float AimAcc;
	public float accuracyOrin;
	public float gunforce = 600;
	public float ReloadTime = 3;
	/// <summary>
	/// Earliest Time.time at which fires may shoot again; fireRate is the cooldown in seconds that
	/// is added to it.
	/// </summary>
	public float FireRateC;
	public bool Aim;
	static public bool Loading;
	public LayerMask layerMask;
	public int GunDamage = 20;
	public GameObject ShellLaundher;
	public ShellLauncher ShellLaundherScr;
	public int FireSound;
	public AudioClip MagEmpty;
	public AudioClip ReloadSound;
	public GameObject GunFlash;
	public GameObject Anim;
	public float FireAnimSpeed = 1;
	public float DrawAnimSpeed = 1;
	public float ReLoadAnimSpeed = 1;
	public GameObject RayStart;
	public float[] RatDirAd;
	public float GearsReadytime = 3;
	public bool GearReady;
	public float AimAdjustx;
	public float AimAdjusty;
	static public Transform ObjectShootingAt ;
	public bool Shooting;
	public GameObject MoveControler;
	public GameObject GearsManagers;
	public GearsManager  GearsManagersScr;
	public int NetWorkID;
	public bool Online;
	public GameObject CameraRoot;
	public GameObject AudioManager;
	public SoundSource SoundSourceScript;
	public GameObject ParNet;
	/// <summary>
	/// Pre-rolled spread offsets from -0.01 to 0.01, filled in Start; firebullet reads indexes
	/// DirectionID and DirectionID+1, so it needs at least 27 entries, the size Main allocates.
	/// </summary>
	public float[] RandomFloatPrefab;
	public int DirectionID;
	float EmptySoundControl;
	


	public Texture HitCross;
	public bool  Draw ;
	public float DrawTime = 0.2f;
	public float CrossSize = 20;
	public GUISkin WeaponSkin;
	public string WeaponName;
	/// <summary>
	/// Reference resolution for OnGUI's fixed Rect coordinates; for example, a 2048x1536 screen
	/// gives scale (2,2).
	/// </summary>
	float baseW = 1024;
	float baseH = 768;
	Vector2 scale;
	public int MaxAmmo = 600;

	public virtual void  Start (){
        scale.x = Screen.width / baseW;
        scale.y = Screen.height / baseH;
	CameraRoot = GameObject.FindGameObjectWithTag ("MainCameraRoot");
		
		Anim.animation["Fire"].speed = FireAnimSpeed;
		SoundSourceScript = (SoundSource)AudioManager.GetComponent(typeof(SoundSource));
		ShellLaundherScr = (ShellLauncher)ShellLaundher.GetComponent(typeof(ShellLauncher));
		GearsManagersScr = (GearsManager )GearsManagers.GetComponent(typeof(GearsManager ));
		if(Network.isClient || Network.isServer){
		Online = true;
		}
		else{
			Online = false;
		}

		for(int n  = 0 ; n < RandomFloatPrefab.Length; n++){
		RandomFloatPrefab[n] = Random.Range(-0.01f,0.01f);
		}
		Loading = false ;
		

	}
	

	/// <summary>
	/// //////Updater
	/// </summary>
	public virtual void  Update (){
		Debug.DrawRay(RayStart.transform.position, gameObject.transform.TransformDirection(new Vector3(AimAdjustx, AimAdjusty, 1)) * 300, Color.green);
				// All input is ignored until Drawing or geaready sets GearReady after
				// GearsReadytime.
				if(GearReady == true){
		
		if(MobileInput.IsUsingMobileInput == false){
		//attack           
			if(Input.GetButton("Fire1") && Loading == false){
				if( AmmoLeft > 0){
					// This is started on every frame the button is held; the FireRateC check
					// inside fires makes the extra starts exit without shooting.
					StartCoroutine(fires());	
					Shooting = true;
				}else{
					// An empty magazine with the trigger held starts a reload automatically.
					if(Loading == false){
						StartCoroutine(Reload());
					}
				}
			}else{
				Shooting = false;
			}
			////Reloading
			if(Input.GetButtonDown("Reload") && Loading == false && Aim == false){
				StartCoroutine(Reload());
			}
		}else if(MobileInput.IsFire == true && Loading == false){
			if( AmmoLeft > 0){
				StartCoroutine(fires());
				Shooting = true;
			}else{
					StartCoroutine(Reload());
				
			}
		}else Shooting = false;
		
		}
	}
	public virtual void  MobileReload (){
		if(Loading == false && Aim == false){
			StartCoroutine(Reload());
		}

	}

	/// <summary>
	/// / attack with one single bullet
	/// </summary>
	/// <returns>
	/// The fires.
	/// </returns>
	public virtual IEnumerator fires (){
	if(Time.time > FireRateC){
		// This is set before the 0.03s wait, so coroutines started on the next frames fail the
		// check; with fireRate 2, a shot at t=10 blocks until t=12.
		FireRateC = Time.time + fireRate;
	yield return new WaitForSeconds(0.03f);
			if(!ShotGun){
				firebullet();
				if(GearsManager.UseRealPhysic == true){
					StartCoroutine(ShellLaundherScr.Launchashell());
								}
		}else{
				// Five pellets each take one round from AmmoLeft, which is why OnGUI divides the
				// shotgun's counts by 5.
				for(int i =0 ; i < 5 ; i++){
					firebullet();
				}
			}
		

		GunFlash.SendMessage("Flash",SendMessageOptions.DontRequireReceiver);
		GearsManagersScr.Flash ();
	//play the gun fire sound
		StartCoroutine(SoundSourceScript.PlaySound(FireSound));
		Anim.animation.Play("Fire");
		CameraRoot.animation.Play("FireRecoilOnCamera");
		Anim.animation.Rewind("Fire");
	}
	}


	public virtual void  Aiming ( bool AimOrNot  ){
		if(true == AimOrNot){
			accuracy = AimAcc;
			Aim = true;
		}else{
			accuracy = accuracyOrin; 
			Aim = false;
		}
	}
	/// <summary>
	/// ///REloading
	/// </summary>
	/// <returns>
	/// The reload.
	/// </returns>
	public virtual IEnumerator Reload (){

		// Nothing happens when the magazine is already full or the reserve is empty.
		if (AmmoLeft < fullAmmo && TotalAmmo > 0) {
			// Loading is static, so every RifleScript shares it and it blocks firing and reloading
			// on all of them until the reload finishes.
			Loading = true;
			if (gameObject.GetComponent<Aiming_script>().Sniper && gameObject.GetComponent<Aiming_script>().aimbool) {
				gameObject.GetComponent<Aiming_script>().ChangeLayers (false);

			}


			yield return  new WaitForSeconds (0.5F);
			audio.PlayOneShot (ReloadSound);
			Anim.animation ["Reload"].speed = ReLoadAnimSpeed;
			Anim.animation.Play ("Reload");

		
			yield return new WaitForSeconds (ReloadTime);
			// Only the missing rounds move from the reserve: with fullAmmo 200 and AmmoLeft 150, a
			// reserve of 30 gives 180/0, while a reserve of 200 gives 200/150.
			if (TotalAmmo <= fullAmmo - AmmoLeft) {			
				AmmoLeft += TotalAmmo;
				TotalAmmo = 0;
			}else {
				TotalAmmo -= (fullAmmo - AmmoLeft);
				AmmoLeft = fullAmmo;
			}
			Anim.animation ["Fire"].speed = FireAnimSpeed;

			if (gameObject.GetComponent<Aiming_script>().Sniper && gameObject.GetComponent<Aiming_script>().aimbool) {

				gameObject.GetComponent<Aiming_script>().ChangeLayers (true);
			}

			Loading = false;
		}

	}



	/// <summary>
	/// // Attack method
	/// </summary>
	public virtual void firebullet (){		
	
		// The round is spent before the ray is cast, so a miss still uses ammo.
		AmmoLeft -= 1;
		RaycastHit hit; //What our gun hit

		// The spread is a random offset scaled by accuracy and added to the aim adjustment; for
		// example, accuracy 0.1 shrinks the ±0.01 offsets to ±0.001.
		Vector3 dir =  gameObject.transform.TransformDirection(new Vector3(AimAdjustx + (RandomFloatPrefab[DirectionID]*accuracy)  ,AimAdjusty + ( RandomFloatPrefab[DirectionID + 1] * accuracy) ,1 ));
		DirectionID++;
		// This keeps DirectionID between 0 and 25, so DirectionID+1 stays at most 26.
		if(DirectionID > 25){
		DirectionID = 0;
		}
		//Now shoot our ray!
		if (Physics.Raycast(RayStart.transform.position, dir , out hit, range, layerMask.value)) { 
			
		// Orients the spawned particle effect along the hit surface normal.
		Quaternion surface= Quaternion.FromToRotation(Vector3.up, hit.normal);
			if(hit.rigidbody){
				hit.rigidbody.AddForceAtPosition(gunforce * dir,hit.point);////----==== the gun will apply force to physic object when shot. Using the real physic!
				ObjectShootingAt =hit.transform;
			}else
			{
				ObjectShootingAt = null;
			}
			/////Enemy
			if(hit.transform.tag =="Enemy" || hit.transform.tag == "ZombieEnemy" ){
				hit.collider.SendMessageUpwards("Damages", GunDamage);
				
				if(Online == true){
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,6);
				}
				
			}
			if(hit.transform.tag =="Untagged" && Online == true){
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,0);
			}
			if(hit.transform.tag =="Concrete" && Online == true){
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,1);
			}
			if(hit.transform.tag =="Wood" && Online == true){
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,2);
			}
			if(hit.transform.tag =="Metal" && Online == true){
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,3);
			}			
			// Active objects take damage like enemies and reuse the Metal effect index 3.
			if(hit.transform.tag =="Active"){
				hit.collider.SendMessageUpwards("Damages", GunDamage);
				if(Online == true){
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,3);
				}
			}
			if(hit.transform.tag =="Dirt" && Online == true){
				//make dirt particle
				ParNet.GetComponent<ParticleNet>().InstatiatePar(hit.point , surface,4);
			}
		}
	}

	

	public virtual IEnumerator Empty (){
	// The dry-fire animation plays at double the normal fire speed on every call, even when the
	// sound is throttled.
	Anim.animation ["Fire"].speed = FireAnimSpeed *2;
		Anim.animation.Play ("Fire");
		if(Time.time > EmptySoundControl){
			// The empty sound plays at most once per fireRate.
			EmptySoundControl = Time.time + fireRate;
			yield return new WaitForSeconds(0.1f);
			audio.PlayOneShot(MagEmpty);
		}
	}

	public virtual IEnumerator Drawing (){
		GearReady = false;
		GunFlash.SendMessage("Reset",SendMessageOptions.DontRequireReceiver);	//reset the gun flash effect time

			Anim.animation ["DrawRifile"].speed = DrawAnimSpeed;
			Anim.animation.Play("DrawRifile");
			yield return new WaitForSeconds (GearsReadytime);
			// Clears the shared Loading flag once drawn, so firing and reloading are allowed
			// again.
			if(Loading == true){
				Loading = false;
			}
			GearReady = true;
			
	
	}

	public virtual IEnumerator ResetStatus (){
	yield return new WaitForSeconds(0.1f);
		ResetAnim ("Reload");

	}
	public virtual void  ResetAnim ( string AnimName  ){
	print ("AnimReseted");
	Anim.animation.Play (AnimName);
	// A speed of -1 from time 0 makes the reload animation play in reverse.
	Anim.animation [AnimName].speed = -1;
	Anim.animation [AnimName].time = 0;
	
	}

	public virtual void  Switch (){

		GearReady = false;
	}

	/// <summary>
	/// Unlike Drawing, this also refills the magazine and records the current accuracy as the
	/// unaimed value.
	/// </summary>
	public virtual IEnumerator geaready (){

		GearReady = false;

		Anim.animation ["DrawRifile"].speed = DrawAnimSpeed;
		Anim.animation.Play("DrawRifile");
		yield return new WaitForSeconds (GearsReadytime);
		accuracyOrin = accuracy;
		GearReady = true;
		AmmoLeft = fullAmmo;
	}
	
	public virtual void deselected ()
	{
	
	GearReady = false;
	}




	/// <summary>
	/// ////the GUI
	/// </summary>
	public virtual void OnGUI ()
	{
		// Scales the 1024x768 layout below to the real screen using the scale from Start.
		GUIUtility.ScaleAroundPivot (scale, Vector2.zero);	//	make sure the GUI is the same for all resolution
		GUI.skin = WeaponSkin;	//change the GUI style
		GUI.Label(new Rect(950,690,100,40), WeaponName);	//THE Weapon NAME
			if(ShotGun  == false){
			GUI.Label(new Rect(870, 690, 100, 40), ""+AmmoLeft);	//WEAPON status ( AmmoLeft,fullAmmo,TotalAmmo  )
			GUI.Label(new Rect(900, 690, 100, 40), "/");
			GUI.Label(new Rect(910, 690, 100, 40), ""+fullAmmo);
			GUI.Label(new Rect(870, 730, 200, 40), "ammo: "+TotalAmmo);
				}else{
				
				GUI.Label(new Rect(870, 690, 100, 40), ""+AmmoLeft/5);
				GUI.Label(new Rect(900, 690, 100, 40), "/");
				GUI.Label(new Rect(910, 690, 100, 40), ""+fullAmmo/5);
				GUI.Label(new Rect(870, 730, 200, 40), "ammo: "+TotalAmmo/5);
				
				}
	}


	/// <summary>
	/// ///refill bullet for this weapon
	/// </summary>
	/// <param name="How">
	/// A <see cref="System.Int32"/>
	/// How ==0 just refill magazine
	/// How==1 refill magazine and ammo


	/// </param>
	public virtual void RefillBullet (int How ){
		if(How == 0){
			AmmoLeft = fullAmmo;
		}
		if(How == 1){
			AmmoLeft = fullAmmo;
			TotalAmmo = MaxAmmo;
		}
		// How 2 refills only the reserve and leaves the magazine unchanged.
		if(How == 2){
			TotalAmmo = MaxAmmo;
		}
	}

	public virtual void Main (){
		// Sets the 27-entry size that firebullet's indexing needs.
		RandomFloatPrefab = new float[27];
	}
	
}
