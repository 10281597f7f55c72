/*
 * Runs a loadout screen drawn with immediate-mode GUI. The layout is written for 1280x800 and
 * scaled to the real screen. Start loads the saved selections from PlayerPrefs. Each frame OnGUI
 * draws four windows: two weapon pickers, a special-gear picker and an empty fourth window. The
 * two weapon pickers step through WeaponTex indices and skip whichever index the other slot
 * already holds, so both slots never show the same weapon through these buttons. The Back button
 * or Escape re-enables MenuObj, hides this object and writes the selections back.
 */
using UnityEngine;

public class Equip : MonoBehaviour {
    private float baseW = 1280;
    private float baseH = 800;
    private Vector2 scale;
    public GUISkin CustomGUI;
    public GameObject MenuObj;

    public Texture[] WeaponTex;
    public Texture[] SG;
    public int FirstWeaponID=0;
    public int SecondWeaponID = 1;
    public int SGID = 0;
    public int SpecialGearID = 0;

    public GameObject FirstWeaponObj,SecondWeaponObj;

	// Use this for initialization
	void Start () {
        // Per-axis ratio of real screen to base size; for example, a 1920x1200 screen gives (1.5,
        // 1.5), so every Rect below is stretched to fill it.
        scale = new Vector2(UnityScript.Lang.UnityBuiltins.parseFloat(Screen.width) / baseW, UnityScript.Lang.UnityBuiltins.parseFloat(Screen.height) / baseH);
        // Weapon slots are stored one higher than the array index, so one is subtracted here and
        // added back when saving.
        if (PlayerPrefs.HasKey("FirstWeapon")) FirstWeaponID = PlayerPrefs.GetInt("FirstWeapon")-1;
        if (PlayerPrefs.HasKey("SecondWeapon")) SecondWeaponID = PlayerPrefs.GetInt("SecondWeapon") - 1;
        if (PlayerPrefs.HasKey("SpecialGear")) SpecialGearID = PlayerPrefs.GetInt("SpecialGear");
	}
	
    public GUISkin Skin2;
	void OnGUI () {
        // Scales the GUI matrix around the top-left corner so the fixed Rects match the scale
        // computed in Start.
        GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
        GUI.skin = CustomGUI;
        GUI.Window(0, new Rect(700, 30, 550, 190),
            id => EauipingWindow(),
            "Main Weapon");
        GUI.Window(1, new Rect(700, 220, 550, 190),
            id => EauipingWindow2(),
            "Second Weapon");
        GUI.Window(2, new Rect(700, 410, 550, 190),
            id => EauipingWindow3(),
            "Special Gear");
        GUI.Window(3, new Rect(700, 600, 550, 190),
            id => EauipingWindow4(),
            "Not Ready Yet");


        GUI.skin = Skin2;
        if (GUI.Button(new Rect(10, 718, 200, 60), "Back") || Input.GetKeyUp("escape"))
        {
            MenuObj.active = true;
            Cameratran.status = 0;
            this.gameObject.active = false;
            PlayerPrefs.SetInt("FirstWeapon", FirstWeaponID+1);
            PlayerPrefs.SetInt("SecondWeapon", SecondWeaponID+1);
            PlayerPrefs.SetInt("SpecialGear", SpecialGearID);
        }
	}

    public void EauipingWindow()
    {
        // Worked example with First 3 and Second 2: pressing "<" finds 2 taken and jumps to 1.
        // With First 1 and Second 0, neither branch applies and the index stays put. Reset is sent
        // with the current index even when it did not change.
        if (GUI.Button(new Rect(10, 25, 60, 145), "<")) { if (FirstWeaponID - 1 != SecondWeaponID && FirstWeaponID - 1 >= 0) FirstWeaponID--; else if (FirstWeaponID - 1 == SecondWeaponID && FirstWeaponID - 2 >= 0) FirstWeaponID -= 2; FirstWeaponObj.SendMessage("Reset", FirstWeaponID); }
        if (GUI.Button(new Rect(480, 25, 60, 145), ">")) { if (FirstWeaponID + 1 != SecondWeaponID && FirstWeaponID + 1 < WeaponTex.Length) FirstWeaponID++; else if (FirstWeaponID + 1 == SecondWeaponID && FirstWeaponID + 2 < WeaponTex.Length) FirstWeaponID += 2; FirstWeaponObj.SendMessage("Reset", FirstWeaponID); }
        GUI.DrawTexture(new Rect(105, 10, 340, 170), WeaponTex[FirstWeaponID]);
    }
    public void EauipingWindow2()
    {
        // Same stepping rule as the main weapon, with the slots swapped.
        if (GUI.Button(new Rect(10, 25, 60, 145), "<")) { if (SecondWeaponID - 1 != FirstWeaponID && SecondWeaponID - 1 >= 0) SecondWeaponID--; else if (SecondWeaponID - 1 == FirstWeaponID && SecondWeaponID - 2 >= 0) SecondWeaponID -= 2; SecondWeaponObj.SendMessage("Reset", SecondWeaponID); }
        GUI.DrawTexture(new Rect(105, 10, 340, 170), WeaponTex[SecondWeaponID]);
        if (GUI.Button(new Rect(480, 25, 60, 145), ">")) { if (SecondWeaponID + 1 != FirstWeaponID && SecondWeaponID + 1 < WeaponTex.Length) SecondWeaponID++; else if (SecondWeaponID + 1 == FirstWeaponID && SecondWeaponID + 2 < WeaponTex.Length) SecondWeaponID += 2; SecondWeaponObj.SendMessage("Reset", SecondWeaponID); }
    }
    public void EauipingWindow3()
    {
        // Keeps the index within 0 to SG.Length-1, with no check against other slots and no
        // message sent.
        if (GUI.Button(new Rect(10, 25, 60, 145), "<") && SpecialGearID > 0) SpecialGearID--;
        if (GUI.Button(new Rect(480, 25, 60, 145), ">") && SpecialGearID < SG.Length - 1) SpecialGearID++;
        GUI.DrawTexture(new Rect(105, 10, 340, 170), SG[SpecialGearID]);
    }
    public void EauipingWindow4()
    {

    }
	void Main () {
        GUI.skin = CustomGUI;
	}
}
