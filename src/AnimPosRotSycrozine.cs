using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class AnimPosRotSycrozine : MonoBehaviour {
	

	/// <summary>
	/// Plain data holder: the SetAnimID2 and GetID messages set its two fields.
	/// </summary>
	public int AnimID;
	public int MyID;
	
	public virtual void SetAnimID2 (int ID) {
		AnimID=ID;
	}
	
	public virtual void GetID (int ID) {
		MyID=ID;
	}
	
	public virtual new void Main () {
	}
}
