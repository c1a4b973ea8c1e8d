using UnityEngine;

/// <summary>
/// The player train's sounds, taken from this object's AudioSources in order: the engine loop,
/// the brake, the message sounds by polarity (positive, negative, neutral), the door opening and
/// closing sounds, then the horns. The engine's pitch follows the speed; its volume comes from the
/// options and is lower in the cab.
/// </summary>
public class SoundManager : MonoBehaviour {
	public bool initialized;
	public float masterVolume = 1f;
	public AudioSource[] addlAudioSources;
	public AudioSource[] horn_s;

	private AudioSource engine;
	private AudioSource brake;
	private float engineVolume;
	private float viewVolume = 1f;

	public void Initialize() {
		try {
			AudioSource[] sources = GetComponents<AudioSource>();
			engine = sources[0];
			brake = sources[1];
			addlAudioSources = new AudioSource[] {sources[2], sources[3], sources[4], sources[5], sources[6]};
			horn_s = new AudioSource[] {sources[7], sources[8], sources[9], sources[10]};
			masterVolume = PlayerPrefs.GetInt("masterV") / 10f;
			engineVolume = PlayerPrefs.GetInt("engineV") / 10f;
			AudioListener.volume = masterVolume;
			engine.loop = true;
			engine.Play();
			initialized = true;
		} catch (System.Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}

	void Update() {
		if(!initialized) {
			return;
		}
		engine.pitch = DummySoundManager.Remap(SplineWalkerDistance.Speed[1], 0, 90, 0.5f, 1.5f);
		engine.volume = engineVolume * viewVolume;
		if(Game.throttleManager.emergencyBrake && !brake.isPlaying) {
			brake.Play();
		} else if(!Game.throttleManager.emergencyBrake && brake.isPlaying) {
			brake.Stop();
		}
	}

	/// <summary>
	/// View 0 is the cab, where the engine sounds at half volume; any other view is outside.
	/// </summary>
	public void volumeControl(int view) {
		viewVolume = view == 0 ? 0.5f : 1f;
	}
}
