/*
 * Runs the same timed fade as soon as the object starts. Start logs the object name, copies go1's
 * material color and starts the clock. Update moves alpha on go1 and go2 toward 1 when boolFadeIn
 * is set, or toward 0 otherwise, over durationFade seconds.
 */
using UnityEngine;

public class FadeMaterialColorAuto : MonoBehaviour {
    public GameObject go1;
    public GameObject go2;

    public bool boolFadeIn;
    public float durationFade;
    private bool fading;
    private float timeFade;
    private Color col;

	void Update () {
	    if (fading) {
            if (Timer.getTime() - timeFade > durationFade)
            {
                fading = false;
                // Sets the exact end value for the chosen direction, so the last computed fraction
                // does not leave alpha short of it.
                if(boolFadeIn){
                    col.a = 1f;
                }else{
                    col.a = 0f;
                }
                go1.GetComponent<Renderer>().material.color = col;
                go2.GetComponent<Renderer>().material.color = col;
                
            }
            else
            {
                if(boolFadeIn){
                    // Elapsed time over duration: 0.5 of 2 seconds gives alpha 0.25 when fading in
                    // and 0.75 when fading out.
                    col.a = (Timer.getTime() - timeFade) / durationFade;
                }else{
                    col.a = 1-(Timer.getTime() - timeFade) / durationFade;
                }
                go1.GetComponent<Renderer>().material.color = col;
                go2.GetComponent<Renderer>().material.color = col;
            }
        }
	}

    public void Start() {
        Debug.Log(gameObject.name);
        col = go1.GetComponent<Renderer>().material.color;
        timeFade = Timer.getTime();
        fading = true;
    }
}
