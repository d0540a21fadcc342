// Stand-in for the Unity engine: AudioSource, which keeps its settings and a playing flag; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;

		// 1 is normal speed and pitch; 2 is an octave up and twice as fast.
		public float pitch = 1f;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		// -1 is full left, 1 full right.
		public float panStereo;

		public bool isPlaying => playing;

		// The clips PlayOneShot started, in order: one-shots overlap, cutting neither the clip nor each other.
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public void Play() => playing = true;
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
	}

	// A sound asset; it holds only its name.
	public class AudioClip : Object
	{
	}
}
