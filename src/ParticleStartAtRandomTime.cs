/*
 * Restarts the particle system on ps at random intervals between DELAY_MIN and DELAY_MAX, timed
 * with Timer.getTime().
 */
using UnityEngine;

public class ParticleStartAtRandomTime : MonoBehaviour {

	public GameObject ps;
	private float timeStart;
	// Use this for initialization
	void Start () {
	

	}

	private void init() {
		timeStart = Timer.getTime ();
		delay = DELAY_MIN + Random.value * (DELAY_MAX - DELAY_MIN);
	}

	public float DELAY_MIN;
	public float DELAY_MAX;
	private float delay;
	// Update is called once per frame
	void Update () {
		// timeStart and delay begin at zero, so an early frame triggers the first restart and
		// draws the first interval.
		if (Timer.getTime() - timeStart > delay) {
			init();
			ps.GetComponent<ParticleSystem>().Stop();
			ps.GetComponent<ParticleSystem>().Clear();
			ps.GetComponent<ParticleSystem>().Play();
		}
	}
}
