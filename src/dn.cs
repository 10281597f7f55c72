using UnityEngine;

[System.Serializable]
public class dn : MonoBehaviour {
	
	/// <summary>
	/// Graphics level: lights of gun flashes show above 0, those of muzzles and grenades above 1.
	/// </summary>
	[System.NonSerialized]
	public static int GraphicsLevel;
}
