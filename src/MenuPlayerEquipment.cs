/*
 * Shows one gear object from Gears, chosen by a saved index or CurrentID.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuPlayerEquipment : MonoBehaviour
{
	public int CurrentID;
	public string KeyName;
	public GameObject[] Gears;	
	
	public MenuPlayerEquipment()
	{
		KeyName = "FirstWeapon";
	}
	
	public virtual void Start()
	{
		if (PlayerPrefs.HasKey(KeyName))
		{
			Gears[CurrentID].active = false;
			CurrentID = PlayerPrefs.GetInt(KeyName);
		}		
		Gears[CurrentID].active = true;
	}
	public virtual void Reset(int NewID)
	{
		Gears[CurrentID].active = false;
		// NewID is offset by one, so NewID 0 shows Gears[1]; NewID+1 must be a valid index.
		CurrentID = NewID + 1;
		Gears[CurrentID].active = true;
	}
}
