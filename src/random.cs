/*
 * Whenever the audio source stops, plays a randomly picked clip from Songs.
 */
using UnityEngine;

public class random : MonoBehaviour {

	public AudioClip[] Songs;
	public int SongIndex = 0;

	public void Start () {
	}

	public void Update () {
		if(!audio.isPlaying){
			SongIndex = Random.Range(0,Songs.Length);
			audio.clip = Songs[SongIndex];
			audio.Play();
		}

	}
}
