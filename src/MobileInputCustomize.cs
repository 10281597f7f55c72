/*
 * Lets the player rearrange and resize the on-screen buttons by touch. One finger, after all
 * fingers have been lifted, drags the first button it lands on by shifting its pixelInset. Two
 * fingers measure a pinch: ZoomValue is published statically. PublicZoom is false when the pinch
 * midpoint was over a button, whose ButtomsSetup is then marked Pointed, and true otherwise. Save
 * & Quit sends SaveValua to every button before switching back to the menu, Reset sends Reset, and
 * Escape returns to the menu without saving.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class MobileInputCustomize : MonoBehaviour {
	
	private float baseW = 1280;
	private float baseH = 800;
	 // For width and height scaling
	private Vector2 scale;	
	
	public GUITexture[] Buttoms;
	
	public GUITexture MovingButtom;
	public GUITexture ScalingButtom;
	public Vector3 SavedScale;

	public Touch[] TouchPos;
	public float ZoomMax;
	[System.NonSerialized]
	public static float ZoomValue;
	[System.NonSerialized]
	public static bool PublicZoom;
	public float ZoomValueDebug;
	public float ScaleRate=0.01f;
	public float StartDistance;
	private bool MoveButtomBool;
	public float MoveSpeed;
	private bool ScaledButomBool;
	
	public GUISkin CustomGUISkin;
	
	public GameObject MenuObj;

	private Vector2 ButtomOrinPos;
	private Vector2 TouchOrinPos;

	/// <summary>
	/// Set when no finger is down and cleared by a pinch, so a finger left over from a pinch cannot
	/// start a drag.
	/// </summary>
	public bool Reseted;
	public GameObject ThreeDBackGround;
	
	public virtual void  Start ()
	{
		scale.x = Screen.width/baseW;
		scale.y = Screen.height/baseH;
	}
	
	public virtual void OnGUI()
	{
		GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
		GUI.skin = CustomGUISkin;
		if(GUI.Button (new Rect(60,30,300,100),"Save && Quit"))
		{
			for(int loop=0;loop<Buttoms.Length;loop++)
			{
				Buttoms[loop].SendMessage("SaveValua");
			}
			StartCoroutine(QuitSetting(0.5f));
		}
		
		if(GUI.Button (new Rect(380,30,300,100),"Reset"))
		{
			for(int loop=0;loop<Buttoms.Length;loop++)
			{
				Buttoms[loop].SendMessage("Reset");
			}
		}
	}

	public virtual IEnumerator QuitSetting (float WaitTime){
		// WaitForSeconds runs on scaled time, so the wait is skipped while the game is paused.
		if(Time.timeScale!=0)
			yield return new WaitForSeconds(WaitTime);
		MenuObj.active = true;
		this.gameObject.active = false;
		ThreeDBackGround.active = true;
	}
	public virtual void  Update (){
		if(Input.GetKeyUp("escape"))
		{
			StartCoroutine(QuitSetting(0));
		}
		
		ZoomValueDebug=ZoomValue;
		if(Input.touchCount==0)
		{
			Reseted=true;
		}
		//If single touch
		if(Input.touchCount==1 && Reseted==true)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase==TouchPhase.Began)
			{		
				
				// Buttons are checked in array order and the first hit is taken; each miss before
				// it clears the selection.
				for(int i=0;i<Buttoms.Length;i++)
				{
					if(Buttoms[i].HitTest(touch.position))
					{
						MovingButtom = Buttoms[i];
						MoveButtomBool=true;
						TouchOrinPos=touch.position;
						ButtomOrinPos.x=MovingButtom.pixelInset.x;
						ButtomOrinPos.y=MovingButtom.pixelInset.y;
						break;
					}
					else
					{
						MoveButtomBool=false;
						MovingButtom=null;
					}
				}
			}
			if(MoveButtomBool==true)
			{
				// New inset is the original plus the finger's displacement: a button at x 100
				// touched at 400 and moved to 450 ends at 150, with its size kept.
				MovingButtom.pixelInset=new Rect(ButtomOrinPos.x+(touch.position.x-TouchOrinPos.x),ButtomOrinPos.y+(touch.position.y-TouchOrinPos.y),MovingButtom.pixelInset.width,MovingButtom.pixelInset.height);
			}
		}
		
		
		
		//For double touch
		if(Input.touchCount>=2)
		{	
			Reseted=false;
			Vector2 firstTouch = new Vector2();
			Vector2 secondTouch = new Vector2();
			
			firstTouch=Input.GetTouch(0).position;
			secondTouch=Input.GetTouch(1).position;
			if(Input.GetTouch(1).phase == TouchPhase.Began)
			{
				// The finger distance when the second finger lands is the pinch baseline.
				StartDistance=Vector2.Distance(Input.GetTouch(1).position, Input.GetTouch(0).position);
				for(int i=0;i< Buttoms.Length;i++)
				{
					Vector2 midpoint;				
					midpoint=(firstTouch+secondTouch)/2;

					// The midpoint of the two fingers picks the button to scale.
					if(Buttoms[i].HitTest(midpoint))
					{
						ScalingButtom = Buttoms[i];
						((ButtomsSetup)ScalingButtom.GetComponent(typeof(ButtomsSetup))).Pointed=true;
						ScaledButomBool=true;
						break;
					}
					else
					{
						((ButtomsSetup)Buttoms[i].GetComponent(typeof(ButtomsSetup))).Pointed=false;
						ScaledButomBool=false;
					}
				}
			}
			if(ScaledButomBool==true)
			{
				PublicZoom=false;
				((ButtomsSetup)ScalingButtom.GetComponent(typeof(ButtomsSetup))).Pointed=true;
			}
			else
			{	
				PublicZoom=true;
			}
			// A baseline of 200, a current distance of 300 and ScaleRate 0.01 give 1.0; pinching
			// inward gives a negative value.
			ZoomValue=(Vector2.Distance(firstTouch, secondTouch)-StartDistance)*ScaleRate;
		}
		else
		{
			// Fewer than two fingers means no zoom.
			ZoomValue=0;
			
		}
		
	}
	
	public virtual void  Main (){
		TouchPos = new Touch[2];
	}
}
