/*
 * After a 0.2 s delay, sets this object's GUITexture inset from the four saved ValuaName keys, or
 * from DefaultValue scaled to screen width.
 */
using UnityEngine;
using System;

[Serializable]
public class ButtomSetupIngame : MonoBehaviour
{
	public string ValuaName;
	public Rect DefaultValue;
	
	public ButtomSetupIngame()
	{
	}
	
	public virtual void Start()
	{
		StartCoroutine_Auto(SetValue());
	}
	
	public virtual System.Collections.IEnumerator SetValue()
	{
		yield return new WaitForSeconds(0.2f);
		if (PlayerPrefs.HasKey(ValuaName + "X"))
		{
			// X and Y hold size, PX and PY position.
			DefaultValue.width = PlayerPrefs.GetFloat(ValuaName + "X");
			DefaultValue.height = PlayerPrefs.GetFloat(ValuaName + "Y");
			DefaultValue.x = PlayerPrefs.GetFloat(ValuaName + "PX");
			DefaultValue.y = PlayerPrefs.GetFloat(ValuaName + "PY");
		}
		else
		{
			float screenWidth = Screen.width;
			float defaultWidth = 1280f;
			// Unsaved layouts scale by screen width over 1280; a 640-pixel screen halves every
			// field.
			float scale = screenWidth / defaultWidth;
			DefaultValue.width = DefaultValue.width * scale;
			DefaultValue.height = DefaultValue.height * scale;
			DefaultValue.x = DefaultValue.x * scale;
			DefaultValue.y = DefaultValue.y * scale;
		}
		gameObject.guiTexture.pixelInset = DefaultValue;
	}
}
