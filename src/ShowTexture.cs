/*
 * Draws textureToShow stretched over the whole screen on every GUI pass while show is true.
 */
using UnityEngine;

[System.Serializable]
public class ShowTexture : MonoBehaviour {

	public bool show;

	public Texture2D textureToShow;

	// Use this for initialization
	public virtual void Start (){
		show = true;
	}


	public virtual void OnGUI (){
		if(show)
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), textureToShow);
	}


	public virtual void Main (){
		
	}

}
