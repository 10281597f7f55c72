/*
 * Deals explosion damage and physics push around the missile's position. PhysicsDamaged, run as a
 * coroutine, collects colliders on Mask inside explosionRadius and scales damage by distance. Only
 * on the server, it routes that damage by tag to bots, zombies or "Active" objects. If
 * GearsManager.ExplosionPhysices is set, it then waits a ping-based delay and applies explosion
 * force to every rigidbody in an unmasked sphere.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RealMissleDamage : MonoBehaviour {
	
	public float explosionRadius  = 5f ;
	public float explosionPower   = 10f;
	public float explosionDamage = 100f ;
	public int ID ;
	public LayerMask Mask ;
	
	
	public IEnumerator PhysicsDamaged() {
		rigidbody.collisionDetectionMode =CollisionDetectionMode.Continuous;
		Vector3 explosionPosition = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPosition, explosionRadius , Mask.value );


		// if distance from object explosion and influence it calculation 
		foreach (Collider hit in colliders)
		{
			Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPosition);
			float distance = Vector3.Distance(closestPoint, explosionPosition);
			// Linear falloff from the nearest bounds point: with radius 5 and damage 100, a
			// collider 2 units away takes (1 - 0.4) * 100 = 60, and one at or beyond the radius
			// takes 0.
			float hitPoints = 1.0f - Mathf.Clamp01(distance / explosionRadius);
			hitPoints *= explosionDamage;
			
			if(Network.isServer)
			{
				
				if(hit.tag ==  "BotDetected" )
				{
					hit.collider.GetComponent<RicieveDamage>().BotDamages((int) hitPoints , ID );
					print("One Guy Hitted by Missle at " + distance + " meter");
				}
				
				
				if(hit.tag == "ZombieEnemy" )
				{
					print("One ZB Hitted by Missle at " + distance + " meter");
					hit.collider.GetComponent<ZombieAI>().BotDamages((int) hitPoints , ID );
				}
				
				if( hit.tag == "Active" )
					hit.SendMessage("Damages" , 10000);    // Explosion Super Damage
			}
		}
		
		if(GearsManager.ExplosionPhysices)
		{
			// Only For Perfomance
			float NetWorkDelayTime = GameObject.FindGameObjectWithTag("NetWorkManager").gameObject.GetComponent<Server_PosRotMapAnim>().LastPing[Server_PosRotMapAnim.MyIDStatic] ;
			// A negative ping falls back to 0.03 s; otherwise, for example, a ping of 0.05 gives
			// 0.05 * 2 + 0.03 = 0.13 s before the push.
			if(NetWorkDelayTime >= 0 )
				NetWorkDelayTime = NetWorkDelayTime * 2 + 0.03f ;
			else
				NetWorkDelayTime = 0.03f;
			
			yield return new WaitForSeconds(NetWorkDelayTime) ;
			
			colliders = Physics.OverlapSphere(explosionPosition, explosionRadius );
			// Explosion Physics 
			foreach (Collider hit in colliders)
				if (hit.rigidbody)
					hit.rigidbody.AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3 );
		}
	}
	
	
	void Main () { }
}
