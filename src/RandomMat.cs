/*
 * Start gives the renderer's material a random texture from LWPTex. The upper bound is exclusive,
 * so every index is valid.
 */
using UnityEngine;

[System.Serializable]
public class RandomMat : MonoBehaviour {
	
	public  Texture[] LWPTex;
	
  public RandomMat () {
  }
	
	public virtual new void Start () {
	
			int randomtex = Random.Range(0, LWPTex.Length);
			renderer.material.SetTexture("_MainTex"  , LWPTex[randomtex]);
	}

	public virtual new void Main () {
	}
}
