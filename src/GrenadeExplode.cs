/*
 * Drives a thrown grenade through one timed coroutine. After DelayTime the grenade damages masked
 * colliders in range, and only the server applies that damage. If GearsManager.ExplosionPhysices
 * is set, it then waits a ping-based delay and pushes every rigidbody in range. Finally it spawns
 * the Explosion effect, briefly flashes the light, hides itself, plays the blast sound and is
 * destroyed 2.5 seconds later. SetID stores the thrower's ID, which is passed to every damage
 * call.
 */
using UnityEngine;
using System.Collections;

public class GrenadeExplode : MonoBehaviour {

    public float explosionRadius = 5.0f;
    public float explosionPower = 10.0f;
    public float explosionDamage = 100.0f;
    public float explosionTimeout = 0.2f;
    public int ID = 0;
    public AudioClip Sound;
    public float DelayTime = 5;
    public LayerMask Mask;
    public Light PointLight;
    public AudioClip HitSound;
    public GameObject Explosion;

    IEnumerator Start()
    {
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        // The ping is read once, before the fuse wait, and later sets the delay before the physics
        // push.
        float NetWorkDelayTime = GameObject.FindGameObjectWithTag("NetWorkManager").GetComponent<Server_PosRotMapAnim>().LastPing[Server_PosRotMapAnim.MyIDStatic];
        yield return new WaitForSeconds(DelayTime);
        Vector3 explosionPosition = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, explosionRadius, Mask.value);
        foreach (Collider col in colliders)
        {
            Vector3 closestPoint = col.ClosestPointOnBounds(explosionPosition);
            float distance = Vector3.Distance(closestPoint, explosionPosition);
            
            // Linear falloff: with radius 5 and damage 100, a collider 2 away takes (1 - 0.4) *
            // 100 = 60, and anything at or beyond the radius takes 0. The cast to int later
            // truncates the result.
            float hitPoints = 1.0f - Mathf.Clamp01(distance / explosionRadius);
            
            hitPoints *= explosionDamage;

            if(Network.isServer){
                if(col.tag=="BotDetected")
                {
                    col.collider.GetComponent<RicieveDamage>().BotDamages((int)hitPoints,ID);
                    print("One Guy Hitted by grenadea at " + distance + " meter");
                }

                if(col.tag=="ZombieEnemy"){
                    print("One ZB Hitted by grenade at " + distance + " meter");
                    col.collider.GetComponent<ZombieAI>().BotDamages((int)hitPoints,ID);
                }
                // Objects tagged "Active" receive a fixed 10000, whatever their distance.
                if(col.tag=="Active")col.SendMessage("Damages",10000);


            }

        }
        if(GearsManager.ExplosionPhysices)
        {
        // Example: a ping of 50 gives 50 * 0.02 + 0.015 = 1.015 seconds, and a negative ping falls
        // back to 0.03.
        if(!(NetWorkDelayTime<0))
            NetWorkDelayTime = NetWorkDelayTime*0.02f + 0.015f;
        else NetWorkDelayTime = 0.03f;

        yield return new WaitForSeconds(NetWorkDelayTime);
        // This second overlap has no layer mask, so bodies outside Mask are still pushed.
        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);   
        foreach (Collider col in colliders)
        {
            if(col.rigidbody) col.rigidbody.AddExplosionForce(explosionPower,explosionPosition, explosionRadius,3.0f);
        }
        }
        Instantiate(Explosion, transform.position, Quaternion.identity); 
        if(dn.GraphicsLevel > 1)PointLight.enabled = true;
        yield return new WaitForSeconds(0.06f);
        if(dn.GraphicsLevel > 1)PointLight.enabled = false;
        // Only the renderer is hidden, so the object stays alive long enough to play Sound before
        // Destroy.
        gameObject.renderer.enabled = false;
        audio.PlayOneShot(Sound);
        yield return new WaitForSeconds(2.5f);
        Destroy(gameObject);
    }
    void OnCollisionEnter()
    {
        audio.PlayOneShot(HitSound);
    }
    public void SetID(int MyID){
        ID = MyID;
    }
	void Main () {
	
	}


}
