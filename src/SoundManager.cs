using UnityEngine;

public class SoundManager : MonoBehaviour {
	public bool initialized;
	public float masterVolume = 1f;
	public AudioSource[] addlAudioSources;
	public AudioSource[] horn_s;

	public void volumeControl(int view) {
	}
}
