/*
 * Slides the object's local position by translation over duration seconds, after waiting
 * delayBeforeStart, timed with Timer.getTime(). With auto off, nothing moves until init() is
 * called.
 */
using UnityEngine;

public class Move : MonoBehaviour {
	private float timeStart; 
	public float delayBeforeStart = 0;
	private bool moving = false;
	private bool done = false;
	public float duration;
	private Vector3 posStart;
	public bool auto = true;


	// Use this for initialization
	void Start () {
		if (auto) {
			timeStart = Timer.getTime ();
			posStart = this.transform.localPosition;
			started = true;
		}
	}

	public void init() {
		if (!auto) {
			timeStart = Timer.getTime ();
			posStart = this.transform.localPosition;
			started = true;
		}
	}
	
	public Vector3 translation;
	private float timeStartAnim;
	
	private bool started;

	// Update is called once per frame
	void Update () {
		if (!started) {
			return;
		}
		if (!moving && !done) {
			if (Timer.getTime() - timeStart > delayBeforeStart) {
				moving = true;
				timeStartAnim = Timer.getTime();
			}
		}
		if (moving && ! done) {
			// alpha is the elapsed fraction of duration; e.g. duration 2 and 1 second in gives
			// 0.5, halfway along translation.
			float alpha = (Timer.getTime() - timeStartAnim)/duration;
			// Past the end, snap exactly to posStart + translation so the overshoot isn't applied,
			// then stop updating.
			if (alpha > 1) {
				done = true;
				transform.localPosition = posStart + translation;
			} else {
				transform.localPosition = posStart + translation * alpha;
			}
		}
	}
}
