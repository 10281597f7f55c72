using UnityEngine;

/// <summary>
/// Takes the special weapon button's SpecialGO and runs the special gear chosen on the Equipment
/// screen, which Equip saves as "SpecialGear".
/// </summary>
[System.Serializable]
public class SpecialWeaponManage : MonoBehaviour {
	
	// In the Equipment screen's order: 0 the grenade (GearsManager), 1 the air strike (SkyeyeControl).
	public GameObject[] SpecialGear;
	
	public virtual void SpecialGO () {
		SpecialGear[PlayerPrefs.GetInt("SpecialGear")].SendMessage("WeaponActive");
	}
	
	public virtual void Main () {
	}
}
