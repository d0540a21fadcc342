using UnityEngine;
using System;

/// <summary>
/// Plays the sounds and the music. Each channel is an AudioSource (0 the player's motor, 3 the
/// border scrape, 6 the wind of a jump); channel -1 is the source of the short effects. Nothing
/// plays while noSound is set or the player has turned sound off.
/// </summary>
public class ManagerSound : MonoBehaviour {

	public static ManagerSound instance;

	const int MOTOR = 0;

	// Clips by SoundType, by MusicType and the motor of each ship.
	public AudioClip[] sounds = new AudioClip[Enum.GetValues(typeof(SoundType)).Length];
	public AudioClip[] musics = new AudioClip[Enum.GetValues(typeof(MusicType)).Length];
	public AudioClip[] motors = new AudioClip[4];
	// Motor pitch of each ship when standing still and at full speed.
	public float[] minPitch = { 0.6f, 0.6f, 0.6f, 0.6f };
	public float[] maxPitch = { 1.8f, 1.8f, 1.8f, 1.8f };
	public float musicVolume = 1;
	public int numberOfChannels = 7;
	public bool noSound = false;

	public AudioSource[] channels;
	public AudioSource effects;
	public AudioSource music;

	// Music fade: volume wanted and change per second.
	private float musicTarget;
	private float musicFadeSpeed;
	// Music waiting to start (playMusicFadeInAt).
	private float nextMusicTime = -1;
	private MusicType nextMusic;
	private bool nextMusicLoop;
	private float nextMusicFade;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(this);
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this);

		channels = new AudioSource[numberOfChannels];
		for (int i = 0; i < numberOfChannels; i++) {
			channels[i] = newSource("Channel" + i);
		}
		effects = newSource("Effects");
		music = newSource("Music");
		musicTarget = music.volume;
	}

	private AudioSource newSource(string name) {
		GameObject g = new GameObject(name);
		g.transform.parent = transform;
		return g.AddComponent<AudioSource>();
	}

	private bool canPlay() {
		return !noSound && SaveManager.instance.sound;
	}

	private AudioSource getSource(int channel) {
		return channel < 0 ? effects : channels[channel];
	}

	void Update() {
		if (nextMusicTime >= 0 && Time.time >= nextMusicTime) {
			nextMusicTime = -1;
			if (canPlay()) {
				music.clip = musics[(int)nextMusic];
				music.loop = nextMusicLoop;
				music.volume = 0;
				music.Play();
				fadeMusicTo(musicVolume, nextMusicFade);
			}
		}
		if (music.volume < musicTarget) {
			music.volume = Mathf.Min(musicTarget, music.volume + musicFadeSpeed * Time.deltaTime);
		} else if (music.volume > musicTarget) {
			music.volume = Mathf.Max(musicTarget, music.volume - musicFadeSpeed * Time.deltaTime);
		}
		if (musicTarget == 0 && music.volume == 0 && music.isPlaying) {
			music.Stop();
		}
	}

	private void fadeMusicTo(float volume, float duration) {
		musicTarget = volume;
		if (duration <= 0) {
			music.volume = volume;
		} else {
			musicFadeSpeed = Mathf.Abs(volume - music.volume) / duration;
		}
	}

	#region sounds
	public void playSound(SoundType sound) {
		playSound(sound, false, false, -1);
	}

	// onlyIfFree leaves a channel that is still playing alone.
	public void playSound(SoundType sound, bool onlyIfFree, bool loop, int channel) {
		if (!canPlay()) {
			return;
		}
		AudioSource source = getSource(channel);
		if (onlyIfFree && source.isPlaying) {
			return;
		}
		// The short effects overlap, as a teleport's sound and the landing's that follows it.
		if (channel < 0) {
			source.PlayOneShot(sounds[(int)sound]);
			return;
		}
		source.clip = sounds[(int)sound];
		source.loop = loop;
		source.panStereo = 0;
		source.Play();
	}

	// pan from -1 (left) to 1 (right).
	public void playSound(SoundType sound, float pan, int channel) {
		if (!canPlay()) {
			return;
		}
		AudioSource source = getSource(channel);
		source.clip = sounds[(int)sound];
		source.panStereo = pan;
		source.Play();
	}

	public void stopSound(int channel) {
		getSource(channel).Stop();
	}

	// Plays again what the channel last played.
	public void restartSound(int channel) {
		if (!canPlay()) {
			return;
		}
		getSource(channel).Play();
	}
	#endregion

	#region motor
	public float getMinPitch(int ship) {
		return minPitch[ship];
	}

	// speed: the ship's speed over its top speed.
	public float getPitch(float speed, int ship) {
		return Mathf.Lerp(minPitch[ship], maxPitch[ship], speed);
	}

	public void changePitchMotor(float speed, int ship) {
		channels[MOTOR].pitch = getPitch(speed, ship);
	}

	public void changePitchMotor(float pitch) {
		channels[MOTOR].pitch = pitch;
	}

	// Starts the motor of the player's ship, fading in over fadeIn seconds.
	public void playMotor(int ship, float fadeIn) {
		AudioSource motor = channels[MOTOR];
		motor.clip = motors[ship];
		motor.loop = true;
		motor.pitch = getMinPitch(ship);
		if (!canPlay()) {
			return;
		}
		motor.Play();
		motor.gameObject.AddComponent<SoundFadeIn>().Init(fadeIn);
	}
	#endregion

	#region music
	public void fadeOutMusic(float duration) {
		fadeMusicTo(0, duration);
	}

	// Starts the music after delay seconds, fading in over fadeIn seconds.
	public void playMusicFadeInAt(MusicType type, float delay, bool loop, float fadeIn) {
		nextMusic = type;
		nextMusicLoop = loop;
		nextMusicFade = fadeIn;
		nextMusicTime = Time.time + delay;
	}
	#endregion
}
