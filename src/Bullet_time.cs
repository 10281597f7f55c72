/*
 * Pressing B toggles Time.timeScale between 1 and SlowScale, playing bulletsound on entering slow
 * motion and bulletsounds on leaving, then scales fixedDeltaTime by the new time scale.
 */
using UnityEngine;

[System.Serializable]
public class Bullet_time : MonoBehaviour {

	public AudioClip bulletsound;
	public AudioClip bulletsounds;
	public float SlowScale = 0.2f;

	public void Update () {
		if(Input.GetKeyDown(KeyCode.B)) {
			if(Time.timeScale == 1.0f)
       			bullettime();
   			else if (Time.timeScale == SlowScale) {
   			Time.timeScale = 1.0f;
   			audio.PlayOneShot(bulletsounds);
   			}
   			Time.fixedDeltaTime = 0.02F * Time.timeScale;
		}
	}
	
	public void bullettime() {
		 Time.timeScale = SlowScale;
		 audio.PlayOneShot(bulletsound);
	}	
	
}
