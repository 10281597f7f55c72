/*
 * Plays out a missile's impact on its first collision. It spawns the Explosion prefab, and when
 * RealMissle is set it starts RealMissleDamage.PhysicsDamaged for radius damage. It plays the
 * "exploasion" animation on the MainCameraRoot-tagged object if that object is within 66 units,
 * then destroys the missile two seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MissleDestroy : MonoBehaviour {

	public  GameObject Character;
	public int ID;
	public  GameObject Explosion ;
	public bool RealMissle = false;
	bool Exploded =false; 
	public AudioClip sound;

	void Start () {
		rigidbody.collisionDetectionMode =CollisionDetectionMode.Continuous;
	}

	IEnumerator OnCollisionEnter()
	{	
		// Exploded stops later collisions during the two-second wait from spawning more explosions
		// or repeating the damage.
		if(Exploded == false)
		{
			Instantiate(Explosion , transform.position  ,transform.rotation);
			Exploded =true ;
			if(RealMissle == true)
			StartCoroutine(gameObject.GetComponent<RealMissleDamage>().PhysicsDamaged());
			Character =	GameObject.FindGameObjectWithTag("MainCameraRoot");
			if( Vector3.Distance(Character.transform.position , transform.position) < 66 )
			{
				Character.animation.Play("exploasion");
			}
			yield return new WaitForSeconds(2);
			Destroy(gameObject);
		}
	}


	void Destroy () 
	{
		Destroy(gameObject);
	}


	void Main () {
		InvokeRepeating("Destroy" ,6 ,10  );
	}
}
