using UnityEngine;

[System.Serializable]
public class Damage : MonoBehaviour {
	
	public int PlayerID2;
	
	/// <summary>
	/// A shot on one of this avatar's "Enemy" hit boxes comes up here; the health itself is kept by
	/// Server_PosRotMapAnim.
	/// </summary>
	public virtual void Damages (int DamageGet) {
		(GameObject.FindWithTag("NetWorkManager").GetComponent(typeof(Server_PosRotMapAnim)) as Server_PosRotMapAnim).RefreshBlood(DamageGet, PlayerID2);
	}
	
	public virtual void Main () {
	}
}
