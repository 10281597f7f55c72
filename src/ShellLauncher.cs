/*
 * Ejects a pooled bullet shell after a short delay, using the shared GearsManager array as a ring
 * buffer. It launches the shell with a velocity in the launcher's local axes and hides it again
 * after two seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShellLauncher : MonoBehaviour {
	public Rigidbody projectile;
	public float xspeed;
	public float yspeed;
	public float zspeed;
	public float delay = 0.05f;
	public virtual IEnumerator Launchashell (){
		yield return new WaitForSeconds (delay);
		GearsManager.BulletShell[GearsManager.BulletShellID].active = true;

		GearsManager.BulletShell[GearsManager.BulletShellID].transform.position = transform.position;
		GearsManager.BulletShell[GearsManager.BulletShellID].rigidbody.velocity = transform.TransformDirection(new Vector3(xspeed , yspeed ,zspeed));
		int OldForID = GearsManager.BulletShellID;
		// The index wraps at TotalBulletShell, so a shell still in flight can be reused if the
		// pool is small.
		GearsManager.BulletShellID ++ ;
		if( GearsManager.BulletShellID >= GearsManager.TotalBulletShell){
			GearsManager.BulletShellID = 0;
		}
		yield return new WaitForSeconds(2);
		GearsManager.BulletShell[OldForID].active = false;
		

	}



	public virtual void Main (){
		
	}

}
