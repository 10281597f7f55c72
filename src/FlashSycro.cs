/*
 * Shows a short muzzle flare for the current weapon and switches which weapon object is active.
 * FlashOne gives the current muzzle a random roll about z, shows it with a shot sound for 0.05
 * seconds, then hides it. ChangeW changes CurrentWeaponID, which FlashOne uses to index both
 * arrays and the sound list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlashSycro : MonoBehaviour {
	
	private float FlareRotate;
	public int CurrentWeaponID;
	public GameObject[] Weapon;
	public GameObject[] WeaponMuzzle;
	
	
	public virtual new void Start () {
	
	}
	
	public virtual new IEnumerator FlashOne () {

		FlareRotate = Random.Range(1, 360);	
		Quaternion flareRotation = WeaponMuzzle[CurrentWeaponID].transform.rotation;
		Vector3 flareAngles = flareRotation.eulerAngles;
		flareAngles.z = FlareRotate;
		flareRotation.eulerAngles = flareAngles;
		WeaponMuzzle[CurrentWeaponID].transform.rotation = flareRotation;
		WeaponMuzzle[CurrentWeaponID].renderer.enabled=true;
		if(dn.GraphicsLevel>1) WeaponMuzzle[CurrentWeaponID].light.enabled=true;

		audio.PlayOneShot(SoundEffectRemote.PublicSoundEffect[CurrentWeaponID]);
		
		// The flare lit is the one put out, even if the weapon changes during the wait.
		int FlashID = CurrentWeaponID;
		yield return new WaitForSeconds(0.05f);
		WeaponMuzzle[FlashID].renderer.enabled=false;
		print("DADA");
		if(dn.GraphicsLevel>1)WeaponMuzzle[FlashID].light.enabled=false;
	}
	
	
	public virtual new void ChangeW (int WID) {
		

		// An ID of 0 is ignored, so the current weapon stays active. Any other ID deactivates the
		// old weapon before activating the new one.
		if(WID!=0)
		{
			Weapon[CurrentWeaponID].active=false;
			CurrentWeaponID=WID;
			Weapon[CurrentWeaponID].active=true;
		}
	}
	
	
	
	public virtual new void Main () {
	}
}
