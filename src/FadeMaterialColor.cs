/*
 * Fades two objects to transparent once fadeOut is called. fadeOut copies go1's material color and
 * the start time from Timer.getTime. Each Update then lowers alpha on both materials linearly from
 * 1 to 0 over durationFade, and finally sets it to 0 and stops.
 */
using UnityEngine;

public class FadeMaterialColor : MonoBehaviour {
    public GameObject go1;
    public GameObject go2;

    public float durationFade;
    private bool fading;
    private float timeFade;
    private Color col;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        if (fading) {
            if (Timer.getTime() - timeFade > durationFade)
            {
                fading = false;
                // Sets the exact end value, so the last fraction computed does not leave alpha
                // slightly above zero.
                col.a = 0f;
                go1.GetComponent<Renderer>().material.color = col;
                go2.GetComponent<Renderer>().material.color = col;
                
            }
            else
            {
                // With durationFade 2 and 0.5 seconds elapsed, alpha is 1 - 0.25 = 0.75; go2 also
                // takes go1's RGB.
                col.a = 1-(Timer.getTime() - timeFade) / durationFade;
                go1.GetComponent<Renderer>().material.color = col;
                go2.GetComponent<Renderer>().material.color = col;
            }
        }
    }

    public void fadeOut() {
        col = go1.GetComponent<Renderer>().material.color;
        timeFade = Timer.getTime();
        fading = true;
    }
}
