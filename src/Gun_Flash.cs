/*
 * Shows a muzzle flash for 0.05 seconds with a random Flasher texture and a random roll; Flash
 * must run as a coroutine, and Reset hides it.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class Gun_Flash : MonoBehaviour {

	// Private stuff
	private int FlareRotate;
	private int FlareIndex;
	
	// Public stuff
	public Texture[] Flasher;
	
	public IEnumerator Flash(){

		// Rotate the flare 
		FlareRotate = Random.Range(1,360);
		// Integer Range excludes its maximum, so this picks any valid index, while an empty
		// Flasher throws.
		FlareIndex = Random.Range(0,Flasher.Length);
		renderer.material.mainTexture = Flasher[FlareIndex];
		Quaternion rotation = transform.rotation;
		Vector3 angles = rotation.eulerAngles;
		// Only the z roll changes, to between 1 and 359 degrees, and x and y are kept.
		angles.z = FlareRotate;
		rotation.eulerAngles = angles;
		transform.rotation = rotation;
		
		// Show the flare
		this.renderer.enabled = true;
		if (dn.GraphicsLevel>0) light.enabled = true;
		
		// Wait briefly
		yield return new WaitForSeconds(0.05f);
		
		// Hide the flare
		this.renderer.enabled = false;
		if (dn.GraphicsLevel>0) light.enabled = false;
	}
	
	public void Reset(){
		this.light.enabled = false;
		this.renderer.enabled = false;	
	}
	
	public void Main(){}

}
