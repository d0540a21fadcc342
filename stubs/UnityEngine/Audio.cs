// Stand-in for the Unity engine: AudioSource, which keeps its settings and a playing flag; no sound is made.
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

		public void Play() => playing = true;
		public void Stop() => playing = false;
	}

	// A sound asset; it holds only its name.
	public class AudioClip : Object
	{
	}
}
