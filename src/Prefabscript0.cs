/*
 * Forwards player events to child objects by message. Flash, ChangeWeapon and AnimSycronize pass
 * their calls to the muzzle and anim objects, and KillMySelf destroys the object after one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Prefabscript0 : MonoBehaviour {
	
	public int PlayerID;
	public GameObject HiddenMesh;
	public GameObject Gun;
	public int AnimID;
	public int AnimLast = -100;
	public GameObject AnimObject;
	public GameObject muzzle;
	public GameObject LayerWantChange;
	
	public virtual new void Start () {
	
		// Reads the flag once, at Start, from the object tagged NetWorkManager. That object must
		// exist with a Server_PosRotMapAnim, or this line throws.
		if((GameObject.FindWithTag("NetWorkManager").GetComponent(typeof( Server_PosRotMapAnim)) as Server_PosRotMapAnim).FriendlyFireOff) FriendlyFireOff();
	}
	


	public virtual new void Flash () {
		muzzle.SendMessage("FlashOne");
	}

	public virtual new void AnimSycronize (int AnimID) {

		AnimObject.SendMessage("SetAnimID2",AnimID);
	}
	
	public virtual new IEnumerator KillMySelf () {
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
	}


	public virtual new void ChangeWeapon (int WID) {
		muzzle.SendMessage("ChangeW",WID);
	}
	
	
	/// <summary>
	/// Passes LayerWantChange and layer 2 to its ChangeChildrenLayer component.
	/// </summary>
	public virtual new void FriendlyFireOff () {
	
		(LayerWantChange.GetComponent(typeof( ChangeChildrenLayer)) as  ChangeChildrenLayer ).SetLayerRecursively(LayerWantChange,2);
	}
	
	public virtual new void Main () {
	}
}
