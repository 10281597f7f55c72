/*
 * Draws BloodTexture stretched over the whole screen on every GUI pass; Start and Update are
 * empty.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

[Serializable]
public class DeadPlayerSc : MonoBehaviour
{
	public Texture BloodTexture;

	void Start()
	{
	
	}

	void Update()
	{
	
	}
	
	void OnGUI()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BloodTexture);
	}
}
