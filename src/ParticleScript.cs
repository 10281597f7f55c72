using UnityEngine;

[System.Serializable]
public class ParticleScript : MonoBehaviour {
	
	/// <summary>
	/// Moves this cached effect to the hit and emits it once there.
	/// </summary>
	public virtual void PlayOne (Vector3 Place, Quaternion Rot) {
		transform.position = Place;
		transform.rotation = Rot;
		particleEmitter.Emit();
	}
	
	public virtual void Main () {
	}
}
