/*
 * Shows or hides this object by the saved MiniMap pref: 0 hides, 1 shows; otherwise unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class MiniMap : MonoBehaviour
{	
	public MiniMap()
	{
	}
	
	public virtual void Start()
	{
		if (PlayerPrefs.HasKey("MiniMap"))
		{
			int value = PlayerPrefs.GetInt("MiniMap");
			if (value == 0)
			{
				gameObject.active = false;
			}
			if (value == 1)
			{
				gameObject.active = true;
			}
		}
	}
}
