/*
 * Switches between the player and a sky-eye object behind a full-screen fade. WeaponActive checks
 * the cooldown, grounding and whether the player is alive, then starts SwitchOnOff. That coroutine
 * blocks re-entry through PressAble, fades out and swaps which of the player, touch screen and
 * buttons are active. It then calls SkyEyeSwitch, flips SkyEyeObj and fades back in. OnGUI steps
 * alpha each frame in the direction set by fadeIn or fadeOut.
 */
using UnityEngine;
using System.Collections;

public class SkyeyeControl : MonoBehaviour {
	
	public GameObject SkyEyeObj;
	
	public float FadeTime = 1;
	public bool PressAble = true;
	
	public GameObject Player;
	public GameObject TouchScreen;
	
	public GameObject SkyEyeButtomFire;
	public GameObject ExitButtom;
	
	public Texture2D fadeOutTexture;
	public float fadeSpeed = 0.3f;
	public int drawDepth = -1000;
	
	private float alpha=1.0f;
	private int fadeDir= -1;
	
	public float CoolTime;
	public float LastCallTime;
	
	// Use this for initialization
	public void Start () {
		alpha = 0;
    	// A start time far in the past lets the first call pass the cooldown, e.g. 0 > -100+5.
    	LastCallTime = -100;
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
	
	public void  OnGUI (){
		
		// At fadeSpeed 0.3 a full fade takes about 3.3 seconds.
		alpha += fadeDir * fadeSpeed * Time.deltaTime;	
		
		alpha = Mathf.Clamp01(alpha);	
			
		Color color = GUI.color;
		color.a = alpha;
		GUI.color = color;
			
		GUI.depth = drawDepth;
		
		if(PressAble==false) GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture); 
	}
	
	
	public void  WeaponActive (){
		
		if (Time.time > LastCallTime+CoolTime && GroundedDetecter.Ground)
		if(((CurrectPlayerDie)GetComponent( typeof(CurrectPlayerDie))).IsPLayerLive==true){
			
			LastCallTime = Time.time;
			StartCoroutine( this.SwitchOnOff());
		}
	}
	
	public IEnumerator  SwitchOnOff (){
		
		if(PressAble){
			
			PressAble = false;
			
			fadeOut();
			
				// Movement is locked when entering the sky eye and unlocked when leaving it.
				CharactorControlerNew.PlayerMovementLocked 	= !SkyEyeObj.active;
			
			yield return new WaitForSeconds(1);
		
			Player.active	= SkyEyeObj.active;
			
			if(MobileInput.IsUsingMobileInput)
				TouchScreen.active	= SkyEyeObj.active;
			
			
			SkyEyeButtomFire.active = !SkyEyeObj.active;
			ExitButtom.active 		= !SkyEyeObj.active;
				
			
			
			
			yield return new WaitForSeconds(FadeTime);
			
			SkyEye SkyEyeScript	= (SkyEye)SkyEyeObj.GetComponent( typeof(SkyEye)) ;
			SkyEyeScript.SkyEyeSwitch(!SkyEyeObj.active);
			
			SkyEyeButtomFire.active = !SkyEyeObj.active;
			ExitButtom.active 		= !SkyEyeObj.active;
			
			// This flips last, so every earlier line reads the state from before the switch.
			SkyEyeObj.active = !SkyEyeObj.active;
			
			fadeIn();
			
			PressAble = true;
			
		}
	}
	
	public void  fadeIn (){
		fadeDir = -1;
		
	}
	
	public void  fadeOut (){
		fadeDir = 1;	
	}
}
