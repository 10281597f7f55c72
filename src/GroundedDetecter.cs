using UnityEngine;

/// <summary>
/// Sits at the player's feet. Each frame it looks straight down for ground within GroundDistance
/// and shares the result, and that ground's tag, through its statics.
/// </summary>
[System.Serializable]
public class GroundedDetecter : MonoBehaviour {
	
	public float GroundDistance = 0.2f;
	[System.NonSerialized]
	public static bool Ground;
	[System.NonSerialized]
	public static string GroundMe = "Untagged";
	
	public virtual void Update () {
		RaycastHit hit;
		// The ray starts 0.1 above the feet, so ground that the feet touch is still found.
		if (Physics.Raycast(transform.position + Vector3.up * 0.1f, -Vector3.up, out hit, GroundDistance + 0.1f)) {
			Ground = true;
			GroundMe = hit.collider.tag;
		} else {
			Ground = false;
		}
	}
	
	public virtual void Main () {
	}
}
