// Stand-in for Standard Assets' MouseLook script: while enabled, each Update turns its transform
// by the mouse axes times the sensitivities (X around the vertical axis, Y around the side axis).
using UnityEngine;

public class MouseLook : MonoBehaviour {
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;

	void Update() {
		if (axes != RotationAxes.MouseY) transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		if (axes != RotationAxes.MouseX) transform.Rotate(-Input.GetAxis("Mouse Y") * sensitivityY, 0, 0);
	}
}
