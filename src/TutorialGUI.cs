/*
 * Draws a semi-transparent tutorial overlay laid out at a 1280x720 reference size and scaled to
 * the screen. A mouse press hides it, and a button shows it again.
 */
using UnityEngine;

[System.Serializable]
public class TutorialGUI : MonoBehaviour {
	
	private float baseW;
	private float baseH;
	private Vector3 scale;
	
	public Texture TutorialTexture;
	public GUISkin Skin;
	
	public bool DisplayBool=true;
	public float Alpha = 0.7f;
	
	public Rect HideTextRect = new Rect(360,600,1000,72);
	
  public TutorialGUI () {
    
    baseW  = 1280.0F;
    
    baseH  = 720.0F;
  }
	
	public virtual new void Start () {
		// The scale is fixed at Start, so a later resolution change keeps the old ratio. For
		// example, at 1920x1080 both factors are 1.5.
		scale = new Vector3(Screen.width / baseW, (Screen.height) / baseH, 1.0F);
	}
	
	public virtual new void OnGUI () {
		GUI.matrix = Matrix4x4.Scale(scale);
		GUI.skin = Skin;
	
		if(DisplayBool==true)
		{
		Color color =GUI.color;

		GUI.color = new Color(color.r, color.g,color.b,Alpha);
		GUI.DrawTexture(new Rect(0,0,baseW,baseH),TutorialTexture);
		GUI.color = color;
		GUI.Label(HideTextRect,"(Tap To Hide The Instruction)");
		
			if(Input.GetMouseButtonDown(0))
			{
				DisplayBool=false;
			}	
		}
		
		// This is checked after the hide branch, so the button appears in the same OnGUI pass as
		// the click.
		if (DisplayBool==false) if (GUI.Button(new Rect(370,600,450,125), "Show Tutorial")) DisplayBool=!DisplayBool;
		
		
	}
	
	public virtual new void Main () {
	}
}
