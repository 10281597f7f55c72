using UnityEngine;

/// <summary>
/// On the local PlayerRoot: whether the player is alive, set by the IDead and Restore messages.
/// </summary>
[System.Serializable]
public class CurrectPlayerDie : MonoBehaviour {
	
	public bool IsPLayerLive = true;
	
	public virtual void IDead () {
		IsPLayerLive = false;
	}
	
	// Back to life at a reborn point.
	public virtual void Restore () {
		IsPLayerLive = true;
		(GameObject.FindWithTag("NetWorkManager").GetComponent(typeof(Server_PosRotMapAnim)) as Server_PosRotMapAnim).Reborn();
	}
	
	public virtual void Main () {
	}
}
