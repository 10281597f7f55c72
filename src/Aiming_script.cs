/*
 * Moves the weapon holder and the camera's field of view smoothly between a rest pose and an aim
 * pose each frame, and scales mouse sensitivity while aiming. Fire2 on non-mobile input starts
 * MouseAim, and a mobile caller can start MobileAim; both flip aimbool. Update reads aimbool and
 * picks the targets. Start must capture the rest pose first, and it sets up the optional
 * black-scope camera masks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Aiming_script : MonoBehaviour
{
	public GameObject MouseX;
	public GameObject MouseY, MouseY2;
	public float Scale = 0.5f;
	public bool ScaleBool;
	/// <summary>
	/// Rest sensitivities are set in Start only when ScaleBool is true; otherwise they stay 0 and
	/// are never used.
	/// </summary>
	float OrinSensitivityX;
	float OrinSensitivityY;
	public GameObject GunWithRifleScript;
	public Transform AimingGuns;
	public float delay;
	public bool aimbool;
	public float aimX;
	public float aimY = -0.2f;
	public float aimZ = -0.2f;
	/// <summary>
	/// Start overwrites these with AimingGuns' local position, so the inspector values only matter
	/// before Start runs.
	/// </summary>
	public float orinX = 0.3f;
	public float orinY = -0.4f;
	public float orinZ = -0.4f;
	/// <summary>
	/// These are the targets Update eases toward; its aim or rest branch rewrites them every frame.
	/// </summary>
	float nextPosX = 0.3f;
	float nextPosY = -0.4f;
	float nextPosZ = 0.7f;
	public float nextField = 60f;
	public float WenextField = 60f;
	/// <summary>
	/// These hold the SmoothDamp velocity, one per eased value, carried between frames; sharing one
	/// would mix the axes' motion.
	/// </summary>
	float dampX = 0.3f;
	float dampY = 0.3f;
	float dampZ = 0.3f;
	float dampF = 0.3f;
	public float AimField = 20;
	public float WeaponAimField = 20;
	public float WeaponOrinField = 60;
	public float OrinField = 60;
	public GameObject MoveControl;
	public Camera cam;
	public bool BlackScopeView;
	public Camera MainCamera;
	public LayerMask NorMalLayerMask;
	public LayerMask ScopingLayerMask;
	public bool Sniper;
	/// <summary>
	/// This is false for the 0.1 s while a toggle coroutine waits, then true again.
	/// </summary>
	public bool Aimingbool = true;
	public float RotateDelay = 3;

	void Start()
	{
		Aimingbool = true;
		if (ScaleBool)
		{
			// The rest sensitivity is the player's (CharactorControlerNew's MouseSensity * 10), not
			// MouseLook's, which another weapon's aim may have scaled; Update restores it after aiming.
			OrinSensitivityX = MoveControl.GetComponent<CharactorControlerNew>().MouseSensity * 10;
			OrinSensitivityY = OrinSensitivityX;
		}
		orinX = AimingGuns.transform.localPosition.x;
		orinY = AimingGuns.transform.localPosition.y;
		orinZ = AimingGuns.transform.localPosition.z;
		// Black scope needs all three: the key present, the key set to 1, and Sniper. Its masks
		// replace any inspector values.
		if (PlayerPrefs.HasKey("BlackScope") == true && PlayerPrefs.GetInt("BlackScope") == 1 && Sniper == true)
		{
			BlackScopeView = true;
			MainCamera = Camera.main;
			ScopingLayerMask.value = 212992;
			NorMalLayerMask.value = -1377537;
			MainCamera.cullingMask = NorMalLayerMask;
		}
		else
			BlackScopeView = false;
	}

	void Update()
	{
		// delay is the smoothing time, so a larger delay gives a slower approach to the target.
		float x = Mathf.SmoothDamp(AimingGuns.localPosition.x, nextPosX, ref dampX, delay);
		float y = Mathf.SmoothDamp(AimingGuns.localPosition.y, nextPosY, ref dampY, delay);
		float z = Mathf.SmoothDamp(AimingGuns.localPosition.z, nextPosZ, ref dampZ, delay);
		float field = Mathf.SmoothDamp(cam.fieldOfView, nextField, ref dampF, delay);
		// localPosition returns a struct copy, so each axis is changed on a local vector and then
		// assigned back.
		Vector3 vec = AimingGuns.localPosition;
		vec.y = y;
		AimingGuns.localPosition = vec;
		vec = AimingGuns.localPosition;
		vec.z = z;
		AimingGuns.localPosition = vec;
		vec = AimingGuns.localPosition;
		vec.x = x;
		AimingGuns.localPosition = vec;
		cam.fieldOfView = field;
		// Presses are ignored during a reload, so aimbool can't flip then.
		if (!MobileInput.IsUsingMobileInput && Input.GetButtonDown("Fire2") && !RifleScript.Loading)
			StartCoroutine(MouseAim());
		//Aiming
		if (aimbool == true && !RifleScript.Loading)
		{
			if (ScaleBool)
			{
				// Sensitivity is always scaled from the stored rest value, so repeated frames
				// never compound; Scale 0.5 with OrinSensitivityX 10 gives 5.
				MouseX.GetComponent<MouseLook>().sensitivityX = OrinSensitivityX * Scale;
				MouseY.GetComponent<MouseLook>().sensitivityY = OrinSensitivityY * Scale;
				MouseY2.GetComponent<MouseLook>().sensitivityY = OrinSensitivityY * Scale;
			}
			GearsManager.DoDraw = false;
			nextPosX = aimX;
			nextPosY = aimY;
			nextPosZ = aimZ;
			nextField = AimField;
			WenextField = WeaponAimField;
			// Both messages are sent every frame, not only when the state changes.
			GunWithRifleScript.SendMessage("Aiming", true);
			MoveControl.SendMessage("AinBool", true);
		}
		else
		{
			if (ScaleBool)
			{
				MouseX.GetComponent<MouseLook>().sensitivityX = OrinSensitivityX;
				MouseY.GetComponent<MouseLook>().sensitivityY = OrinSensitivityY;
				MouseY2.GetComponent<MouseLook>().sensitivityY = OrinSensitivityY;
			}
			GearsManager.DoDraw = true;
			nextField = OrinField;
			WenextField = WeaponOrinField;
			nextPosX = orinX;
			nextPosY = orinY;
			nextPosZ = orinZ;
			GunWithRifleScript.SendMessage("Aiming", false);
			MoveControl.SendMessage("AinBool", false);
		}
	}

	void Drawing()
	{
		// This only clears the flag; the next Update eases back to rest and restores sensitivity.
		aimbool = false;
	}

	public IEnumerator MobileAim()
	{
		if (!RifleScript.Loading)
		{
			Aimingbool = false;
			// Disable Enable Aiming
			aimbool = !aimbool;
			if (aimbool)
				MobileInput.RotateScale = RotateDelay;
			if (BlackScopeView)
				ChangeLayers(aimbool);
			// Aimingbool stays false for 0.1 s before it is restored.
			yield return new WaitForSeconds(0.1f);
			Aimingbool = true;
		}
	}

	public IEnumerator MouseAim()
	{
		if (!RifleScript.Loading)
		{
			Aimingbool = false;
			// Disable Enable Aiming
			aimbool = !aimbool;
			if (BlackScopeView)
				ChangeLayers(aimbool);
			yield return new WaitForSeconds(0.1f);
			Aimingbool = true;
		}
	}

	/// <summary>
	/// Depth clears only the depth buffer, so while scoped this camera draws over what earlier
	/// cameras rendered instead of over the skybox.
	/// </summary>
	public void ChangeLayers(bool Aim)
	{
		if (Aim)
		{
			MainCamera.cullingMask = ScopingLayerMask;
			MainCamera.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			MainCamera.cullingMask = NorMalLayerMask;
			MainCamera.clearFlags = CameraClearFlags.Skybox;
		}
	}
}
