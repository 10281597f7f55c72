using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class SoundSource : MonoBehaviour {
	
	public AudioClip[] Sounds;
	
	/// <summary>
	/// Plays clip SoundID of Sounds as a one-shot, so quick repeats overlap instead of cutting off.
	/// </summary>
	public virtual IEnumerator PlaySound (int SoundID) {
		audio.PlayOneShot(Sounds[SoundID]);
		yield break;
	}
	
	public virtual void Main () {
	}
}
