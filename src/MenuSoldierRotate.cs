/*
 * Spins this object about its vertical axis while a touch that began on a BotDetected collider
 * drags, or while A or D is held.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuSoldierRotate : MonoBehaviour
{
	public bool Selected;
	public float RotateSpeed;
	public GameObject CameraObj;	
	
	public MenuSoldierRotate()
	{
		RotateSpeed = 3;
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				Ray ray = CameraObj.camera.ScreenPointToRay(Input.GetTouch(0).position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					MonoBehaviour.print(hit);
					if (hit.transform.tag == "BotDetected")
					{
						Selected = true;
					}
					else
					{
						Selected = false;
					}
				}
			}
		}
		else
		{
			// Clearing Selected with no touches keeps the GetTouch(0) call below from running
			// without a touch.
			Selected = false;
		}
		if (Selected)
		{
			transform.Rotate(0, Input.GetTouch(0).deltaPosition.x * -RotateSpeed * Time.deltaTime, 0);
		}
		if (Input.GetKey(KeyCode.A))
		{
			// Keys turn at 1.5 times RotateSpeed degrees per second.
			transform.Rotate(0, 1.5f * -RotateSpeed * Time.deltaTime, 0);
		}
		if (Input.GetKey(KeyCode.D))
		{
			transform.Rotate(0, 1.5f * RotateSpeed * Time.deltaTime, 0);
		}
	}
}
