/*
 * Each frame eases this object's yaw and Obj1's full rotation toward LookAtPos.
 */
using UnityEngine;
using System;

[Serializable]
public class AutoTest : MonoBehaviour
{
	public Transform LookAtPos;
	public Transform Obj1;
	public float AutoAimSpeed;
	
	public AutoTest()
	{
		AutoAimSpeed = 10;
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		Vector3 direction = LookAtPos.position - transform.position;
		// Dropping height keeps this object's turn level.
		direction.y = 0;
		Quaternion targetRotation = Quaternion.LookRotation(direction);
		// At 60 fps and speed 10, each frame covers about a sixth of the remaining angle.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * AutoAimSpeed);
		direction = LookAtPos.position - transform.position;
		targetRotation = Quaternion.LookRotation(direction);
		Obj1.rotation = Quaternion.Slerp(Obj1.rotation, targetRotation, Time.deltaTime * AutoAimSpeed);
	}
}
