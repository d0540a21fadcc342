/*
 * Scales the object uniformly from scaleBase toward finalScale over delay time units, measured
 * with Timer.getTime from Start or the last restart call.
 */
using UnityEngine;

public class ScaleGrow : MonoBehaviour {

	public float scaleBase;
	public float finalScale;
	public float delay;
	float timeStart;


	void Start () {
		timeStart = Timer.getTime ();
	}
	
	void Update () {
		// If delay is zero or negative this never holds, so the scale is left unchanged.
		if (Timer.getTime () - timeStart < delay) {

			float grow = (Timer.getTime () - timeStart) / delay;
			float scale = scaleBase + (finalScale - scaleBase) * grow;

			transform.localScale = new Vector3 (scale, scale, scale);
		}
	}


	public void restart(){
		timeStart = Timer.getTime ();
	}
}
