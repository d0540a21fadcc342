using UnityEngine;

/// <summary>
/// Brings the volume of the AudioSource on its GameObject up from 0 to where it was, then removes
/// itself.
/// </summary>
public class SoundFadeIn : MonoBehaviour {

	private AudioSource source;
	private float volume;
	private float duration;

	public void Init(float duration) {
		source = GetComponent<AudioSource>();
		volume = source.volume;
		this.duration = duration;
		source.volume = 0;
	}

	void Update() {
		if (source == null) {
			return;
		}
		if (duration <= 0) {
			source.volume = volume;
		} else {
			source.volume = Mathf.Min(volume, source.volume + volume * Time.deltaTime / duration);
		}
		if (source.volume >= volume) {
			Destroy(this);
		}
	}
}
