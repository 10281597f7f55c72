/*
 * Holds an int field and destroys its own GameObject when Clear is called.
 */
using UnityEngine;

[System.Serializable]
public class GearID : MonoBehaviour {
	
	public int hw;
	public GearID () {
    
	}

	public virtual new void Start () {
	
	}
	public virtual new void Clear () {
	Destroy(gameObject);
	}
	
	public virtual new void Main () {
	}
}
