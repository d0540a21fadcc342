/*
 * Measures time since reset minus all paused spans, using static state shared by every caller.
 * Repeated pause or unpause calls have no effect.
 */
using UnityEngine;


public class Timer 
{
	private static float timeStart;

	private static float timeInPause = 0f;
	private static float timeStartPause = 0f;

	public static bool paused = false;

	// Use this for initialization
	void Start () {
		reset();
	}

	public static void reset() {
		timeStart = Time.time;
		timeInPause = 0f;
		paused = false;
	}

	// Update is called once per frame
	void Update () {

	}

	public static float getTime() {
		if (paused) {
			// Frozen at the moment of pausing: start 10, paused at 25, with 3 s of earlier pauses,
			// gives 12.
			return (timeStartPause - timeInPause) - timeStart;
		} else {
			return (Time.time - timeInPause) - timeStart;
		}
	}

	public static void pause() {
		if (!paused) {
			paused = true;

			timeStartPause = Time.time;		
		}
	}

	public static void unpause() {
		if (paused) {
			paused = false;
			timeInPause += (Time.time - timeStartPause);		
		}
	}

}
