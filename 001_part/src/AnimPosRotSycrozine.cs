using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class AnimPosRotSycrozine : MonoBehaviour {
	

	/// <summary>
	/// Plain data holder; carries no logic of its own.
	/// </summary>
	public int AnimID;
	public int MyID;
	
	public virtual new void Main () {
	}
}
