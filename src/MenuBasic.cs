using UnityEngine;

/// <summary>
/// The main menu that every screen returns to. Each button opens its screen and hides the menu;
/// Multiplayer opens the MultipalyerConfig panel on this same object instead, and Tutorial loads
/// the tutorial level, whose exit loads this menu again.
/// </summary>
[System.Serializable]
public class MenuBasic : MonoBehaviour {
	
	private float baseW = 1024;
	private float baseH = 768;
	private Vector2 scale;
	
	public GUISkin MenuSkin;
	public GameObject PracticeObj;
	public GameObject EquipmentObj;
	public GameObject ControlsObj;
	public GameObject ThreeDBackGround;
	// The Cameratran preset shown with the Equipment screen; its Back sets 0 again.
	public int EquipmentCameraStatus = 1;
	public bool MultiplayerShowed;
	[System.NonSerialized]
	public static bool HideGUI;
	
	public virtual void Start () {
		scale = new Vector2(Screen.width / baseW, Screen.height / baseH);
	}
	
	public virtual void OnGUI () {
		if (!HideGUI && !MultiplayerShowed) {
			GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
			GUI.skin = MenuSkin;
			
			if (GUI.Button(new Rect(40, 220, 300, 90), "Multiplayer")) {
				MultiplayerShowed = true;
			}
			if (GUI.Button(new Rect(40, 330, 300, 90), "Practice")) {
				PracticeObj.active = true;
				gameObject.active = false;
			}
			if (GUI.Button(new Rect(40, 440, 300, 90), "Equipment")) {
				EquipmentObj.active = true;
				Cameratran.status = EquipmentCameraStatus;
				gameObject.active = false;
			}
			// Buttons are laid out over a plain screen; MobileInputCustomize shows the 3D background
			// again when it quits.
			if (GUI.Button(new Rect(40, 550, 300, 90), "Controls")) {
				ControlsObj.active = true;
				if (ThreeDBackGround) ThreeDBackGround.active = false;
				gameObject.active = false;
			}
			if (GUI.Button(new Rect(40, 660, 300, 90), "Tutorial")) {
				Application.LoadLevel("Tutorial");
			}
		}
	}
	
	public virtual void Main () {
	}
}
