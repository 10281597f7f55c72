using UnityEngine;

[System.Serializable]
public class SoundEffectRemote : MonoBehaviour {
	
	/// <summary>
	/// One fire sound per weapon ID, shared through PublicSoundEffect for the remote avatars.
	/// </summary>
	public AudioClip[] SoundEffect;
	[System.NonSerialized]
	public static AudioClip[] PublicSoundEffect;
	
	public virtual void Awake () {
		PublicSoundEffect = SoundEffect;
	}
	
	public virtual void Main () {
	}
}
