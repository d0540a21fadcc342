/*
 * Wanders the object at constant SPEED between random points in its local x/y plane, keeping its
 * starting z. Each Update either picks a new target within the a1/a2 ranges or moves toward the
 * current one.
 */
using UnityEngine;

public class RandomMoves : MonoBehaviour {

	private Vector3 axe;
	public float a1Min;
	public float a2Min;
	public float a1Max;
	public float a2Max;
	public float SPEED = 1f;
	private float timeStart;

	private Vector3 posStart;

	// Use this for initialization
	void Start () {
		timeStart = Timer.getTime ();
		posStart = transform.localPosition;
		lastPos = posStart;
	}

	private Vector3 nextPos;
	private Vector3 lastPos;
	private bool choosenNextPos = false;

	private float delay; 

	// Update is called once per frame
	void Update () {
		if (!choosenNextPos) {
			choosenNextPos = true;
			float a1 = a1Min + (a1Max - a1Min) * Random.value;
			float a2 = a2Min + (a2Max - a2Min) * Random.value;
			nextPos = new Vector3(a1, a2, posStart.z);
			lastPos = transform.localPosition;
			timeStart = Timer.getTime();
			// Travel time is distance over SPEED; e.g. 3 units at SPEED 1.5 takes 2 seconds.
			delay = (nextPos - lastPos).magnitude / SPEED;
																			

		}
		float alpha = (Timer.getTime() - timeStart)/delay;
		// On arrival the position isn't snapped to nextPos; the next frame starts from wherever
		// the object is.
		if (alpha >= 1) {
			// next choice
			choosenNextPos = false;
		} else {
			transform.localPosition = Vector3.Lerp (lastPos, nextPos, alpha);
		}
	}

}
