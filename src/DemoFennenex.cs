using UnityEngine;

[System.Serializable]
public class DemoFennenex : MonoBehaviour {
	
	/// <summary>
	/// While set, the multiplayer lobby draws nothing.
	/// </summary>
	[System.NonSerialized]
	public static bool HideGUI;
}
