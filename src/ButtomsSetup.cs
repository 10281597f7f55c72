/*
 * Sizes and places an on-screen GUITexture button from saved prefs or a screen-scaled default,
 * lets pinch zoom resize it, and saves or resets its rect. Update measures each zoom from a
 * baseline taken while no zoom runs.
 */
using UnityEngine;
using System;

[Serializable]
public class ButtomsSetup : MonoBehaviour
{
	public Vector3 OrinSize;
	public bool Pointed;
	public string ValuaName;
	public GameObject DirectObject;
	/// <summary>
	/// Editor rect, rescaled in Start to the current screen and reused by Reset.
	/// </summary>
	public Rect DefaultValue;
	
	public ButtomsSetup()
	{
	}
	
	public virtual void Start()
	{
		float screenWidth = Screen.width;
		MonoBehaviour.print(screenWidth);
		float defaultWidth = 1280f;
		// Scale is screen width over 1280; on 1920 pixels a 100-wide default becomes 150.
		float scale = screenWidth / defaultWidth;
		DefaultValue.width = DefaultValue.width * scale;
		DefaultValue.height = DefaultValue.height * scale;
		DefaultValue.x = DefaultValue.x * scale;
		DefaultValue.y = DefaultValue.y * scale;
		if (PlayerPrefs.HasKey(ValuaName + "X"))
		{
			OrinSize.x = PlayerPrefs.GetFloat(ValuaName + "X");
			OrinSize.y = PlayerPrefs.GetFloat(ValuaName + "Y");
			// pixelInset is a struct, so each field is changed on a copy and written back.
			Rect inset = gameObject.guiTexture.pixelInset;
			inset.width = OrinSize.x;
			gameObject.guiTexture.pixelInset = inset;
			inset = gameObject.guiTexture.pixelInset;
			inset.height = OrinSize.y;
			gameObject.guiTexture.pixelInset = inset;
			inset = gameObject.guiTexture.pixelInset;
			inset.x = PlayerPrefs.GetFloat(ValuaName + "PX");
			gameObject.guiTexture.pixelInset = inset;
			inset = gameObject.guiTexture.pixelInset;
			inset.y = PlayerPrefs.GetFloat(ValuaName + "PY");
			gameObject.guiTexture.pixelInset = inset;
		}
		else
		{
			gameObject.guiTexture.pixelInset = DefaultValue;
		}
	}
	
	public virtual void Update()
	{
		if (MobileInputCustomize.ZoomValue != 0)
		{
			if (Pointed || MobileInputCustomize.PublicZoom)
			{
				// Widths of 15 or less are refused: with OrinSize.x 100, ZoomValue -90 gives 10
				// and leaves the size unchanged.
				if (!(OrinSize.x + MobileInputCustomize.ZoomValue <= 15))
				{
					Rect inset = gameObject.guiTexture.pixelInset;
					inset.width = OrinSize.x + MobileInputCustomize.ZoomValue;
					gameObject.guiTexture.pixelInset = inset;
					inset = gameObject.guiTexture.pixelInset;
					inset.height = OrinSize.y + MobileInputCustomize.ZoomValue;
					gameObject.guiTexture.pixelInset = inset;
				}
				// Returning keeps OrinSize fixed during the gesture, so zoom is measured from its
				// start rather than compounding.
				return;
			}
		}
		// With no active zoom, the current size becomes the new baseline and the pointed flag
		// clears.
		OrinSize.x = gameObject.guiTexture.pixelInset.width;
		OrinSize.y = gameObject.guiTexture.pixelInset.height;
		Pointed = false;
	}
	
	public virtual void SaveValua()
	{
		PlayerPrefs.SetFloat(ValuaName + "X", gameObject.guiTexture.pixelInset.width);
		PlayerPrefs.SetFloat(ValuaName + "Y", gameObject.guiTexture.pixelInset.height);
		PlayerPrefs.SetFloat(ValuaName + "PX", gameObject.guiTexture.pixelInset.x);
		PlayerPrefs.SetFloat(ValuaName + "PY", gameObject.guiTexture.pixelInset.y);
		// DirectObject, if set, gets the same rect.
		if (DirectObject != null)
		{
			Rect inset = DirectObject.guiTexture.pixelInset;
			inset.width = gameObject.guiTexture.pixelInset.width;
			DirectObject.guiTexture.pixelInset = inset;
			inset = DirectObject.guiTexture.pixelInset;
			inset.height = gameObject.guiTexture.pixelInset.height;
			DirectObject.guiTexture.pixelInset = inset;
			inset = DirectObject.guiTexture.pixelInset;
			inset.x = gameObject.guiTexture.pixelInset.x;
			DirectObject.guiTexture.pixelInset = inset;
			inset = DirectObject.guiTexture.pixelInset;
			inset.y = gameObject.guiTexture.pixelInset.y;
			DirectObject.guiTexture.pixelInset = inset;
		}
	}
	
	public virtual void Reset()
	{
		gameObject.guiTexture.pixelInset = DefaultValue;
	}
}
