using UnityEngine;

[System.Serializable]
public class GrenadeLauncher : MonoBehaviour {
	
	public float Power = 15;
	
	/// <summary>
	/// Throws from this object's position along its forward at Power; the grenade is made on
	/// every peer by Server_PosRotMapAnim.
	/// </summary>
	public virtual void ThrowGrenade () {
		(GameObject.FindWithTag("NetWorkManager").GetComponent(typeof(Server_PosRotMapAnim)) as Server_PosRotMapAnim).GrenateLaunch(Power, transform.position, transform.forward);
	}
	
	public virtual void Main () {
	}
}
