/*
 * Sways the object's local position with look input: while the player isn't aiming it takes mobile
 * finger or mouse deltas, clamps them and smooth-damps local x and y toward the scaled values;
 * while GearsManager.IsAiming is set, it snaps x and y to zero.
 */
using UnityEngine;

[System.Serializable]
public class MonementAnim : MonoBehaviour {

	public float MouseXScale = 0.04f;
	public float MouseYScale = 0.02f;
	
	public float smoofTimeX = 0.12f;
	public float smoofTimeY = 0.15f;
	
	public float MaxMoveX = 0.8f;
	public float MaxMoveY = 0.8f;
	
	public float StartMoveX = 0.1f;
	public float StartMoveY = 0.1f;
	
	private float speedX = 0.0f;
	private float speedY = 0.0f;
	
	private float MoveSideX;
	private float MoveSideY;
	
	public void Start () {
	}

	
	public void Update () {
	if (GearsManager.IsAiming == false) {
		
		if (MobileInput.IsUsingMobileInput) {	
			MoveSideX = MobileInput.rightFingerInput.x*MobileInput.RotateSpeedStatic*0.5f;
			MoveSideY = MobileInput.rightFingerInput.y*MobileInput.RotateSpeedStatic*0.5f;
		}
		else {
			MoveSideX = Input.GetAxis("Mouse X");
			MoveSideY = Input.GetAxis("Mouse Y");
		}
		
		// Clamping caps the offset: with MaxMoveX 0.8 and MouseXScale 0.04, the target x never
		// passes ±0.032.
		if (MoveSideX > MaxMoveX) MoveSideX = MaxMoveX;
		if (MoveSideX < -MaxMoveX) MoveSideX = -MaxMoveX;
		
		if (MoveSideY > MaxMoveY) MoveSideY = MaxMoveY;
		if (MoveSideY < -MaxMoveY) MoveSideY = -MaxMoveY;
		
			// speedX and speedY carry SmoothDamp's velocity from frame to frame, so they must
			// persist as fields.
			float OnAnimX = Mathf.SmoothDamp(transform.localPosition.x, MoveSideX*MouseXScale,ref speedX, smoofTimeX);
			
			float OnAnimY = Mathf.SmoothDamp(transform.localPosition.y, MoveSideY*MouseYScale,ref speedY, smoofTimeY);
			
			Vector3 posX = transform.localPosition;
			posX.x = OnAnimX;
			transform.localPosition = posX;
			Vector3 posY = transform.localPosition;
			posY.y = OnAnimY;
			transform.localPosition = posY;
		}
		else {
			Vector3 posX = transform.localPosition;
			posX.x = 0;
			transform.localPosition = posX;
			Vector3 posY = transform.localPosition;
			posY.y = 0;
			transform.localPosition = posY;
		}
	}
	
}
