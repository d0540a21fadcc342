// Stand-in for the Unity engine: AudioSource, which keeps its settings and a playing flag; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;

		// 1 is normal speed and pitch; 2 is an octave up and twice as fast.
		public float pitch = 1f;

		public bool isPlaying => playing;

		public void Play() => playing = true;
		public void Stop() => playing = false;
	}
}
