/*
 * Bounces Player-tagged colliders that enter this trigger upward; any entry at all plays the
 * bounce clip.
 */
using System;

[Serializable]
public class BumpRigid : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioClip Bouncing;
    public float UpForce = 20;
    
    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.tag == "Player")
        {
            UnityEngine.Vector3 velocity;
            velocity = other.rigidbody.velocity;
            // Zeroing vertical speed and scaling the force by mass give every player the same
            // bounce, whatever its fall speed or mass.
            velocity.y = 0;
            other.rigidbody.velocity = velocity;
            other.rigidbody.AddForce(0, UpForce * other.rigidbody.mass, 0);
        }
        audio.PlayOneShot(Bouncing);
    }
}
