using UnityEngine;

[System.Serializable]
public class ChangeChildrenLayer : MonoBehaviour {
	
	/// <summary>
	/// Puts obj and every object below it on NewLayer.
	/// </summary>
	public virtual void SetLayerRecursively (GameObject obj, int NewLayer) {
		obj.layer = NewLayer;
		foreach (Transform child in obj.transform) {
			SetLayerRecursively(child.gameObject, NewLayer);
		}
	}
	
	public virtual void Main () {
	}
}
